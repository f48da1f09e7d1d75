/*
 * Loads the XML journal file of a fiscal cash register (root element ROWS) into journal items and
 * renders each item as the text of its printout, 28 characters wide. LoadFile picks an item class
 * for each child element by its name and, for some, by the version read from the root namespace
 * URI. Every item parses its own node in its constructor: JrnItem first reads the shared children
 * (date, NAV code, counter, interruption flag, ZQQ lines) and folds each date into static MinDate
 * and MaxDate, which all items and all loads share. One XmlDataGlobalInfo per file carries the AP
 * number, which may only turn up after some items are built and is read when a printout is made.
 * GetList sorts the collected items by date, and GetReceipt either replays the ECHO lines found in
 * ZQQ elements or rebuilds the layout from parsed values with the static formatting and ZQQ
 * text-splitting helpers.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.ComponentModel;
using System.Diagnostics;
using Telbetec.Translations;
using Telbetec.Utils;

namespace Telbetec.JournalAnalyserHU.JrnData {

    /// <summary>
    /// Collects the items of one or more loaded files; data only grows, so calling LoadFile again
    /// adds to the items of earlier files.
    /// </summary>
    class JournalData {

        #region constants

        /// <summary>
        /// Width of one printout line. Every formatter wraps, pads, centres and justifies to this
        /// width, AddSeparator draws it in dashes, and the receipt builders size their initial
        /// StringBuilder capacity from it.
        /// </summary>
        private const int lineLength = 28;

        /// <summary>
        /// Header, list title and exchange-rate label used by OpenDay_v5.GetReceipt; the
        /// exchange-rate label is also written by CashMovement when it stores the rate line.
        /// </summary>
        private const string openDayHeader = "------  NAPNYITÁS  ------";
        private const string openDayCashList = "NYITÓ PÉNZKÉSZLET ADATAI";
        private const string openDayExchangeRate = "ÁRFOLYAM";
        /// <summary>
        /// DRC and DNO are element names, not texts: the drawer state block and the day number
        /// inside a CON node. The same DRC name is matched again by CashMovement and by Receipt.
        /// </summary>
        private const string openDayDrawerState = "DRC";
        private const string openDayNumber = "DNO";

        /// <summary>
        /// Only a file whose root element has exactly this name is accepted; LoadFile throws
        /// ApplicationException otherwise.
        /// </summary>
        private const string rootElementName = "ROWS";
        /// <summary>
        /// Element names of the item kinds. LoadFile's switch matches only some of them; a child
        /// whose name has no case there, including every training-mode name below, yields no item
        /// and is skipped.
        /// </summary>
        private const string receiptElementName = "NYN";
        private const string financialReportElementName = "NFN";
        private const string cashInElementName = "PBN";
        private const string cashOutElementName = "PKN";
        private const string drawerReportElementName = "PJN";
        private const string simplifiedInvoiceElementName = "ESN";
        private const string openDayElementName = "CON";
        private const string journalFileOpeningElementName = "LON";
        private const string otherEventInformationElementName = "EVT";
        private const string functionalInformationElementName = "INF";
        private const string stateInformationElementName = "STA";
        private const string communicationInformationElementName = "OPR";
        private const string geographicalPositionInformationElementName = "POS";
        private const string timeChangeInformationElementName = "TUD";
        private const string currencyMovementElementName = "PMN";
        private const string specialReceiptBeforeInvoiceElementName = "IVN";
        private const string voidReceiptElementName = "SZN";
        private const string refundReceiptElementName = "VBN";
        private const string restaurantSummarizingConsumptionElementName = "FSN";
        private const string otherDocumentElementName = "EDN";
        private const string trainingReceiptElementName = "NYT";
        private const string trainingSimplifiedInvoiceElementName = "EST";
        private const string trainingOpenDayElementName = "COT";
        private const string trainingDrawerReportElementName = "PJT";
        private const string trainingCurrencyMovementElementName = "PMT";
        private const string trainingSpecialReceiptBeforeInvoiceElementName = "IVT";
        private const string trainingVoidReceiptElementName = "SZT";
        private const string trainingReturnReceiptElementName = "VBT";
        private const string trainingRestaurantSummarizingConsumptionElementName = "FST";
        private const string trainingOtherCocumentElementName = "EDT";
        /// <summary>
        /// Child element read by GetApNumber from LON and INF nodes; its text is handed to
        /// XmlDataGlobalInfo.SetApNumer.
        /// </summary>
        private const string apNumberElementName = "APN";

        /// <summary>
        /// Short payment names as they appear in FEN elements; ExpandPaymentType upper-cases its
        /// input with the invariant culture and maps each one to the full text declared below it.
        /// </summary>
        private const string cheque1PaymentShort = "ERZSU";
        private const string card1PaymentShort = "SZÉCHK";
        private const string giftChequePaymentShort = "AJÁND";
        private const string loyalityCardPaymentShort = "HŰSÉG";
        private const string smartcardPaymentShort = "SMART";
        private const string ticketRetPackPaymentShort = "GÖNGY";
        private const string couponPaymentShort = "KUPON";
        /// <summary>
        /// A name starting with this prefix keeps its remainder but gets the printed prefix
        /// instead, so 'EGYEB-XYZ' becomes 'EGYÉB-XYZ'.
        /// </summary>
        private const string otherPaymentXmlPrefix = "EGYEB-";
        private const string cheque1PaymentFull = "ERZSÉBET UTALVÁNY";
        private const string card1PaymentFull = "SZÉCHENYI-KÁRTYA";
        private const string giftChequePaymentFull = "AJÁNDÉK UTALVÁNY";
        private const string loyalityCardPaymentFull = "HŰSÉGKÁRTYA";
        private const string smartcardPaymentFull = "SMARTCARD";
        private const string ticketRetPackPaymentFull = "GÖNGYÖLEGJEGY";
        private const string couponPaymentFull = "KUPON";
        private const string otherPaymentTextPrefix = "EGYÉB-";

        /// <summary>
        /// Wrap points for SplitTextLineToMaxLength: a space is tried first and is dropped from the
        /// line; only when the first part holds no space is the last of these punctuation marks
        /// used, and it stays at the end of the line.
        /// </summary>
        private static readonly char[] preferedLineSplitCharacters = new char[] { ' ' };
        private static readonly char[] alternativeLineSplitCharacters = new char[] { ':', '.', ',' };
        /// <summary>
        /// Leading non-digits and the digit run right after them; SplitNameIndex uses it to split a
        /// ZQQ tag such as 'SBTL3' into 'SBTL' and 3. Every part is optional, so the pattern
        /// matches any string.
        /// </summary>
        private static readonly Regex splitTextAndNumber = new Regex("^([^0-9]*)([0-9]*)");

        #endregion

        /// <summary>
        /// Items in load order; GetList sorts this same list in place.
        /// </summary>
        private List<IJrnItemsList> data;

        #region constructor

        /// <summary>
        /// The capacity is only a starting size; the list grows as items are added.
        /// </summary>
        public JournalData() {
            data = new List<IJrnItemsList>(1024);
        }

        #endregion

        #region loading

        /// <summary>
        /// Reads one file and appends an item for each recognised child of the root. An exception
        /// from the XML parser, the root check or any item constructor (an unparsable date, for
        /// instance) ends the load, while the items added before it stay in the list.
        /// </summary>
        internal void LoadFile(string fileName) {
            XmlDocument doc = new XmlDocument();
            // With no resolver set, DTDs and external entities referenced by the file are not
            // fetched while loading.
            doc.XmlResolver = null;
            doc.Load(fileName);
            // From here on only the bare name is used: it is shown in item details, and
            // XmlDataGlobalInfo matches it against an anchored file-name pattern that a directory
            // part would not fit.
            fileName = Path.GetFileName(fileName);
            XmlElement rootElement = doc.DocumentElement;
            if(!string.Equals(rootElement.Name, rootElementName)) {
                throw new ApplicationException(MyLang.InvalidXmlData);
            }
            // The v1 open-day item created from the previous sibling node; it is non-null only
            // while the single node right after that EVT element is handled.
            OpenDay_v4 lastOpenDay = null;
            // Shared by every item of this file. An AP number found in a later LON or INF node is
            // set on this object and is still seen by items built earlier, because they read it
            // only when a printout is made.
            XmlDataGlobalInfo globalInfo = new XmlDataGlobalInfo(fileName);
            // The version comes from the root's namespace URI ending in '/1.0' or '/2.0'; anything
            // else gives Unknown, which several cases below treat as neither version.
            eXmlVersion xmlVersion = GetHuXsdVersionFromUri(rootElement.NamespaceURI);
            foreach(XmlNode node in rootElement) {
                if(node == null) {
                    continue;
                }
                switch(node.Name) {
                    case receiptElementName:
                        data.Add(new Receipt(node, fileName, globalInfo));
                        break;
                    case voidReceiptElementName:
                        data.Add(new VoidReceipt(node, fileName, globalInfo));
                        break;
                    case refundReceiptElementName:
                        data.Add(new RefundReceipt(node, fileName, globalInfo));
                        break;
                    case financialReportElementName:
                        // Only Report receives the root's version; Receipt and its subclasses read
                        // the version from their own node's namespace URI.
                        data.Add(new Report(node, fileName, xmlVersion, globalInfo));
                        break;
                    case cashInElementName:
                        data.Add(new CashIn(node, fileName, globalInfo));
                        break;
                    case cashOutElementName:
                        data.Add(new CashOut(node, fileName, globalInfo));
                        break;
                    case currencyMovementElementName:
                        data.Add(new CashMovement(node, fileName, globalInfo));
                        break;
                    case otherEventInformationElementName:
                        // In v1 files the open day is an EVT whose EVC child is CHO. The continue
                        // skips the reset at the end of the loop, so the next sibling still sees
                        // lastOpenDay. Every other EVT node, and every EVT in other versions, is
                        // dropped.
                        if(xmlVersion == eXmlVersion.Version1 && OpenDay_v4.IsMyType(node)) {
                            lastOpenDay = new OpenDay_v4(node, fileName, globalInfo);
                            data.Add(lastOpenDay);
                            continue;
                        }
                        break;
                    case otherDocumentElementName:
                        // A v1 EDN that directly follows an open-day EVT adds its RSR, BSR and CNC
                        // values to that open day; the EDN is still added as its own
                        // OtherDocument.
                        if(xmlVersion == eXmlVersion.Version1) {
                            lastOpenDay?.Update(node);
                        }
                        data.Add(new OtherDocument(node, fileName, globalInfo));
                        break;
                    case openDayElementName:
                        // CON is loaded only for Version2; in v1 the open day comes from EVT
                        // instead, and in Unknown files it is skipped.
                        if(xmlVersion == eXmlVersion.Version2) {
                            data.Add(new OpenDay_v5(node, fileName, globalInfo));
                        }
                        break;
                    case drawerReportElementName:
                        // Version1 uses the v4 drawer report; Version2 and Unknown both use the v5
                        // one.
                        if(xmlVersion == eXmlVersion.Version1) {
                            data.Add(new DrawerReport_v4(node, fileName, globalInfo));
                        } else {
                            data.Add(new DrawerReport_v5(node, fileName, globalInfo));
                        }
                        break;
                    // These nodes yield no item; they only supply the AP number.
                    case journalFileOpeningElementName:
                    case functionalInformationElementName:
                        GetApNumber(node, globalInfo);
                        break;
                }
                // Reached after every case except the open-day EVT, so the link to an open day
                // lasts exactly one sibling.
                lastOpenDay = null;
            }
        }

        /// <summary>
        /// Passes every APN child's text to SetApNumer; only the first one matching the AP pattern
        /// in this file is kept.
        /// </summary>
        private void GetApNumber(XmlNode infNode, XmlDataGlobalInfo xmlGlobal) {
            foreach(XmlNode child in infNode) {
                if((child != null) && !string.IsNullOrEmpty(child.Name)) {
                    if(child.Name == apNumberElementName) {
                        xmlGlobal.SetApNumer(child.InnerText);
                    }
                }
            }
        }

        /// <summary>
        /// Orders by Date only. List.Sort is not stable, so items with the same Date may come back
        /// in any relative order, and items without a DTS element keep DateTime.MinValue and sort
        /// first.
        /// </summary>
        private int CompareJournalItems(IJrnItemsList x, IJrnItemsList y) {
            return DateTime.Compare(x.Date, y.Date);
        }

        /// <summary>
        /// Sorts the stored list in place on every call and returns a read-only view of it, not a
        /// copy, so items loaded later also appear in a view returned earlier.
        /// </summary>
        public IList<IJrnItemsList> GetList() {
            data.Sort(new Comparison<IJrnItemsList>(CompareJournalItems));
            return data.AsReadOnly();
        }

        /// <summary>
        /// Earliest and latest Date parsed by any item since the process started, across all files
        /// and JournalData instances; null until a date has been parsed.
        /// </summary>
        public static DateTime? MinDate => JrnItem.MinDate;

        public static DateTime? MaxDate => JrnItem.MaxDate;

        #endregion

        #region currency helpers

        /// <summary>
        /// Decides whether amounts are written with decimals, which MainCurrency reads as euro. A
        /// separator after the first character gives true; a non-empty value without one gives
        /// false only when there is no earlier answer, so a true result is never turned back. An
        /// empty value keeps the previous answer.
        /// </summary>
        private static bool? IsEurSupport(bool? previous, string value) {
            if(string.IsNullOrEmpty(value)) {
                return previous;
            }
            if(value.IndexOf(',') > 0 || value.IndexOf('.') > 0) {
                return true;
            }
            if(!previous.HasValue) {
                return false;
            }
            return previous;
        }

        /// <summary>
        /// Chains cash, card and cheque in that order. Cash '1 500' gives false, then card '12,50'
        /// turns it true; cash '12,50' then card '1 500' stays true. The result is null only when
        /// all three are empty.
        /// </summary>
        private static bool? IsEur(Payment payment) {
            return IsEurSupport(IsEurSupport(IsEurSupport(null, payment.cash), payment.card), payment.chegue);
        }

        /// <summary>
        /// Single value: null when empty, true with a separator past the first character, false
        /// otherwise.
        /// </summary>
        private static bool? IsEur(string value) {
            return IsEurSupport(null, value);
        }

        #endregion

        #region number and text formatting

        /// <summary>
        /// Groups the integer digits of a plain number in threes with spaces and turns '.' into
        /// ','. Any text that is not an optional '-' followed by digits and at most one separator
        /// is returned unchanged, which also makes the method leave its own grouped output alone,
        /// since that contains spaces.
        /// </summary>
        private static string FormatNumber(string value, bool removeZero) {
            if(string.IsNullOrEmpty(value)) {
                return value;
            }
            // With removeZero, a value made only of zeros and at most one separator, such as '0',
            // '000' or '0.00', becomes an empty string, so Receipt treats a zero payment as
            // absent.
            if(removeZero) {
                string withoutZeros = value.Trim('0');
                if(string.IsNullOrEmpty(withoutZeros) || string.Equals(withoutZeros, ".") || string.Equals(withoutZeros, ",")) {
                    return string.Empty;
                }
            }
            // Values under four characters are returned untouched, so a short value like '1.5'
            // keeps its dot while '12.5' becomes '12,5'.
            if(value.Length < 4) {
                return value;
            }
            bool hasDecimalSeparator = false;
            bool isNegative = value[0] == '-';
            string number;
            if(isNegative) {
                if(value.Length < 2) {
                    return value;
                }
                number = value.Substring(1);
            } else {
                number = value;
            }
            foreach(char ch in number) {
                if(ch == '.' || ch == ',') {
                    if(hasDecimalSeparator) {
                        return value;
                    }
                    hasDecimalSeparator = true;
                } else if(ch < '0' || ch > '9') {
                    return value;
                }
            }
            // Grouping starts at the decimal separator, or at the end when there is none; digits
            // after the separator are not grouped.
            int position = number.IndexOf(',');
            if(position < 0) {
                position = number.IndexOf('.');
            }
            if(position < 0) {
                position = number.Length;
            }
            // Inserts a space every three digits leftwards. For '1234567.50' the position goes
            // from 7 to 4 (giving '1234 567.50'), then to 1 (giving '1 234 567.50'), and the
            // result is '1 234 567,50'; '-1234' gives '-1 234'.
            while(position > 3) {
                position -= 3;
                number = number.Insert(position, " ");
            }
            if(isNegative) {
                return string.Format("-{0}", number.Replace('.', ','));
            }
            return number.Replace('.', ',');
        }

        private static string FormatNumber(string value) {
            return FormatNumber(value, false);
        }

        /// <summary>
        /// Flips the sign of a number text: '1 234' becomes '-1 234' and '-1 234' becomes '1 234'.
        /// Zero values such as '0' or '0,00' and one-character values are returned unchanged, so a
        /// zero never gets a sign. Used for the negated repeat line of a v1 void item.
        /// </summary>
        private static string MakeNegativeNumber(string value) {
            if(string.IsNullOrEmpty(value)) {
                return value;
            }
            string withoutZeros = value.Trim('0');
            if(string.IsNullOrEmpty(withoutZeros) || string.Equals(withoutZeros, ".") || string.Equals(withoutZeros, ",") || value.Length < 2) {
                return value;
            }
            if(value[0] == '-') {
                return value.Substring(1);
            }
            return string.Format("-{0}", value);
        }

        /// <summary>
        /// Same separator character on both sides of the text.
        /// </summary>
        private static void FormatTextCenterWithSeparator(StringBuilder sb, string text, char separator, int margin) {
            FormatTextCenterWithSeparator(sb, separator, text, separator, margin);
        }

        /// <summary>
        /// Writes one line of exactly lineLength characters when the text fits: margin spaces, left
        /// separators, the text, right separators, margin spaces, an odd remainder going to the
        /// right. With ' X ' and margin 0, (28 - 3) / 2 gives 12 on the left and 13 on the right.
        /// Integer division truncates, so the exception comes only when text plus margins reach 30
        /// characters; at 29 the line has no separators and is 29 long.
        /// </summary>
        private static void FormatTextCenterWithSeparator(StringBuilder sb, char leftSeparator, string text, char rightSeparator, int margin) {
            int separatorCount = (lineLength - (text.Length + 2 * margin)) / 2;
            if(separatorCount < 0) {
                throw new ArgumentException();
            }
            sb.Append(' ', margin).Append(leftSeparator, separatorCount).Append(text);
            if(2 * separatorCount + 2 * margin + text.Length < lineLength) {
                separatorCount = lineLength - (2 * margin + separatorCount + text.Length);
            }
            sb.Append(rightSeparator, separatorCount).Append(' ', margin).AppendLine();
        }

        /// <summary>
        /// Writes text left-aligned, cut into lines of at most lineLength by
        /// SplitTextLineToMaxLength. Lines are always separated by a line break; the last one gets
        /// one only when addNewLine is set. Null or empty text writes nothing at all, not even the
        /// line break.
        /// </summary>
        private static void FormatTextToLeft(StringBuilder sb, string text, bool addNewLine) {
            while(!string.IsNullOrEmpty(text)) {
                string line;
                if(text.Length > lineLength) {
                    line = SplitTextLineToMaxLength(ref text, lineLength);
                } else {
                    line = text;
                    text = null;
                }
                sb.Append(line);
                if(addNewLine || !string.IsNullOrEmpty(text)) {
                    sb.AppendLine();
                }
            }
        }

        /// <summary>
        /// Like FormatTextToLeft, but each line is padded on the left with spaces to a full
        /// lineLength.
        /// </summary>
        private static void FormatTextToRight(StringBuilder sb, string text, bool addNewLine) {
            while(!string.IsNullOrEmpty(text)) {
                string line;
                if(text.Length > lineLength) {
                    line = SplitTextLineToMaxLength(ref text, lineLength);
                } else {
                    line = text;
                    text = null;
                }
                if(line.Length < lineLength) {
                    sb.Append(' ', lineLength - line.Length);
                }
                sb.Append(line);
                if(addNewLine || !string.IsNullOrEmpty(text)) {
                    sb.AppendLine();
                }
            }
        }

        /// <summary>
        /// Like FormatTextToLeft, but each line is indented by half of its free space, rounded
        /// down, and not padded on the right: a 10-character line gets 9 leading spaces.
        /// </summary>
        private static void FormatTextCenter(StringBuilder sb, string text, bool addNewLine) {
            while(!string.IsNullOrEmpty(text)) {
                string line;
                if(text.Length > lineLength) {
                    line = SplitTextLineToMaxLength(ref text, lineLength);
                } else {
                    line = text;
                    text = null;
                }
                if(line.Length < lineLength) {
                    sb.Append(' ', (lineLength - line.Length) / 2);
                }
                sb.Append(line);
                if(addNewLine || !string.IsNullOrEmpty(text)) {
                    sb.AppendLine();
                }
            }
        }

        /// <summary>
        /// Puts leftText at the start and rightText at the end of one line, with at least one space
        /// between them. An empty side falls back to the left or right formatter. When both
        /// together reach lineLength, left text of 26 characters or more is cut into pieces of at
        /// most 26 first; if the rest still does not fit beside rightText, it goes on its own line
        /// and rightText is right-aligned below, otherwise the call repeats with the shortened
        /// text.
        /// </summary>
        private static void FormatTextJustify(StringBuilder sb, string leftText, string rightText, bool addNewLine) {
            if(string.IsNullOrEmpty(rightText)) {
                FormatTextToLeft(sb, leftText, addNewLine);
                return;
            }
            if(string.IsNullOrEmpty(leftText)) {
                FormatTextToRight(sb, rightText, addNewLine);
                return;
            }
            if(leftText.Length + rightText.Length >= lineLength) {
                // Example: a 30-character left text and '1 500' (35 in all) first give one line of
                // up to 26 characters; if 3 characters remain, 3 + 5 fits and the repeated call
                // places them 20 spaces apart. Pieces cut here always end with a line break,
                // whatever addNewLine says.
                while(leftText.Length + 2 >= lineLength) {
                    string line = SplitTextLineToMaxLength(ref leftText, 26);
                    sb.AppendLine(line);
                }
                if(leftText.Length + rightText.Length >= lineLength) {
                    FormatTextToLeft(sb, leftText, true);
                    FormatTextToRight(sb, rightText, addNewLine);
                    return;
                }
                FormatTextJustify(sb, leftText, rightText, addNewLine);
                return;
            }
            // The checks above guarantee that spaceCount is at least 1.
            int spaceCount = lineLength - leftText.Length - rightText.Length;
            sb.Append(leftText).Append(' ', spaceCount).Append(rightText);
            if(addNewLine) {
                sb.AppendLine();
            }
        }

        /// <summary>
        /// Same layout returned as a string without a trailing line break; Receipt uses it to build
        /// the subtotal text that is stored and printed later.
        /// </summary>
        private static string FormatTextJustify(string leftText, string rightText) {
            StringBuilder sb = new StringBuilder(256);
            FormatTextJustify(sb, leftText, rightText, false);
            return sb.ToString();
        }

        /// <summary>
        /// Justifies a label against a number formatted by FormatNumber, with the currency after a
        /// space when given. With no value the currency alone is the right side, and with neither
        /// only the label is written. A line break always follows.
        /// </summary>
        private static void FormatTextJustifyNumber(StringBuilder sb, string text, string value, string currency = null) {
            if(string.IsNullOrEmpty(value)) {
                value = currency;
            } else if(string.IsNullOrEmpty(currency)) {
                value = FormatNumber(value);
            } else {
                value = string.Format("{0} {1}", FormatNumber(value), currency);
            }
            FormatTextJustify(sb, text, value, true);
        }

        /// <summary>
        /// Returns the first line of text that fits maxLineLength and removes it from text. Text
        /// that already fits is returned whole and text becomes empty. Example with 10: 'AAAA BBBB
        /// CCCC' gives 'AAAA BBBB' and leaves 'CCCC'; 'AAAA:BBBBBBBB' has no space in its first 10
        /// characters, so it gives 'AAAA:' and leaves 'BBBBBBBB'; with neither kind of split
        /// character the first 10 characters are cut off as they are.
        /// </summary>
        private static string SplitTextLineToMaxLength(ref string text, int maxLineLength) {
            if(string.IsNullOrEmpty(text) || text.Length <= maxLineLength) {
                string wholeText = text;
                text = string.Empty;
                return wholeText;
            }
            string head = text.Substring(0, maxLineLength);
            string line;
            bool alternativeSplit;
            int splitIndex = head.LastIndexOfAny(preferedLineSplitCharacters);
            if(splitIndex < 0) {
                splitIndex = head.LastIndexOfAny(alternativeLineSplitCharacters);
                alternativeSplit = true;
            } else {
                alternativeSplit = false;
            }
            if(splitIndex < 0) {
                line = head;
            } else if(alternativeSplit) {
                line = text.Substring(0, splitIndex + 1).Trim();
            } else {
                line = text.Substring(0, splitIndex).Trim();
            }
            // Removes the returned line and the white space that the trimming dropped before it.
            text = text.Remove(0, text.IndexOf(line, StringComparison.Ordinal) + line.Length).Trim();
            return line;
        }

        private static void AddSeparator(StringBuilder sb) {
            sb.Append('-', lineLength).AppendLine();
        }

        #endregion

        #region parsing helpers

        /// <summary>
        /// Parses DTS text of the form yyyy-MM-ddTHH:mm:ss. Splitting on 'T' and '+' drops a '+'
        /// offset, so the time is kept as written without conversion. Text without a 'T' makes the
        /// parts index fail and a mismatched format makes ParseExact throw; either exception leaves
        /// the item constructor and ends LoadFile.
        /// </summary>
        private static DateTime ParseDateTime(string dateTimeString) {
            string[] parts = dateTimeString.Split('T', '+');
            DateTime date = DateTime.ParseExact(parts[0], "yyyy-MM-dd", null);
            // ParseExact of a time alone yields today's date, so only its TimeOfDay is added to
            // the parsed date.
            DateTime time = DateTime.ParseExact(parts[1], "HH:mm:ss", null);
            return date + time.TimeOfDay;
        }

        /// <summary>
        /// Splits a tag such as 'SBTL3' into the name 'SBTL' and index 3; 'TLT' gives index null.
        /// Only digits right after the name count, anything after them is ignored. Returns true
        /// only when the name part is non-empty, so '12AB' gives an empty name, index 12 and false.
        /// A digit run beyond int range makes int.Parse throw.
        /// </summary>
        private static bool SplitNameIndex(string fullName, out string tagName, out int? index) {
            if(string.IsNullOrEmpty(fullName)) {
                tagName = fullName;
                index = null;
                return false;
            }
            Match match = splitTextAndNumber.Match(fullName);
            if(match.Groups.Count == 3) {
                tagName = match.Groups[1].Value;
                string number = match.Groups[2].Value;
                if(string.IsNullOrEmpty(number)) {
                    index = null;
                } else {
                    index = int.Parse(number);
                }
                return !string.IsNullOrEmpty(tagName);
            }
            tagName = fullName;
            index = null;
            return false;
        }

        /// <summary>
        /// Splits 'NAME=value' at the first '='. Without '=' the whole text comes back as the name,
        /// the value is null and the result is false.
        /// </summary>
        private static bool SplitZQQinnerTextValue(string innerText, out string tagName, out string tagValue) {
            return SplitAfterCharacter(innerText, '=', out tagName, out tagValue);
        }

        /// <summary>
        /// Splits ZQQ text at the first '=' and splits the name further into name and numeric
        /// index. The '=' must come after at least one character, otherwise all outputs are null
        /// and the result is false. The result ignores whether the name split found an index, so
        /// 'SBTL=x' returns true with index null.
        /// </summary>
        private static bool SplitZQQinnerTextValue(string innerText, out string tagName, out int? index, out string tagValue) {
            int position;
            if(string.IsNullOrEmpty(innerText)) {
                position = -1;
            } else {
                position = innerText.IndexOf('=');
            }
            if(position > 0) {
                SplitNameIndex(innerText.Substring(0, position), out tagName, out index);
                tagValue = innerText.Substring(position + 1);
                return true;
            }
            tagName = null;
            tagValue = null;
            index = null;
            return false;
        }

        /// <summary>
        /// Returns the text after the first ': ' (colon and space) when it is not at the start:
        /// 'PID: 12' gives '12'.
        /// </summary>
        private static bool SplitZQQcolonDataValue(string dataString, out string relevantValue) {
            int position;
            if(string.IsNullOrEmpty(dataString)) {
                position = -1;
            } else {
                position = dataString.IndexOf(": ");
            }
            if(position > 0) {
                relevantValue = dataString.Substring(position + 2);
                return true;
            }
            relevantValue = null;
            return false;
        }

        /// <summary>
        /// Null when there is no ': ' in the text.
        /// </summary>
        private static string GetZQQcolonDataValue(string dataString) {
            string value;
            SplitZQQcolonDataValue(dataString, out value);
            return value;
        }

        /// <summary>
        /// Cuts trailing currency text off dataString: scanning from the end, it stops at the first
        /// digit or white space and returns what follows, trimmed, while dataString keeps the part
        /// before it, end-trimmed. 'ÖSSZESEN: 1 500 Ft' gives 'Ft' and leaves 'ÖSSZESEN: 1 500'.
        /// Text ending in a digit or space, or holding no digit or space at all, gives null and is
        /// left unchanged.
        /// </summary>
        private static string GetZqqCurrencyText(ref string dataString, bool conversionRate) {
            if(string.IsNullOrEmpty(dataString)) {
                return null;
            }
            int position = dataString.Length;
            // For a conversion rate the scan must first pass a '/', so 'ÁRFOLYAM: 390,12 Ft/EUR'
            // yields the whole 'Ft/EUR' and leaves 'ÁRFOLYAM: 390,12'.
            bool slashFound = !conversionRate;
            while(position > 0) {
                position--;
                char ch = dataString[position];
                if(ch == '/') {
                    slashFound = true;
                }
                if((char.IsNumber(ch) || char.IsWhiteSpace(ch)) && slashFound) {
                    position++;
                    if(dataString.Length <= position) {
                        return null;
                    }
                    string currency = dataString.Substring(position).Trim();
                    dataString = dataString.Remove(position).TrimEnd();
                    return currency;
                }
            }
            return null;
        }

        /// <summary>
        /// Cuts a trailing number, with its digit-group spaces, commas and '-' signs, off
        /// dataString and returns it; dataString keeps the label before it, end-trimmed. 'NAPI
        /// FORGALOM: 1 234 567' gives '1 234 567' and 'NAPI FORGALOM:'. Two separators in a row end
        /// the number, so 'X  12' gives '12', and 'Ft -1 500' gives '-1 500'.
        /// </summary>
        private static string GetZqqNumber(ref string dataString) {
            if(string.IsNullOrEmpty(dataString)) {
                return null;
            }
            int position = dataString.Length;
            bool previousSeparator = true;
            while(position > 0) {
                position--;
                char ch = dataString[position];
                bool isSeparator = char.IsWhiteSpace(ch) || ch == ',' || ch == '-';
                // The scan stops at a non-digit right after a separator, or at any character that
                // is neither digit nor separator. Text not ending in a digit gives null. Digits
                // glued to a word are not a number: for 'ABC12' the stop is at 'C', the digits are
                // skipped again and the result is null. A '.' also stops the scan, so '12.50'
                // gives null.
                if((previousSeparator && !char.IsNumber(ch)) || (!char.IsNumber(ch) && !isSeparator)) {
                    bool skipDigits = ch != ':' && !char.IsWhiteSpace(ch);
                    position++;
                    if(skipDigits) {
                        while(position < dataString.Length && char.IsNumber(dataString[position])) {
                            position++;
                        }
                    }
                    if(dataString.Length <= position) {
                        return null;
                    }
                    string number = dataString.Substring(position).Trim();
                    dataString = dataString.Remove(position).TrimEnd();
                    return number;
                }
                previousSeparator = isSeparator;
            }
            // Reached when the whole text is number characters, such as '123' or '1 500': the
            // result is null and dataString is unchanged, so callers then print the whole text as
            // a left-aligned label.
            return null;
        }

        /// <summary>
        /// Cuts a trailing run of digits, ',', '-', '%' and white space off dataString, as used for
        /// discount names: 'KEDVEZMÉNY 10%' gives '10%' and leaves 'KEDVEZMÉNY'. When the last
        /// character already stops the scan, the result is an empty string and dataString is
        /// unchanged; when the whole text is in the run, the result is null.
        /// </summary>
        private static string GetNumberWithPercentFromEnd(ref string dataString) {
            if(string.IsNullOrEmpty(dataString)) {
                return null;
            }
            int position = dataString.Length;
            bool previousWhiteSpace = true;
            while(position > 0) {
                position--;
                char ch = dataString[position];
                bool isWhiteSpace = char.IsWhiteSpace(ch);
                bool doubleWhiteSpace = isWhiteSpace && previousWhiteSpace;
                if(!char.IsNumber(ch) && ch != ',' && ch != '-' && ch != '%' && !isWhiteSpace && !doubleWhiteSpace) {
                    position++;
                    string number = dataString.Substring(position).Trim();
                    if(dataString.Length > position) {
                        dataString = dataString.Remove(position).TrimEnd();
                    }
                    return number;
                }
                previousWhiteSpace = isWhiteSpace;
            }
            return null;
        }

        /// <summary>
        /// Splits at the first splitChar, which is dropped. Without it, before holds the whole
        /// source, after is null and the result is false.
        /// </summary>
        private static bool SplitAfterCharacter(string source, char splitChar, out string before, out string after) {
            if(string.IsNullOrEmpty(source)) {
                before = source;
                after = null;
                return false;
            }
            int position = source.IndexOf(splitChar);
            if(position < 0) {
                before = source;
                after = null;
                return false;
            }
            before = source.Substring(0, position);
            after = source.Remove(0, position + 1);
            return true;
        }

        /// <summary>
        /// Only the end of the URI is checked, so any namespace ending in '/1.0' counts as
        /// Version1.
        /// </summary>
        private static eXmlVersion GetHuXsdVersionFromUri(string namespaceURI) {
            if(string.IsNullOrEmpty(namespaceURI)) {
                return eXmlVersion.Unknown;
            }
            if(namespaceURI.EndsWith("/1.0")) {
                return eXmlVersion.Version1;
            }
            if(namespaceURI.EndsWith("/2.0")) {
                return eXmlVersion.Version2;
            }
            return eXmlVersion.Unknown;
        }

        /// <summary>
        /// Appends each line followed by the separator, including after the last one.
        /// </summary>
        private static StringBuilder Combine(StringBuilder sb, IEnumerable<string> source, string separator) {
            foreach(string line in source) {
                sb.Append(line).Append(separator);
            }
            return sb;
        }

        /// <summary>
        /// One line per entry, each ending with a line break; used to replay ECHO lines.
        /// </summary>
        private static StringBuilder Combine(StringBuilder sb, IEnumerable<string> source) {
            foreach(string line in source) {
                sb.AppendLine(line);
            }
            return sb;
        }

        /// <summary>
        /// Null or empty input is returned as is; a name with no mapping and no known prefix comes
        /// back unchanged, in its original case.
        /// </summary>
        private static string ExpandPaymentType(string shortVersion) {
            if(string.IsNullOrEmpty(shortVersion)) {
                return shortVersion;
            }
            string upperVersion = shortVersion.ToUpperInvariant();
            switch(upperVersion) {
                case cheque1PaymentShort:
                    return cheque1PaymentFull;
                case card1PaymentShort:
                    return card1PaymentFull;
                case giftChequePaymentShort:
                    return giftChequePaymentFull;
                case loyalityCardPaymentShort:
                    return loyalityCardPaymentFull;
                case smartcardPaymentShort:
                    return smartcardPaymentFull;
                case ticketRetPackPaymentShort:
                    return ticketRetPackPaymentFull;
                case couponPaymentShort:
                    return couponPaymentFull;
                default:
                    if(upperVersion.StartsWith(otherPaymentXmlPrefix)) {
                        // The prefix is removed from the original text, so the remainder keeps its
                        // case: 'egyeb-Abc' becomes 'EGYÉB-Abc'.
                        shortVersion = shortVersion.Remove(0, otherPaymentXmlPrefix.Length);
                        return string.Format("{0}{1}", otherPaymentTextPrefix, shortVersion);
                    }
                    return shortVersion;
            }
        }

        #endregion

        #region journal item base

        /// <summary>
        /// Base of every journal item. Its constructor reads the shared children before any derived
        /// constructor body runs; derived classes then read their own elements, fill IntAmountVal,
        /// data rows and details, and implement the search and printout members.
        /// </summary>
        private abstract class JrnItem : IJrnItemsList {

            #region const

            protected const string serialNumberOfRecordElementName = "RSR";
            protected const string documentCounterElementName = "BSR";
            protected const string additionalReceiptInformationsElementName = "ZQQ";
            protected const string documentInterruptedElementName = "CNC";
            /// <summary>
            /// Only ParseGlobalData reads DTS and sets Date from it.
            /// </summary>
            private const string dateAndTimeElementName = "DTS";
            private const string navCodeElementName = "NAV";
            /// <summary>
            /// FE1, FEV, FE2 and FE3 are the children of a drawer state block: main-currency cash,
            /// the foreign-currency block, bank card and the FEN/FES payment-type list. CTY, CAM,
            /// CRA and CFT are the children of the FEV block.
            /// </summary>
            protected const string drawerMainCurrencyState = "FE1";
            protected const string drawerSecondCurrencyState = "FEV";
            protected const string drawerBankCardState = "FE2";
            protected const string drawerPaymenTypeListState = "FE3";
            protected const string drawerSecCurCodeElementName = "CTY";
            protected const string drawerSecCurValueElementName = "CAM";
            protected const string drawerSecCurRateElementName = "CRA";
            protected const string drawerSecCurRecalculatedElementName = "CFT";
            protected const string drawerPaymentTypeNameElementName = "FEN";
            protected const string drawerPaymentTypeValueElementName = "FES";
            /// <summary>
            /// ZQQ tag whose value is one printed line; when any exist, the printout replays them
            /// instead of rebuilding the layout.
            /// </summary>
            protected const string receiptLineAdvancedElementCode = "ECHO";
            /// <summary>
            /// A CNC element counts as an interruption unless its text is exactly '0'; '1', an
            /// empty text and ' 0' all count.
            /// </summary>
            protected const string boolFalseIntValue = "0";
            protected const string boolTrueIntValue = "1";
            protected const string receiptTotalText = "ÖSSZESEN";
            protected const string nonFiscalDocumentLong = "NEM ADÓÜGYI BIZONYLAT";
            protected const string nonFiscalDocumentShort = "NEM ADÓÜGYI BIZON.";
            protected const string receiptNumberTextAndColon = "NYUGTASZÁM:";
            protected const string receiptDocumentNumberText = "BIZONYLATSZÁM:";
            protected const string receiptInterruptedText = "NYUGTA-MEGSZAKÍTÁS";
            protected const string reportInterruptedText = "JELENTÉS-MEGSZAKÍTÁS";
            protected const string notFiscalInterruptedText = "BIZONYLAT-MEGSZAKÍTÁS";
            protected const string navCodeText = "NAV ELLENŐRZŐ KÓD:";
            /// <summary>
            /// Centred between dashes as the drawer report's title line.
            /// </summary>
            protected const string reportTitleX = " X ";
            protected const string reportTitleZ = " Z ";
            /// <summary>
            /// ZQQ tag of a tax-level line; Receipt lists these lines, Report numbers them TLT-1,
            /// TLT-2 and so on.
            /// </summary>
            protected const string taxLevelTurnoverNodeName = "TLT";
            /// <summary>
            /// Global ZQQ tags read by ProcessGlobalZqq for every item, which is why
            /// Receipt.ProcessAdditionalValue passes over them.
            /// </summary>
            protected const string globalZqqIdentifierEndDateTime = "DTE";
            protected const string globalZqqIdentifierPosIdAndCashier = "PID_CS";
            protected const string posIdZqqIdentifier = "PID";
            protected const string cashierNameZqqIdentifier = "CN";
            /// <summary>
            /// Returned by the search members when nothing matches.
            /// </summary>
            protected const int notFound = -1;

            #endregion

            /// <summary>
            /// The per-file object from LoadFile; AppendAPnumber and the void and refund receipt
            /// numbers read its AP at print time.
            /// </summary>
            protected readonly XmlDataGlobalInfo info;

            #region abstract members

            [DisplayTranslationName("DataType")]
            public abstract string TypeName {
                get;
            }

            [DisplayTranslationName("DataType")]
            [Browsable(false)]
            public abstract eJrnItemType Type {
                get;
            }

            /// <summary>
            /// Rows shown through IJrnItemsList.Data.
            /// </summary>
            protected abstract IList GetData();

            /// <summary>
            /// Index of the first element at or after startPosition that matches the request, or
            /// notFound.
            /// </summary>
            protected abstract int FindItemIndex(ISearchRequest searchValue, int startPosition);

            public abstract object GetDetails();

            /// <summary>
            /// Printout text; types without a printout return null.
            /// </summary>
            public abstract string GetReceipt();

            #endregion

            #region constructor

            /// <summary>
            /// Runs once per process; MinDate and MaxDate are never cleared afterwards, only
            /// widened by SetDate.
            /// </summary>
            static JrnItem() {
                MinDate = null;
                MaxDate = null;
            }

            /// <summary>
            /// ParseGlobalData runs first and may set Interrupted from CNC, but the reset right
            /// after it clears that again, so the value that counts comes from each derived class's
            /// own CNC handling. info is also not yet set while the shared children are parsed.
            /// </summary>
            protected JrnItem(XmlNode dataNode, XmlDataGlobalInfo info) {
                ParseGlobalData(dataNode);
                Interrupted = false;
                this.info = info;
            }

            #endregion

            #region properties

            public static DateTime? MinDate {
                get; private set;
            }

            public static DateTime? MaxDate {
                get; private set;
            }

            /// <summary>
            /// PosID, EndDate, EndTime and CashierName come from global ZQQ tags and are printed by
            /// AppendDateTimePosCashier; IsEndDateTime tells that EndDate and EndTime replace Date
            /// on the printout.
            /// </summary>
            protected string PosID {
                get; private set;
            }

            protected string EndDate {
                get; private set;
            }

            protected string EndTime {
                get; private set;
            }

            protected string CashierName {
                get; private set;
            }

            protected bool IsEndDateTime {
                get; private set;
            }

            /// <summary>
            /// Set from DTS; an item without it keeps DateTime.MinValue.
            /// </summary>
            [DisplayTranslationName("Date")]
            public DateTime Date {
                get; private set;
            }

            [DisplayTranslationName("NAV code")]
            public string NavCode {
                get; private set;
            }

            /// <summary>
            /// Parsed from BSR; 0 when that text is not an integer.
            /// </summary>
            [DisplayTranslationName("DataItemID")]
            public int ItemID {
                get; protected set;
            }

            [DisplayTranslationName("Data")]
            IList IJrnItemsList.Data {
                get {
                    return GetData();
                }
            }

            /// <summary>
            /// Raw amount text shown in the Amount column and matched by Contains. Some types store
            /// composite text in it, such as DrawerReport_v4's 'value (rounding)'.
            /// </summary>
            [DisplayTranslationName("DataAmount")]
            protected string IntAmountVal {
                get; set;
            }

            [DisplayTranslationName("DataAmount")]
            protected string IntAmountRnd {
                get; set;
            }

            [DisplayTranslationName("DataInterrupted")]
            [Browsable(false)]
            public bool Interrupted {
                get; protected set;
            }

            /// <summary>
            /// Both parts go through FormatNumber: value '12345' with rounding '-2' shows '12 345
            /// (-2)'.
            /// </summary>
            [DisplayTranslationName("DataAmount")]
            string IJrnItemsList.Amount {
                get {
                    if(string.IsNullOrEmpty(IntAmountRnd)) {
                        return FormatNumber(IntAmountVal);
                    }
                    return string.Format("{0} ({1})", FormatNumber(IntAmountVal), FormatNumber(IntAmountRnd));
                }
            }

            [DisplayTranslationName("DataNote")]
            public string Note {
                get {
                    if(Interrupted) {
                        return MyLang.Interrupted;
                    }
                    return string.Empty;
                }
            }

            #endregion

            #region global data parsing

            /// <summary>
            /// Only DTS, NAV, BSR, CNC and ZQQ children are read here; when one repeats, the last
            /// wins, and every DTS also updates MinDate and MaxDate.
            /// </summary>
            protected void ParseGlobalData(XmlNode dataNode) {
                foreach(XmlNode child in dataNode) {
                    switch(child.Name) {
                        case dateAndTimeElementName:
                            SetDate(child.InnerText);
                            break;
                        case navCodeElementName:
                            NavCode = child.InnerText;
                            break;
                        case documentCounterElementName:
                            SetId(child.InnerText);
                            break;
                        case documentInterruptedElementName:
                            Interrupted = !string.Equals(child.InnerText, boolFalseIntValue);
                            break;
                        case additionalReceiptInformationsElementName:
                            ProcessGlobalZqq(child.InnerText);
                            break;
                    }
                }
            }

            protected void SetDate(string dateTimeString) {
                Date = ParseDateTime(dateTimeString);
                if(!MinDate.HasValue || MinDate.Value > Date) {
                    MinDate = Date;
                }
                if(!MaxDate.HasValue || MaxDate.Value < Date) {
                    MaxDate = Date;
                }
            }

            /// <summary>
            /// The catch covers null, non-numeric and out-of-range text alike.
            /// </summary>
            protected void SetId(string idStr) {
                try {
                    ItemID = int.Parse(idStr);
                } catch {
                    ItemID = 0;
                }
            }

            /// <summary>
            /// Handles the global ZQQ tags. DTE and PID_CS values are split at the first space, so
            /// 'PID_CS=A1 CASHIER 2' gives PosID 'A1' and cashier 'CASHIER 2'; PID and CN take the
            /// text after ': '. Both parts must be non-empty after trimming or nothing is set, and
            /// a later tag overwrites an earlier one. The tag name is compared whole, digits
            /// included.
            /// </summary>
            private void ProcessGlobalZqq(string innerText) {
                string tagName;
                string tagValue;
                if(!SplitZQQinnerTextValue(innerText, out tagName, out tagValue) || string.IsNullOrEmpty(tagName) || string.IsNullOrEmpty(tagValue)) {
                    return;
                }
                string first;
                string second;
                switch(tagName) {
                    case globalZqqIdentifierEndDateTime:
                        if(SplitAfterCharacter(tagValue, ' ', out first, out second)) {
                            first = first.Trim();
                            second = second.Trim();
                            if(!string.IsNullOrEmpty(first) && !string.IsNullOrEmpty(second)) {
                                EndDate = first;
                                EndTime = second;
                                IsEndDateTime = true;
                            }
                        }
                        break;
                    case globalZqqIdentifierPosIdAndCashier:
                        if(SplitAfterCharacter(tagValue, ' ', out first, out second)) {
                            first = first.Trim();
                            second = second.Trim();
                            if(!string.IsNullOrEmpty(first) && !string.IsNullOrEmpty(second)) {
                                PosID = first;
                                CashierName = second;
                            }
                        }
                        break;
                    case posIdZqqIdentifier:
                        if(SplitZQQcolonDataValue(tagValue, out second)) {
                            second = second.Trim();
                            if(!string.IsNullOrEmpty(second)) {
                                PosID = second;
                            }
                        }
                        break;
                    case cashierNameZqqIdentifier:
                        if(SplitZQQcolonDataValue(tagValue, out second)) {
                            second = second.Trim();
                            if(!string.IsNullOrEmpty(second)) {
                                CashierName = second;
                            }
                        }
                        break;
                }
            }

            #endregion

            #region search

            /// <summary>
            /// Matches the item against a search request: it must lie within the date limit, then
            /// match the amount if one is given, then FindItemIndex decides on the item name. The
            /// amount is compared with the raw IntAmountVal text, so '15 000' does not match
            /// '15000'.
            /// </summary>
            public bool Contains(ISearchRequest searchValue) {
                if(searchValue == null) {
                    return false;
                }
                if(!searchValue.IsInDateLimit(Date)) {
                    return false;
                }
                if(!string.IsNullOrEmpty(searchValue.Amount)) {
                    // When the stored amount has spaces, any space-separated part may match:
                    // DrawerReport_v4's '15000 (-2)' matches a search for '15000'.
                    if(IntAmountVal != null && IntAmountVal.Contains(" ")) {
                        string[] list = IntAmountVal.Split(' ');
                        bool found = false;
                        foreach(string num in list) {
                            if(string.Equals(num, searchValue.Amount)) {
                                found = true;
                                break;
                            }
                        }
                        if(!found) {
                            return false;
                        }
                    } else if(!string.Equals(IntAmountVal, searchValue.Amount)) {
                        return false;
                    }
                }
                return FindItemIndex(searchValue, 0) >= 0;
            }

            public int GetPosition(ISearchRequest searchValue) {
                return GetPosition(searchValue, 0);
            }

            /// <summary>
            /// Unlike Contains, no amount check is made here.
            /// </summary>
            public int GetPosition(ISearchRequest searchValue, int startPosition) {
                if(searchValue == null) {
                    return notFound;
                }
                if(!searchValue.IsInDateLimit(Date)) {
                    return notFound;
                }
                return FindItemIndex(searchValue, startPosition);
            }

            #endregion

            #region receipt generation helpers

            /// <summary>
            /// First line: EndDate and EndTime from the DTE tag when present, else Date as
            /// 'yyyy.MM.dd.' and 'HH:mm'. Second line, only when either exists: PosID justified
            /// against the cashier name, where either side may be empty. Always returns true.
            /// </summary>
            protected virtual bool AppendDateTimePosCashier(StringBuilder sb) {
                if(IsEndDateTime) {
                    FormatTextJustify(sb, EndDate, EndTime, true);
                } else {
                    FormatTextJustify(sb, Date.ToString("yyyy.MM.dd."), Date.ToString("HH:mm"), true);
                }
                if(!string.IsNullOrEmpty(PosID) || !string.IsNullOrEmpty(CashierName)) {
                    FormatTextJustify(sb, PosID, CashierName, true);
                }
                return true;
            }

            /// <summary>
            /// Justified NAV line; false and nothing written without a NAV code.
            /// </summary>
            protected virtual bool AppendNavCode(StringBuilder sb) {
                if(string.IsNullOrEmpty(NavCode)) {
                    return false;
                }
                FormatTextJustify(sb, navCodeText, NavCode, true);
                return true;
            }

            /// <summary>
            /// Centred AP number; false and nothing written when the file has none.
            /// </summary>
            protected virtual bool AppendAPnumber(StringBuilder sb) {
                if(string.IsNullOrEmpty(info?.AP)) {
                    return false;
                }
                FormatTextCenter(sb, info?.AP, true);
                return true;
            }

            /// <summary>
            /// Closing block of an interrupted document, after three blank lines: a title by
            /// document type, a zero total for sale and refund/void receipts, a number line when
            /// both label and number exist, then date, NAV code and either the AP number or, when
            /// addAP is false, the centred non-fiscal text. The result is true only when all three
            /// closing parts wrote something.
            /// </summary>
            protected virtual bool GenerateInterrupted(StringBuilder sb, eDocumentType type, bool addAP, string documentNumber, string currency) {
                sb.AppendLine().AppendLine().AppendLine();
                string numberLabel;
                switch(type) {
                    case eDocumentType.SaleReceipt:
                        FormatTextCenter(sb, receiptInterruptedText, true);
                        // The zero total uses the label 'ÖSSZESEN:' and '0' followed by the given
                        // currency, '0 Ft' for instance.
                        FormatTextJustifyNumber(sb, string.Format("{0}:", receiptTotalText), "0", currency);
                        numberLabel = receiptNumberTextAndColon;
                        break;
                    case eDocumentType.RefundVoidReceipt:
                        FormatTextCenter(sb, notFiscalInterruptedText, true);
                        FormatTextJustifyNumber(sb, string.Format("{0}:", receiptTotalText), "0", currency);
                        numberLabel = receiptDocumentNumberText;
                        break;
                    case eDocumentType.Report:
                        FormatTextCenter(sb, reportInterruptedText, true);
                        numberLabel = null;
                        break;
                    case eDocumentType.Certificate:
                        FormatTextCenter(sb, notFiscalInterruptedText, true);
                        numberLabel = receiptDocumentNumberText;
                        break;
                    case eDocumentType.NonFiscal:
                        FormatTextCenter(sb, notFiscalInterruptedText, true);
                        numberLabel = null;
                        break;
                    default:
                        numberLabel = null;
                        break;
                }
                if(!string.IsNullOrEmpty(numberLabel) && !string.IsNullOrEmpty(documentNumber)) {
                    FormatTextJustify(sb, numberLabel, documentNumber, true);
                }
                bool dateAppended = AppendDateTimePosCashier(sb);
                bool navCodeAppended = AppendNavCode(sb);
                bool lastLineAppended;
                if(addAP) {
                    lastLineAppended = AppendAPnumber(sb);
                } else {
                    // Without AP the block ends with the non-fiscal text, which also counts as
                    // written.
                    FormatTextCenter(sb, nonFiscalDocumentLong, true);
                    lastLineAppended = true;
                }
                return dateAppended & navCodeAppended & lastLineAppended;
            }

            /// <summary>
            /// Replays the ECHO lines one per output line, as stored and without rewrapping, then
            /// adds the interruption block when Interrupted.
            /// </summary>
            protected virtual StringBuilder GenerateEchoReceipt(StringBuilder sb, IEnumerable<string> source, eDocumentType type, bool addAP, string documentNumber, string currency) {
                Combine(sb, source);
                if(Interrupted) {
                    GenerateInterrupted(sb, type, addAP, documentNumber, currency);
                }
                return sb;
            }

            #endregion

            #region nested types

            /// <summary>
            /// Details for documents whose number carries the report id, used by CashMovement and
            /// VoidReceipt; file name and positions come from the parent details.
            /// </summary>
            protected sealed class SpecialReceiptDetails : IReceiptDetails, IReportDetails, ISimpleDetails {

                public SpecialReceiptDetails(ISimpleDetails parent, string receiptId) {
                    ReceiptId = receiptId;
                    ReportId = ParseReportId(receiptId);
                    FileName = parent.FileName;
                    FilePosition = parent.FilePosition;
                    JournalPosition = parent.JournalPosition;
                }

                /// <summary>
                /// Returns the segment just before the last '/': 'A/B/C' gives 'B', '0012/0034'
                /// gives '0012', and text without '/' gives an empty string.
                /// </summary>
                private static string ParseReportId(string receiptId) {
                    string reportId = string.Empty;
                    string before;
                    string after;
                    while(SplitAfterCharacter(receiptId, '/', out before, out after)) {
                        reportId = before;
                        receiptId = after;
                    }
                    return reportId;
                }

                [DisplayTranslationName("FileName")]
                public string FileName {
                    get;
                }

                [DisplayTranslationName("ReportId")]
                public string ReportId {
                    get;
                }

                [DisplayTranslationName("ReceiptCode")]
                public string ReceiptId {
                    get;
                }

                [DisplayTranslationName("FilePosition")]
                public string FilePosition {
                    get;
                }

                [DisplayTranslationName("JournalPosition")]
                public string JournalPosition {
                    get;
                }
            }

            /// <summary>
            /// Chooses the title and number label in GenerateInterrupted; Report gets no number
            /// line and NonFiscal gets neither a number label nor a zero total.
            /// </summary>
            protected enum eDocumentType {
                SaleReceipt = 0,
                RefundVoidReceipt = 1,
                Report = 2,
                Certificate = 3,
                NonFiscal = 4,
            }

            #endregion
        }

        #endregion

        #region simple journal item base

        /// <summary>
        /// Base of items without item lines. It records file and journal position and sends every
        /// other child to ProcessDataNode; the data list is created by the derived classes that
        /// fill it.
        /// </summary>
        private abstract class SimpleJrnItem : JrnItem {

            /// <summary>
            /// Labels written into stored drawer lines before the amount, so PrintNumberValue can
            /// split the amount off again.
            /// </summary>
            protected const string drawerCashText = "KÉSZPÉNZ";
            protected const string drawerCashColonText = "KÉSZPÉNZ:";
            protected const string drawerForeignCashText = "VALUTA";

            /// <summary>
            /// Data rows; set by derived constructors or, for DrawerReport_v4, by its ProcessData
            /// override.
            /// </summary>
            protected List<NamedValue> data;

            private SimpleItemDetails details;

            protected ISimpleDetails BaseDetails {
                get {
                    return details;
                }
            }

            /// <summary>
            /// ProcessData is virtual and runs here, before the derived constructor body, so an
            /// override or a ProcessDataNode override may use only fields it creates itself.
            /// </summary>
            protected SimpleJrnItem(XmlNode dataNode, string fileName, XmlDataGlobalInfo info)
                : base(dataNode, info) {
                ProcessData(dataNode, fileName);
            }

            /// <summary>
            /// RSR and BSR go to the details (BSR was also read as ItemID by the base); every other
            /// non-null child goes to ProcessDataNode.
            /// </summary>
            protected virtual void ProcessData(XmlNode dataNode, string fileName) {
                details = new SimpleItemDetails();
                details.FileName = fileName;
                foreach(XmlNode child in dataNode) {
                    if(child == null) {
                        continue;
                    }
                    switch(child.Name) {
                        case serialNumberOfRecordElementName:
                            details.FilePosition = child.InnerText;
                            continue;
                        case documentCounterElementName:
                            details.JournalPosition = child.InnerText;
                            continue;
                    }
                    ProcessDataNode(child);
                }
            }

            /// <summary>
            /// Hook called for every child except RSR and BSR; does nothing unless overridden.
            /// </summary>
            protected virtual void ProcessDataNode(XmlNode value) {
            }

            public override object GetDetails() {
                return details;
            }

            protected override IList GetData() {
                return data;
            }

            /// <summary>
            /// No item name: matches once, at position 0, when startPosition is 0 or less. Any item
            /// name: no match, since these items have no item lines.
            /// </summary>
            protected override int FindItemIndex(ISearchRequest searchValue, int startPosition) {
                if(string.IsNullOrEmpty(searchValue.ItemName)) {
                    if(startPosition <= 0) {
                        return 0;
                    }
                    return notFound;
                }
                return notFound;
            }

            protected sealed class SimpleItemDetails : ISimpleDetails {

                public SimpleItemDetails() {
                    FileName = null;
                    FilePosition = null;
                    JournalPosition = null;
                }

                /// <summary>
                /// Copies the parent's values; a null source leaves all three null.
                /// </summary>
                public SimpleItemDetails(ISimpleDetails source) {
                    if(source == null) {
                        FileName = null;
                        FilePosition = null;
                        JournalPosition = null;
                        return;
                    }
                    FileName = source.FileName;
                    FilePosition = source.FilePosition;
                    JournalPosition = source.JournalPosition;
                }

                [DisplayTranslationName("FileName")]
                public string FileName {
                    get; set;
                }

                [DisplayTranslationName("FilePosition")]
                public string FilePosition {
                    get; set;
                }

                [DisplayTranslationName("JournalPosition")]
                public string JournalPosition {
                    get; set;
                }
            }
        }

        #endregion

        #region global info

        /// <summary>
        /// Holds the AP number of one file: taken from the file name when it fits the pattern, then
        /// replaced once by the first valid APN element read from the file.
        /// </summary>
        private sealed class XmlDataGlobalInfo {

            /// <summary>
            /// An AP number is one of A, Y or Z followed by eight digits, with nothing before or
            /// after.
            /// </summary>
            private static readonly Regex apNumberTemplate = new Regex("^([AYZ][0-9]{8})$");
            /// <summary>
            /// File names made of the AP number, underscore, 8 digits, underscore, 14 digits,
            /// underscore, digits, an optional part starting with '.' or '_', and an .xml extension
            /// in any letter case; group 1 is the AP number.
            /// </summary>
            private static readonly Regex apFileNameTemplate = new Regex("^([AYZ][0-9]{8})_[0-9]{8}_[0-9]{14}_[0-9]+([\\._].*)?\\.[xX][mM][lL]$");

            /// <summary>
            /// True until the first valid APN element is accepted; an AP taken from the name does
            /// not clear it, so the file content wins over the name.
            /// </summary>
            private bool acceptApNumberFromXml;

            public XmlDataGlobalInfo(string fileName) {
                acceptApNumberFromXml = true;
                Match match = apFileNameTemplate.Match(fileName);
                if(match.Success) {
                    AP = match.Groups[1].Value;
                    return;
                }
                AP = null;
            }

            public string AP {
                get; private set;
            }

            /// <summary>
            /// Void and refund receipts insert the AP into their number only when this is true.
            /// </summary>
            public bool IsAP {
                get {
                    return !string.IsNullOrEmpty(AP);
                }
            }

            /// <summary>
            /// The whole text must match the pattern, so surrounding white space makes it fail and
            /// the value is ignored.
            /// </summary>
            public void SetApNumer(string innerText) {
                Match match = apNumberTemplate.Match(innerText);
                if(match.Success) {
                    string apNumber = match.Groups[1].Value;
                    if(acceptApNumberFromXml) {
                        AP = apNumber;
                        acceptApNumberFromXml = false;
                    }
                }
            }
        }

        #endregion

        #region named value

        /// <summary>
        /// Name/value row shown in data views; ToString quotes both parts for debugging.
        /// </summary>
        private sealed class NamedValue : INamedValue {

            private string nameText;
            private string valueText;

            [DebuggerStepThrough]
            public NamedValue() {
                Name = null;
                Value = null;
            }

            [DebuggerStepThrough]
            public NamedValue(string name, string value) {
                Name = name;
                Value = value;
            }

            [DisplayTranslationName("DataName")]
            public string Name {
                [DebuggerStepThrough]
                get {
                    return nameText;
                }
                [DebuggerStepThrough]
                set {
                    nameText = value;
                }
            }

            [DisplayTranslationName("DataValue")]
            public string Value {
                [DebuggerStepThrough]
                get {
                    return valueText;
                }
                [DebuggerStepThrough]
                set {
                    valueText = value;
                }
            }

            [DebuggerStepThrough]
            public override string ToString() {
                return string.Format("\"{0}\" = \"{1}\"", Name, Value);
            }
        }

        #endregion

        #region open day item

        /// <summary>
        /// v1 open-day event. Its amount is the EVD text, and a directly following EDN (see
        /// LoadFile) can add its positions and interruption flag through Update; it has no
        /// printout.
        /// </summary>
        private sealed class OpenDay_v4 : SimpleJrnItem {

            #region xml element and attribute names

            // The xml element describing the event
            private const string eventCodeElementName = "EVC";

            // The xml element describing the event
            private const string eventDecriptionValueElementName = "EVD";

            /// <summary>
            /// EVC value that marks an EVT node as the open day.
            /// </summary>
            private const string eventCode = "CHO";

            #endregion

            /// <summary>
            /// Own details, created on the first Update from a copy of the base details so that
            /// appended positions do not change BaseDetails; null until then.
            /// </summary>
            private SimpleItemDetails details;

            #region public functions

            /// <summary>
            /// Only the first EVC child is looked at; an EVT without EVC is not an open day.
            /// </summary>
            public static bool IsMyType(XmlNode dataNode) {
                if(dataNode == null || !string.Equals( dataNode.Name, otherEventInformationElementName)) {
                    return false;
                }
                foreach(XmlNode child in dataNode) {
                    if(string.Equals(child?.Name, eventCodeElementName)) {
                        return string.Equals(child.InnerText, eventCode);
                    }
                }
                return false;
            }

            #endregion

            #region constructor

            public OpenDay_v4(XmlNode dataNode, string fileName, XmlDataGlobalInfo info)
                : base(dataNode, fileName, info) {
                details = null;
            }

            #endregion

            protected override void ProcessDataNode(XmlNode value) {
                if(string.Equals(value.Name, eventDecriptionValueElementName)) {
                    IntAmountVal = value.InnerText;
                }
            }

            /// <summary>
            /// Takes RSR, BSR and CNC from the EDN that follows the open day. Positions are
            /// appended, not replaced: file position '12' and a new '13' give '12 (13)'.
            /// </summary>
            public void Update(XmlNode dataNode) {
                if(dataNode == null || !string.Equals(dataNode.Name, otherDocumentElementName)) {
                    return;
                }
                foreach(XmlNode child in dataNode) {
                    if(child == null) {
                        continue;
                    }
                    switch(child.Name) {
                        case serialNumberOfRecordElementName:
                            if(details == null) {
                                details = new SimpleItemDetails(BaseDetails);
                            }
                            details.FilePosition = AppendValue(details.FilePosition, child.InnerText);
                            break;
                        case documentCounterElementName:
                            if(details == null) {
                                details = new SimpleItemDetails(BaseDetails);
                            }
                            details.JournalPosition = AppendValue(details.JournalPosition, child.InnerText);
                            break;
                        case documentInterruptedElementName:
                            Interrupted = !string.Equals(child.InnerText, boolFalseIntValue);
                            break;
                    }
                }
            }

            /// <summary>
            /// Returns the copy holding appended positions once Update has run, else the base
            /// details.
            /// </summary>
            public override object GetDetails() {
                if(details == null) {
                    return base.GetDetails();
                }
                return details;
            }

            private static string AppendValue(string src, string newValue) {
                if(string.IsNullOrEmpty(src)) {
                    return newValue;
                }
                return string.Format("{0} ({1})", src, newValue);
            }

            #region public override properties

            [DisplayTranslationName("DataType")]
            public override string TypeName {
                get {
                    return MyLang.DayOpened;
                }
            }

            [DisplayTranslationName("DataType")]
            [Browsable(false)]
            public override eJrnItemType Type {
                get {
                    return eJrnItemType.OpenDay;
                }
            }

            #endregion

            public override string GetReceipt() {
                return null;
            }
        }

        #endregion

        #region open day item v5

        /// <summary>
        /// v2 open day from a CON node. Drawer state values become data rows and labelled text
        /// lines in printedElements; GetReceipt either replays ECHO lines or prints the stored
        /// lines in a fixed order.
        /// </summary>
        private sealed class OpenDay_v5 : SimpleJrnItem {

            /// <summary>
            /// Details that add the DNO day number to the parent's file name and positions.
            /// </summary>
            private class OpenDayDetails : ISimpleDetails {

                public OpenDayDetails(ISimpleDetails parent, string dayNumber) {
                    DayNumber = dayNumber;
                    FileName = parent.FileName;
                    FilePosition = parent.FilePosition;
                    JournalPosition = parent.JournalPosition;
                }

                #region propertie getters

                [DisplayTranslationName("FileName")]
                public string FileName { get; set; }

                [DisplayTranslationName("OpenDayNumber")]
                public string DayNumber { get; }

                [DisplayTranslationName("FilePosition")]
                public string FilePosition { get; set; }

                [DisplayTranslationName("JournalPosition")]
                public string JournalPosition { get; set; }

                #endregion

            }

            #region local variables

            // dictionary of xml elements to be printed
            private Dictionary<string, string> printedElements;

            /// <summary>
            /// Set when a DNO element is read; GetDetails falls back to the base details without
            /// one.
            /// </summary>
            private OpenDayDetails details;

            private List<string>  receiptLines;

            #endregion

            #region constructor

            /// <summary>
            /// The base constructor has already run the virtual ProcessData; these fields are
            /// created only now, and the one-parameter ProcessData overload then reads the node
            /// again for this class's elements.
            /// </summary>
            public OpenDay_v5(XmlNode dataNode, string fileName, XmlDataGlobalInfo info)
                : base(dataNode, fileName, info) {
                details = null;
                data = new List<NamedValue>();
                printedElements = new Dictionary<string, string>( 31);
                receiptLines = new List<string>(128);

                ProcessData(dataNode);
            }

            /// <summary>
            /// DRC fills values, DNO sets details and the printed day number, ZQQ with tag ECHO is
            /// kept as a print line while other ZQQ tags are left to the base, and CNC sets
            /// Interrupted.
            /// </summary>
            private void ProcessData(XmlNode dataNode) {
                foreach(XmlNode child in dataNode) {
                    if((child != null) && !string.IsNullOrEmpty(child.Name)) {
                        switch(child.Name) {
                            case(openDayDrawerState):
                                ProcessDrawerCurrencyStateValues(child);
                                break;
                            case(openDayNumber):
                                details = new OpenDayDetails(BaseDetails, child.InnerText);
                                // Indexer assignment, so a repeated DNO replaces the earlier
                                // number, while the Add calls for the other keys throw
                                // ArgumentException on a repeated key.
                                printedElements[openDayNumber] = child.InnerText;
                                break;
                            case(additionalReceiptInformationsElementName):
                                string tagName;
                                string tagValue;
                                SplitZQQinnerTextValue(child.InnerText, out tagName, out tagValue);
                                if(string.Equals(tagName, receiptLineAdvancedElementCode)){
                                    receiptLines.Add(tagValue);
                                }
                                break;
                            case(documentInterruptedElementName):
                                Interrupted = !string.Equals(child.InnerText, boolFalseIntValue);
                                break;
                        }
                    }
                }
            }
            #endregion

            public override object GetDetails() {
                if(details == null) {
                    return base.GetDetails();
                }
                return details;
            }

            /// <summary>
            /// FE1 stores 'KÉSZPÉNZ &lt;amount&gt;' for printing and FE2 stores the bare amount;
            /// both add a data row with the formatted amount.
            /// </summary>
            private void ProcessDrawerCurrencyStateValues(XmlNode drawerStateNode) {
                foreach(XmlNode child in drawerStateNode) {
                    switch(child.Name) {
                        case (drawerMainCurrencyState):
                            string value = FormatNumber(child.InnerText);
                            printedElements.Add(drawerMainCurrencyState,
                                string.Format("{0} {1}",
                                drawerCashText,
                                value));
                            data.Add( new NamedValue(MyLang.DrawerMainCashAmount, value));
                            break;
                        case (drawerSecondCurrencyState):
                            ProcessDrawerSecondCurrencyState(child);
                            break;
                        case(drawerBankCardState):
                            value = FormatNumber(child.InnerText);
                            printedElements.Add(drawerBankCardState, value);
                            data.Add( new NamedValue(MyLang.DrawerBankCardAmount, value));
                            break;
                        case (drawerPaymenTypeListState):
                            ProcessDrawerPaymentTypeListState(child);
                            break;
                    }
                }
            }

            /// <summary>
            /// Reads CAM/CTY pairs in order; currencyCode holds the pending CAM amount. A CTY adds
            /// a row from its code and that amount and builds the tender label; a second CAM before
            /// any CTY, or a CAM left at the end, gives a row with code '????'. CRA stores the rate
            /// line. The first CFT stores the printed foreign line: CAM '100', CTY 'EUR' and CFT
            /// '39000' give 'KÉSZPÉNZ 100 EUR 39 000', printed as 'KÉSZPÉNZ 100 EUR' justified
            /// against '39 000'.
            /// </summary>
            private void ProcessDrawerSecondCurrencyState(XmlNode drawerSecondaryCurrencyValues) {
                string currencyCode = null;
                string tenderName = null;
                foreach(XmlNode child in drawerSecondaryCurrencyValues) {
                    switch(child.Name) {
                        case(drawerSecCurCodeElementName):
                            data.Add( 
                                new NamedValue(MyLang.DrawerForeignCurrency,
                                    FormatCurrency(child.InnerText , currencyCode)));

                            tenderName = string.Format("{0} {1} {2}",
                                drawerCashText,
                                FormatNumber(currencyCode),
                                child.InnerText);
                            currencyCode = null;
                            break;
                        case(drawerSecCurValueElementName):
                            if(!string.IsNullOrEmpty(currencyCode)) {
                                data.Add( new NamedValue(MyLang.DrawerForeignCurrency, FormatCurrency(null, currencyCode)));
                            }
                            currencyCode = child.InnerText;
                            break;
                        case (drawerSecCurRateElementName):
                            data.Add( new NamedValue(MyLang.DrawerForeignCurrencyRate,
                                FormatNumber(child.InnerText)));
                            printedElements.Add(drawerSecCurRateElementName,
                                string.Format("{0} {1}",
                                    openDayExchangeRate,
                                    FormatNumber(child.InnerText)));
                            currencyCode =null;
                            break;
                        case(drawerSecCurRecalculatedElementName):
                            data.Add( new NamedValue(MyLang.DrawerRecalculatedForeignCurrency,
                                FormatNumber(child.InnerText)));
                            if(!printedElements.ContainsKey(drawerSecCurValueElementName)) {
                                printedElements.Add(drawerSecCurValueElementName,
                                    string.Format("{0} {1}",
                                        tenderName,
                                        FormatNumber(child.InnerText)));
                            }
                            currencyCode = null;
                            tenderName = null;
                            break;
                        default:
                            break;
                    }
                }
                if(!string.IsNullOrEmpty(currencyCode)) {
                    data.Add( new NamedValue(MyLang.DrawerForeignCurrency, FormatCurrency(null, currencyCode)));
                }
            }

            /// <summary>
            /// Pairs FEN names with the FES value that follows. Every FES raises the index, named
            /// or not, so printed keys are FE3-1, FE3-2 and so on by value position. A value
            /// without a name only gets a '???' data row and is not printed; a name without a
            /// value, followed by another name or the end, gets a row with value '???'.
            /// </summary>
            private void ProcessDrawerPaymentTypeListState(XmlNode drawerPaymentList) {
                string tenderName = null;
                int index = 0;

                foreach(XmlNode child in drawerPaymentList) {
                    switch(child.Name) {
                        case(drawerPaymentTypeValueElementName):
                            index++;
                            if(string.IsNullOrEmpty(tenderName)) {
                                data.Add( new NamedValue("???", 
                                    FormatNumber(child.InnerText)));
                            }
                            else {
                                string tenderValue = FormatNumber(child.InnerText);
                                data.Add( new NamedValue(tenderName, tenderValue));
                                printedElements.Add(string.Format("{0}-{1}", drawerPaymenTypeListState, index),
                                    string.Format("{0} {1}", tenderName, tenderValue));
                            }
                            tenderName = null;
                            break;
                        case (drawerPaymentTypeNameElementName):
                            if(!string.IsNullOrEmpty(tenderName)) {
                                data.Add( new NamedValue(tenderName, "???"));
                            }
                            tenderName = ExpandPaymentType(child.InnerText);
                            break;
                        default:
                            break;
                    }
                }
                if(!string.IsNullOrEmpty(tenderName)) {
                    data.Add( new NamedValue(tenderName, "???"));
                }
            }
            /// <summary>
            /// Fills MyLang.CurrencyFormat with the code and the formatted amount, '????' replacing
            /// a missing part.
            /// </summary>
            private static string FormatCurrency(string currencyCode, string value) {
                if(string.IsNullOrEmpty(currencyCode)) {
                    currencyCode = "????";
                }
                if(string.IsNullOrEmpty(value)) {
                    value = "????";
                } else {
                    value = FormatNumber(value);
                }
                return string.Format(MyLang.CurrencyFormat, currencyCode, value);
            }

            #region public override properties

            [DisplayTranslationName("DataType")]
            public override string TypeName {
                get {
                    return MyLang.DayOpened;
                }
            }

            [DisplayTranslationName("DataType")]
            [Browsable(false)]
            public override eJrnItemType Type {
                get {
                    return eJrnItemType.OpenDay;
                }
            }

            #endregion

            #region public override functions

            /// <summary>
            /// With ECHO lines the printout is their replay as a certificate. Otherwise: header,
            /// day number, cash list title, then the FE1, foreign and rate lines and the
            /// payment-type lines, each only if stored, a blank line after a group that printed
            /// something, and the closing date, NAV and AP lines. Any exception is rethrown wrapped
            /// in GetReceiptException together with the builder.
            /// </summary>
            public override string GetReceipt() {
                StringBuilder sb = new StringBuilder(2048);
                try {
                    if(receiptLines.Count > 0) {
                        return GenerateEchoReceipt(sb, receiptLines, eDocumentType.Certificate, true, null, null).ToString();
                    }

                    sb.AppendLine(openDayHeader);
                    sb.AppendLine();
                    bool addSeparator = false;
                    PrintNumberValue(sb, openDayNumber, ref addSeparator);
                    if(addSeparator) {
                        sb.AppendLine();
                        addSeparator = false;
                    }
                    sb.AppendLine(openDayCashList);
                    sb.AppendLine();
                    // Each PrintNumberValue call sets addSeparator when it writes, so the blank
                    // line below appears only after something was printed.
                    PrintNumberValue(sb, drawerMainCurrencyState, ref addSeparator);
                    PrintNumberValue(sb, drawerSecCurValueElementName, ref addSeparator);
                    PrintNumberValue(sb, drawerSecCurRateElementName, ref addSeparator);
                    // Payment keys start at FE3-1, so index 0 never matches and keys FE3-1 to
                    // FE3-24 are printed.
                    for(int index = 0; index < 25; index++) {
                        PrintNumberValue(sb, string.Format("{0}-{1}", drawerPaymenTypeListState, index), ref addSeparator);
                    }

                    if(addSeparator) {
                        sb.AppendLine();
                        addSeparator = false;
                    }

                    // The closing lines follow whether or not anything was printed above.
                    AppendDateTimePosCashier(sb);
                    AppendNavCode(sb);
                    AppendAPnumber(sb);
                    return sb.ToString();
                } catch(Exception ex) {
                    throw new GetReceiptException(ex, sb);
                }
            }

            /// <summary>
            /// Splits the stored text into label and trailing number and justifies them. A value
            /// with no label, such as the DNO day number '123', makes GetZqqNumber return null, so
            /// it is printed left-aligned as it is.
            /// </summary>
            private void PrintNumberValue(StringBuilder sb, string name, ref bool addSeparator) {
                if(!printedElements.ContainsKey(name)) {
                    return;
                }
                string txt = printedElements[name];
                if(string.IsNullOrEmpty(txt)) {
                    return;
                }
                string number = GetZqqNumber(ref txt);
                FormatTextJustify(sb, txt, number, true);
                addSeparator = true;
            }

            #endregion
        }

        #endregion

        #region drawer report item

        /// <summary>
        /// v1 drawer report: each known child becomes a data row with its raw text, JBN and JBK
        /// also form the amount, and there is no printout.
        /// </summary>
        private sealed class DrawerReport_v4 : SimpleJrnItem {

            #region xml element names

            private const string drawerCashInAmountElementName = "JBA";
            private const string drawerCashOutAmountElementName = "JKA";
            private const string drawerCashAmountNoRoundElementName = "JBN";
            private const string drawerRoundingElementName = "JBK";
            private const string drawerCashAmountRoundedElementName = "JBR";
            private const string drawerForeignCurrencyElementName = "JBV";
            private const string drawerCardAmountElementName = "JBB";
            private const string drawerOtherAmountElementName = "JBE";
            private const string drawerReturnedForeignAmountElementName = "JKV";
            private const string drawerReturnedBankAmountElementName = "JKB";
            private const string drawerReturnedOtherElementName = "JKE";

            #endregion

            public DrawerReport_v4(XmlNode dataNode, string fileName, XmlDataGlobalInfo info)
                : base(dataNode, fileName, info) {
            }

            #region protected override functions

            /// <summary>
            /// Runs from the base constructor, so the list must be created here, before the base
            /// loop calls ProcessDataNode.
            /// </summary>
            protected override void ProcessData(XmlNode dataNode, string fileName) {
                data = new List<NamedValue>();
                base.ProcessData( dataNode, fileName);
            }

            protected override void ProcessDataNode(XmlNode value) {
                if(value == null) {
                    return;
                }
                switch(value.Name) {
                    case drawerCashInAmountElementName:
                        data.Add( new NamedValue(MyLang.DrawerCashInAmount, value.InnerText));
                        break;
                    case drawerCashOutAmountElementName:
                        data.Add( new NamedValue(MyLang.DrawerCashOutAmount, value.InnerText));
                        break;
                    case drawerCashAmountNoRoundElementName:
                        // JBK appends the rounding to the JBN amount as 'value (rounding)', so JBN
                        // must come first: JBN '15000' then JBK '-2' give '15000 (-2)'.
                        this.IntAmountVal = value.InnerText;
                        data.Add( new NamedValue(MyLang.DrawerCashAmountNoRound, value.InnerText));
                        break;
                    case drawerRoundingElementName:
                        this.IntAmountVal = string.Format("{0} ({1})", this.IntAmountVal, value.InnerText);
                        data.Add( new NamedValue(MyLang.DrawerRounding, value.InnerText));
                        break;
                    case drawerCashAmountRoundedElementName:
                        data.Add( new NamedValue(MyLang.DrawerCashAmountRounded, value.InnerText));
                        break;
                    case drawerForeignCurrencyElementName:
                        data.Add( new NamedValue(MyLang.DrawerForeignCurrency, value.InnerText));
                        break;
                    case drawerCardAmountElementName:
                        data.Add( new NamedValue(MyLang.DrawerCardAmount, value.InnerText));
                        break;
                    case drawerOtherAmountElementName:
                        data.Add( new NamedValue(MyLang.DrawerOtherAmount, value.InnerText));
                        break;
                    case drawerReturnedForeignAmountElementName:
                        data.Add( new NamedValue(MyLang.DrawerReturnedForeignAmount, value.InnerText));
                        break;
                    case drawerReturnedBankAmountElementName:
                        data.Add( new NamedValue(MyLang.DrawerReturnedBankAmount, value.InnerText));
                        break;
                    case drawerReturnedOtherElementName:
                        data.Add( new NamedValue(MyLang.DrawerReturnedOther, value.InnerText));
                        break;
                    case documentInterruptedElementName:
                        Interrupted = !string.Equals( value.InnerText, boolFalseIntValue);
                        break;
                }
            }

            #endregion

            #region public override properties

            [DisplayTranslationName("DataType")]
            public override string TypeName {
                get {
                    return MyLang.DrawerReport;
                }
            }

            [DisplayTranslationName("DataType")]
            [Browsable(false)]
            public override eJrnItemType Type {
                get {
                    return eJrnItemType.DrwRep;
                }
            }

            #endregion

            #region public override functions

            public override string GetReceipt() {
                return null;
            }

            #endregion
        }

        #endregion

        #region drawer report item v5

        /// <summary>
        /// v2 drawer report. The drawer state blocks CRO, SEL and CUS become data rows prefixed
        /// with their MyLang label and printed lines keyed like 'CUS-FE1'; ZQQ values are stored by
        /// tag name. GetReceipt prints the stored lines in a fixed order or replays ECHO lines.
        /// </summary>
        private sealed class DrawerReport_v5 : SimpleJrnItem {

            #region xml element names

            private const string drawerReportTitle = "PÉNZTÁRJELENTÉS";
            private const string drawerVoidAmountText = "TÉTEL SZTORNÓ:";
            private const string drawerBankCardText = "BANKKÁRTYA:";

            private const string drawerInitialState = "CRO";
            private const string drawerSaleState = "SEL";
            private const string drawerCurrentState = "CUS";
            private const string drawerVoidAmountElementName = "NSE";

            /// <summary>
            /// ZQQ tag names of the report lines, printed in the order GetReceipt lists them.
            /// </summary>
            private const string mainCurrencyCode = "DRMCS";

            private const string drawerSaleTotalCode = "DRTSD";
            private const string drawerOtherIncomeCode = "DROI";
            private const string drawerInitialAmountCode = "DRIA";
            private const string drawerTotalIncomeCode = "DRTI";
            private const string drawerVoidReceiptAmountCode = "DRVRA";
            private const string drawerRefundReceiptAmountCode = "DRRFRA";
            private const string drawerRedemtionReceiptAmountCode = "DRRERA";
            private const string drawerOtherExpensesCode = "DROE";
            private const string drawerTotalExpensesCode = "DRTE";
            private const string drawerTenderMovementsCode = "DRTM";
            private const string drawerTotalSurchargeCode = "DRTSU";
            /// <summary>
            /// Key of the NSE void amount in printedElements; it does not come from a ZQQ tag.
            /// </summary>
            private const string drawerVoidAmountCode = "dvac";
            private const string drawerTotalDiscountCode = "DRTD";
            private const string drawerRefundAmountCode = "DRRA";
            private const string drawerAmountNoRoundingCode = "DRAWR";
            private const string drawerTotalRoundingCode = "DRTR";
            private const string drawerAmountWithRoundingCode = "DRADR";
            private const string drawerForeignCurrencyAmountCode = "DRFC";
            private const string drawerTotalPaymentAmountCode = "DRTAP";

            /// <summary>
            /// Keys of the current (CUS) state lines; only these state lines are printed, the CRO
            /// and SEL values appear only as data rows.
            /// </summary>
            private const string drawerCurrentCashState = "CUS-FE1";
            private const string drawerCurrentCardState = "CUS-FE2";
            private const string drawerCurrentOtherStatePrefix = "CUS-FE3";

            #endregion

            // dictionary of xml elements to be printed
            private Dictionary<string, string> printedElements;

            private List<string> receiptLines;

            #region constructor

            public DrawerReport_v5(XmlNode dataNode, string fileName, XmlDataGlobalInfo info)
                : base(dataNode, fileName, info) {
                data = new List<NamedValue>();
                printedElements = new Dictionary<string, string>(0x80);
                receiptLines = new List<string>(128);
                ProcessXmlData(dataNode);
            }

            /// <summary>
            /// Non-ECHO ZQQ values are stored under their full tag name with Add, so a repeated tag
            /// throws ArgumentException from the constructor and ends LoadFile. A ZQQ text without
            /// '=' is stored under its whole text with a null value, which is never printed.
            /// </summary>
            private void ProcessXmlData(XmlNode source) {
                foreach(XmlNode child in source) {
                    switch(child.Name) {
                        case (drawerInitialState):
                            ProcessDrawerCurrencyStateValues(drawerInitialState, MyLang.DrawerInitialStatePrefix, child);
                            break;
                        case (drawerSaleState):
                            ProcessDrawerCurrencyStateValues(drawerSaleState, MyLang.DrawerSaleStatePrefix, child);
                            break;
                        case (drawerCurrentState):
                            ProcessDrawerCurrencyStateValues(drawerCurrentState, MyLang.DrawerCurrentStatePrefix, child);
                            break;
                        case (additionalReceiptInformationsElementName):
                            string tagName;
                            string tagValue;
                            SplitZQQinnerTextValue(child.InnerText, out tagName, out tagValue);
                            if(string.Equals(tagName, receiptLineAdvancedElementCode)) {
                                receiptLines.Add(tagValue);
                            } else {
                                printedElements.Add(tagName, tagValue);
                            }
                            break;
                        case (drawerVoidAmountElementName):
                            string value = FormatNumber(child.InnerText);
                            printedElements.Add(drawerVoidAmountCode,
                                string.Format("{0} {1}",
                                drawerVoidAmountText,
                                value));
                            break;
                        case (documentInterruptedElementName):
                            Interrupted = !string.Equals(child.InnerText, boolFalseIntValue);
                            break;
                    }
                }
            }

            /// <summary>
            /// codePrefix builds the printed keys, e.g. 'CUS-FE1' holding 'KÉSZPÉNZ:
            /// &lt;amount&gt;'; dataPrefix starts the data row names as '&lt;prefix&gt;:
            /// &lt;label&gt;'.
            /// </summary>
            private void ProcessDrawerCurrencyStateValues(string codePrefix, string dataPrefix, XmlNode drawerStateNode) {
                foreach(XmlNode child in drawerStateNode) {
                    switch(child.Name) {
                        case (drawerMainCurrencyState):
                            string value = FormatNumber(child.InnerText);
                            printedElements.Add(string.Format("{0}-{1}", codePrefix, drawerMainCurrencyState),
                                string.Format("{0} {1}",
                                drawerCashColonText,
                                value));
                            data.Add( new NamedValue(FormatPrefix(dataPrefix,  MyLang.DrawerMainCashAmount), value));
                            break;
                        case (drawerSecondCurrencyState):
                            ProcessDrawerSecondCurrencyState(dataPrefix, child);
                            break;
                        case (drawerBankCardState):
                            value = FormatNumber(child.InnerText);
                            printedElements.Add(string.Format("{0}-{1}", codePrefix, drawerBankCardState),
                                string.Format("{0} {1}", drawerBankCardText, value));
                            data.Add( new NamedValue(FormatPrefix(dataPrefix, MyLang.DrawerBankCardAmount), value));
                            break;
                        case (drawerPaymenTypeListState):
                            ProcessDrawerPaymentTypeListState(string.Format("{0}-{1}", codePrefix, drawerPaymenTypeListState), dataPrefix, child);
                            break;
                    }
                }
            }

            /// <summary>
            /// Same CAM/CTY pairing as in OpenDay_v5 but only as data rows; the printed foreign
            /// line comes from the DRFC ZQQ tag.
            /// </summary>
            private void ProcessDrawerSecondCurrencyState(string dataPrefix, XmlNode drawerSecondaryCurrencyValues) {
                string currencyCode = null;
                foreach(XmlNode child in drawerSecondaryCurrencyValues) {
                    switch(child.Name) {
                        case (drawerSecCurCodeElementName):
                            data.Add( new NamedValue(FormatPrefix(dataPrefix, MyLang.DrawerForeignCurrency), FormatCurrency(child.InnerText, currencyCode)));
                            currencyCode = null;
                            break;
                        case (drawerSecCurValueElementName):
                            if(!string.IsNullOrEmpty(currencyCode)) {
                                data.Add( new NamedValue(FormatPrefix(dataPrefix, MyLang.DrawerForeignCurrency), FormatCurrency(null, currencyCode)));
                            }
                            currencyCode = child.InnerText;
                            break;
                        case (drawerSecCurRateElementName):
                            data.Add( new NamedValue(FormatPrefix(dataPrefix, MyLang.DrawerForeignCurrencyRate), FormatNumber(child.InnerText)));
                            break;
                        case (drawerSecCurRecalculatedElementName):
                            data.Add( new NamedValue(FormatPrefix(dataPrefix, MyLang.DrawerRecalculatedForeignCurrency), FormatNumber(child.InnerText)));
                            break;
                        default:
                            break;
                    }
                }
                if(!string.IsNullOrEmpty(currencyCode)) {
                    data.Add( new NamedValue(FormatPrefix(dataPrefix, MyLang.DrawerForeignCurrency), FormatCurrency(null, currencyCode)));
                }
            }

            /// <summary>
            /// Same FEN/FES pairing as in OpenDay_v5, with printed keys such as 'CUS-FE3-1'.
            /// </summary>
            private void ProcessDrawerPaymentTypeListState(string codePrefix, string dataPrefix, XmlNode drawerPaymentList) {
                string tenderName = null;
                int index = 0;

                foreach(XmlNode child in drawerPaymentList) {
                    switch(child.Name) {
                        case (drawerPaymentTypeValueElementName):
                            index++;
                            if(string.IsNullOrEmpty(tenderName)) {
                                data.Add( new NamedValue(FormatPrefix(dataPrefix, "???"), FormatNumber(child.InnerText)));
                            } else {
                                string tenderValue = FormatNumber(child.InnerText);
                                data.Add( new NamedValue(FormatPrefix(dataPrefix, tenderName), tenderValue));
                                printedElements.Add(string.Format("{0}-{1}", codePrefix, index),
                                    string.Format("{0} {1}", tenderName, tenderValue));
                            }
                            tenderName = null;
                            break;
                        case (drawerPaymentTypeNameElementName):
                            if(!string.IsNullOrEmpty(tenderName)) {
                                data.Add( new NamedValue(FormatPrefix(dataPrefix, tenderName), "???"));
                            }
                            tenderName = ExpandPaymentType(child.InnerText);
                            break;
                        default:
                            break;
                    }
                }
                if(!string.IsNullOrEmpty(tenderName)) {
                    data.Add( new NamedValue(FormatPrefix(dataPrefix, tenderName), "???"));
                }
            }

            /// <summary>
            /// Names a data row after its drawer state block as '&lt;prefix&gt;: &lt;text&gt;'.
            /// </summary>
            private static string FormatPrefix(string prefix, string text) {
                return string.Format("{0}: {1}", prefix, text);
            }

            /// <summary>
            /// Same rules as OpenDay_v5.FormatCurrency.
            /// </summary>
            private static string FormatCurrency(string currencyCode, string value) {
                if(string.IsNullOrEmpty(currencyCode)) {
                    currencyCode = "????";
                }
                if(string.IsNullOrEmpty(value)) {
                    value = "????";
                } else {
                    value = FormatNumber(value);
                }
                return string.Format(MyLang.CurrencyFormat, currencyCode, value);
            }

            #endregion

            #region public override properties

            [DisplayTranslationName("DataType")]
            public override string TypeName {
                get {
                    return MyLang.DrawerReport;
                }
            }

            [DisplayTranslationName("DataType")]
            [Browsable(false)]
            public override eJrnItemType Type {
                get {
                    return eJrnItemType.DrwRep;
                }
            }

            #endregion

            #region public override functions

            /// <summary>
            /// The report printout: without ECHO lines, the non-fiscal text, the X title and the
            /// report title, then groups of lines from the stored values. A group is followed by a
            /// dashed or blank line only when it printed something, tracked by addSeparator.
            /// </summary>
            public override string GetReceipt() {
                StringBuilder sb = new StringBuilder(8192);
                try {
                    if(receiptLines.Count > 0) {
                        // ECHO replay as a non-fiscal document, so an interruption block ends with
                        // the non-fiscal text rather than the AP number.
                        return GenerateEchoReceipt(sb, receiptLines, eDocumentType.NonFiscal, false, null, null).ToString();
                    }
                    FormatTextCenter(sb, nonFiscalDocumentLong, true);
                    FormatTextCenterWithSeparator(sb, reportTitleX, '-', 0);
                    FormatTextCenter(sb, drawerReportTitle, true);
                    AddSeparator(sb);
                    sb.AppendLine();

                    bool addSeparator = false;
                    if(printedElements.ContainsKey(mainCurrencyCode)) {
                        // The DRMCS value is printed right-aligned as it is.
                        FormatTextToRight(sb, printedElements[mainCurrencyCode], true);
                        addSeparator = true;
                    }
                    PrintNumberValue(sb, drawerSaleTotalCode, ref addSeparator);
                    PrintNumberValue(sb, drawerOtherIncomeCode, ref addSeparator);
                    PrintNumberValue(sb, drawerInitialAmountCode, ref addSeparator);

                    if(addSeparator) {
                        AddSeparator(sb);
                        addSeparator = false;
                    }
                    PrintNumberValue(sb, drawerTotalIncomeCode, ref addSeparator);

                    if(addSeparator) {
                        sb.AppendLine();
                        addSeparator = false;
                    }
                    PrintNumberValue(sb, drawerVoidReceiptAmountCode, ref addSeparator);
                    PrintNumberValue(sb, drawerRefundReceiptAmountCode, ref addSeparator);
                    PrintNumberValue(sb, drawerRedemtionReceiptAmountCode, ref addSeparator);
                    PrintNumberValue(sb, drawerOtherExpensesCode, ref addSeparator);

                    if(addSeparator) {
                        AddSeparator(sb);
                        addSeparator = false;
                    }
                    PrintNumberValue(sb, drawerTotalExpensesCode, ref addSeparator);

                    if(addSeparator) {
                        sb.AppendLine();
                        addSeparator = false;
                    }
                    PrintNumberValue(sb, drawerTenderMovementsCode, ref addSeparator);

                    if(addSeparator) {
                        sb.AppendLine();
                        addSeparator = false;
                    }
                    PrintNumberValue(sb, drawerTotalSurchargeCode, ref addSeparator);
                    PrintNumberValue(sb, drawerVoidAmountCode, ref addSeparator);
                    PrintNumberValue(sb, drawerTotalDiscountCode, ref addSeparator);
                    PrintNumberValue(sb, drawerRefundAmountCode, ref addSeparator);

                    if(addSeparator) {
                        sb.AppendLine();
                        addSeparator = false;
                    }

                    PrintNumberValue(sb, drawerAmountNoRoundingCode, ref addSeparator);
                    PrintNumberValue(sb, drawerTotalRoundingCode, ref addSeparator);
                    if(addSeparator) {
                        AddSeparator(sb);
                        addSeparator = false;
                    }
                    PrintNumberValue(sb, drawerAmountWithRoundingCode, ref addSeparator);
                    if(addSeparator) {
                        sb.AppendLine();
                        addSeparator = false;
                    }

                    PrintNumberValue(sb, drawerCurrentCashState, ref addSeparator);

                    // The DRFC text is re-split to put the foreign amount and currency on the
                    // left: a value such as 'VALUTA 100 EUR MC: 39 000' gives the number '39 000',
                    // loses 'MC:', then gives currency 'EUR' and amount '100', and prints 'VALUTA
                    // 100 EUR' justified against '39 000'. When any of the three parts is missing,
                    // the stored text is printed as it is.
                    if(printedElements.ContainsKey(drawerForeignCurrencyAmountCode)) {
                        string foreignTender = printedElements[drawerForeignCurrencyAmountCode];
                        string foreignNumber = GetZqqNumber(ref foreignTender);
                        RemoveSuffix(ref foreignTender, "MC:");
                        foreignTender = foreignTender.TrimEnd();
                        string foreignCurrency = GetZqqCurrencyText(ref foreignTender, false);
                        string foreignValue = GetZqqNumber(ref foreignTender);
                        if(string.IsNullOrEmpty(foreignNumber) || string.IsNullOrEmpty(foreignValue) || string.IsNullOrEmpty(foreignCurrency)) {
                            PrintNumberValue(sb, drawerForeignCurrencyAmountCode, ref addSeparator);
                        } else {
                            FormatTextJustify(sb,
                                string.Format("{0} {1} {2}", foreignTender, foreignValue, foreignCurrency),
                                foreignNumber,
                                true);
                        }
                        addSeparator = true;
                    }
                    PrintNumberValue(sb, drawerCurrentCardState, ref addSeparator);
                    // Only CUS-FE3-0 to CUS-FE3-24 are tried, and keys start at 1.
                    for(int index = 0; index < 25; index++) {
                        PrintNumberValue(sb, string.Format("{0}-{1}", drawerCurrentOtherStatePrefix, index), ref addSeparator);
                    }

                    if(addSeparator) {
                        AddSeparator(sb);
                        addSeparator = false;
                    }

                    PrintNumberValue(sb, drawerTotalPaymentAmountCode, ref addSeparator);
                    if(addSeparator) {
                        sb.AppendLine();
                        addSeparator = false;
                    }

                    AppendDateTimePosCashier(sb);
                    if(addSeparator) {
                        sb.AppendLine();
                        addSeparator = false;
                    }

                    AppendNavCode(sb);
                    FormatTextCenter(sb, nonFiscalDocumentLong, true);
                    return sb.ToString();
                } catch(Exception ex) {
                    throw new GetReceiptException(ex, sb);
                }
            }

            /// <summary>
            /// Compares against the end-trimmed text; on a match, text becomes that trimmed text
            /// minus the suffix, which may leave a trailing space.
            /// </summary>
            private bool RemoveSuffix(ref string text, string suffix) {
                if(string.IsNullOrEmpty(text) || string.IsNullOrEmpty(suffix)) {
                    return false;
                }
                string temp = text.TrimEnd();
                if(temp.EndsWith(suffix)) {
                    text = temp.Remove(temp.Length - suffix.Length);
                    return true;
                }
                return false;

            }

            /// <summary>
            /// Long labels are wrapped by FormatTextJustify before the number is placed.
            /// </summary>
            private void PrintNumberValue(StringBuilder sb, string name, ref bool addSeparator) {
                if(!printedElements.ContainsKey(name)) {
                    return;
                }
                string txt = printedElements[name];
                if(string.IsNullOrEmpty(txt)) {
                    return;
                }
                string number = GetZqqNumber(ref txt);
                FormatTextJustify(sb, txt, number, true);
                addSeparator = true;
            }

            #endregion
        }

        #endregion

        #region other document item
        /// <summary>
        /// Generic EDN document: its printable lines are the EVL values marked by an ENM of 'Line',
        /// and GetReceipt lays each one out by pattern.
        /// </summary>
        private sealed class OtherDocument : SimpleJrnItem {

            #region const

            private const string otherDocumentDescriptionElementName = "EIL";
            private const string otherDocumentTypeElementName = "EIT";
            private const string otherDocumentDataElementName = "EDA";
            private const string otherDocumentDataTypeElementName = "ENM";
            private const string otherDocumentDataValueElementName = "EVL";
            private const string otherDocumentDataTypeLine = "Line";

            /// <summary>
            /// Two forms: text, white space and a trailing number (digits with spaces, ':', ',',
            /// '.' and a leading '-') becomes left text and right number; otherwise a leading digit
            /// run, one white space and the rest become left digits and right text. 'ÖSSZESEN 1
            /// 500' gives 'ÖSSZESEN' and '1 500'; '12 DARAB' gives '12' and 'DARAB'.
            /// </summary>
            private static readonly Regex justifyTemplate = new Regex("^(.*?)\\s+(-?[0-9 :,\\.]*[0-9])$|^(\\d+)\\s(.+)$");
            /// <summary>
            /// A line that is only a number in that style is written left-aligned.
            /// </summary>
            private static readonly Regex leftTemplate = new Regex("^([0-9 :,\\.]*[0-9])$");

            #endregion

            #region local variables

            // list from otherDocumentDataElementName node
            List<string> receiptLines;

            /// <summary>
            /// EIT and EIL texts, combined by TypeName.
            /// </summary>
            string documentType;

            string documentDescription;

            #endregion

            #region constructor

            /// <summary>
            /// NavCode is already set by the base constructor, which the NAV line check at the end
            /// of ProcessData relies on.
            /// </summary>
            public OtherDocument(XmlNode dataNode, string fileName, XmlDataGlobalInfo info)
                : base(dataNode, fileName, info) {
                receiptLines = new List<string>(265);

                documentType = string.Empty;
                documentDescription = string.Empty;
                ProcessData(dataNode);
            }

            private void ProcessData(XmlNode dataNode) {
                foreach(XmlNode child in dataNode) {
                    if((child != null) && !string.IsNullOrEmpty(child.Name)) {
                        switch(child.Name) {
                            case(otherDocumentTypeElementName):
                                documentType = child.InnerText;
                                break;
                            case(otherDocumentDescriptionElementName):
                                documentDescription = child.InnerText;
                                break;
                            case(otherDocumentDataElementName):
                                ProcessDocumentData(child);
                                break;
                            case(documentInterruptedElementName):
                                Interrupted = !string.Equals(child.InnerText, boolFalseIntValue);
                                break;
                        }
                    }
                }
                // Runs after all children are read, when receiptLines and Interrupted are final.
                FixIncorrectCashRegisterBehaviour();
            }

            /// <summary>
            /// An ENM of 'Line' arms the next EVL, which is taken and disarms it. Any other element
            /// in between also disarms, and an EVL without a preceding 'Line' is skipped.
            /// </summary>
            private void ProcessDocumentData(XmlNode dataNode) {
                bool addLastDocumentData = false;
                foreach(XmlNode child in dataNode) {
                    if((child != null) && !string.IsNullOrEmpty(child.Name)) {
                        switch(child.Name) {
                            // string with ENM value, if line 
                            case(otherDocumentDataTypeElementName):
                                addLastDocumentData = string.Equals(child.InnerText, otherDocumentDataTypeLine);
                                break;
                            case(otherDocumentDataValueElementName):
                                if(!addLastDocumentData) {
                                    break;
                                }
                                receiptLines.Add(child.InnerText);
                                addLastDocumentData = false;
                                break;
                            default:
                                addLastDocumentData = false;
                                break;
                        }
                    }
                }
            }

            /// <summary>
            /// When the last line is the non-fiscal text and the document is interrupted, that line
            /// is dropped, since GetReceipt ends the interruption block with the same text.
            /// Otherwise the NAV line is inserted before it unless the line above already starts
            /// with the NAV label; with no NAV code the inserted line is empty.
            /// </summary>
            private void FixIncorrectCashRegisterBehaviour() {
                // At the end of none fiscal document the cash register prints bad document data,
                // in the xml file.
                // Added fix when the last string is none fiscal
                if(receiptLines == null || receiptLines.Count < 2) {
                    return;
                }
                string last = receiptLines[receiptLines.Count - 1];
                if(string.Equals(nonFiscalDocumentLong, last)) {
                    if(Interrupted) {
                        // remove last line
                        receiptLines.RemoveAt(receiptLines.Count - 1);
                        return;
                    }
                    last = receiptLines[receiptLines.Count - 2];
                    if(!last.StartsWith(navCodeText)) {
                        StringBuilder sb = new StringBuilder(navCodeText.Length + lineLength + 2);
                        AppendNavCode(sb);
                        receiptLines.Insert(receiptLines.Count - 1, sb.ToString().TrimEnd());
                    }
                }
            }
            #endregion

            #region public override properties

            public override eJrnItemType Type {
                get {
                    return eJrnItemType.Other;
                }
            }

            /// <summary>
            /// Both texts give 'description (type)', one alone is used as is, and neither gives
            /// '???'.
            /// </summary>
            public override string TypeName {
                get {
                    if(string.IsNullOrEmpty(documentDescription)) {
                        if(string.IsNullOrEmpty(documentType)) {
                            return "???";
                        }
                        return documentType;
                    }
                    if(string.IsNullOrEmpty(documentType)) {
                        return documentDescription;
                    }
                    return string.Format("{0} ({1})", documentDescription, documentType);
                }
            }
            #endregion

            #region public override functions

            /// <summary>
            /// Each line goes through the patterns: justified when a pair is found, left-aligned
            /// when a pair match leaves an empty part (a number preceded only by white space, like
            /// ' 500') or when the line is a bare number, centred otherwise; empty lines stay
            /// empty. Lines too long for one row are wrapped by the formatters.
            /// </summary>
            public override string GetReceipt() {
                StringBuilder sb = new StringBuilder(8192);

                foreach(string text in receiptLines) {
                    Match match = OtherDocument.justifyTemplate.Match(text);
                    if(match.Success) {
                        if(!string.IsNullOrEmpty(match.Groups[1].Value) && !string.IsNullOrEmpty(match.Groups[2].Value)) {
                            FormatTextJustify(sb, match.Groups[1].Value, match.Groups[2].Value, true);
                        } else if(!string.IsNullOrEmpty(match.Groups[3].Value) && !string.IsNullOrEmpty(match.Groups[4].Value)) {
                            FormatTextJustify(sb, match.Groups[3].Value, match.Groups[4].Value, true);
                        } else {
                            if(!string.IsNullOrEmpty(text)) {
                                FormatTextToLeft(sb, text, true);
                            } else {
                                sb.AppendLine();
                            }
                        }
                    } else if(OtherDocument.leftTemplate.IsMatch(text)) {
                        FormatTextToLeft(sb, text, true);
                    } else {
                        if(!string.IsNullOrEmpty(text)) {
                            FormatTextCenter(sb, text, true);
                        } else {
                            sb.AppendLine();
                        }
                    }
                }
                if(Interrupted) {
                    GenerateInterrupted(sb, eDocumentType.NonFiscal, false, null, null);
                }

                return sb.ToString();
            }

            #endregion

        }

        #endregion

        #region deposit item

        /// <summary>
        /// Defines BE (CashIn) receipt in XML format.
        /// </summary>
        private sealed class CashIn : SimpleJrnItem {

            #region const 

            /// <summary>
            /// Element holding the cash-in amount, taken as IntAmountVal.
            /// </summary>
            private const string innerNodeName = "PIA";

            #endregion

            #region constructor

            public CashIn(XmlNode dataNode, string fileName, XmlDataGlobalInfo info)
                : base(dataNode, fileName, info) {
                LocalProcessData(dataNode);
            }

            /// <summary>
            /// Reads only CNC, and only when the node is a PBN element.
            /// </summary>
            private void LocalProcessData(XmlNode dataNode) {
                if(dataNode == null || !string.Equals(dataNode.Name, cashInElementName)) {
                    return;
                }

                foreach(XmlNode child in dataNode) {
                    if(child != null) {
                        switch(child.Name) {
                            case (documentInterruptedElementName):
                                Interrupted = !string.Equals(child.InnerText, boolFalseIntValue);
                                break;
                        }
                    }
                }
            }
            
            protected override void ProcessDataNode(XmlNode value) {
                if(string.Equals(value.Name, innerNodeName)) {
                    IntAmountVal = value.InnerText;
                }
            }
            #endregion

            #region public override properties

            [DisplayTranslationName("DataType")]
            public override string TypeName {
                get {
                    return MyLang.CashIn;
                }
            }

            [DisplayTranslationName("DataType")]
            [Browsable(false)]
            public override eJrnItemType Type {
                get {
                    return eJrnItemType.CashIn;
                }
            }

            #endregion

            #region public override functions

            public override string GetReceipt() {
                return null;
            }

            #endregion
        }

        #endregion

        #region withdraw item

        /// <summary>
        /// Defines KI (CashOut) receipt in XML format.
        /// </summary>
        private sealed class CashOut : SimpleJrnItem {

            #region const 

            /// <summary>
            /// Element holding the cash-out amount, taken as IntAmountVal.
            /// </summary>
            private const string innerNodeName = "POA";

            #endregion

            #region constructor

            public CashOut(XmlNode dataNode, string fileName, XmlDataGlobalInfo info)
                : base(dataNode, fileName, info) {
                LocalProcessData(dataNode);
            }

            /// <summary>
            /// Reads only CNC, and only when the node is a PKN element.
            /// </summary>
            private void LocalProcessData(XmlNode dataNode) {
                if(dataNode == null || !string.Equals(dataNode.Name, cashOutElementName)) {
                    return;
                }

                foreach(XmlNode child in dataNode) {
                    if(child != null) {
                        switch(child.Name) {
                            case (documentInterruptedElementName):
                                Interrupted = !string.Equals(child.InnerText, boolFalseIntValue);
                                break;
                        }
                    }
                }
            }

            protected override void ProcessDataNode(XmlNode value) {
                if(string.Equals(value.Name, innerNodeName)) {
                    IntAmountVal = value.InnerText;
                }
            }
            #endregion

            #region public override properties

            [DisplayTranslationName("DataType")]
            public override string TypeName {
                get {
                    return MyLang.CashOut;
                }
            }

            [DisplayTranslationName("DataType")]
            [Browsable(false)]
            public override eJrnItemType Type {
                get {
                    return eJrnItemType.CashOut;
                }
            }

            #endregion

            #region public override functions

            public override string GetReceipt() {
                return null;
            }

            #endregion
        }

        #endregion

        #region cashpoint (DRW) item

        /// <summary>
        /// Defines DR cash register money movement (CashMovement) receipt in XML format.
        /// </summary>
        private sealed class CashMovement : SimpleJrnItem {

            #region private const (elements and constant values)

            /// <summary>
            /// PMS gives the receipt code, RSN the reason code, DRC the drawer amounts.
            /// </summary>
            private const string cashMovementReceiptCodeElementName = "PMS";
            private const string cashMovementReasonCodeElementName = "RSN";
            private const string cashMovementDrawerStateElementName = "DRC";
            private const string cashMovementReturnedValueElementName = "PBA"; // visszajáró
            private const string cashMovementRoundingValueElementName = "PRD"; // kerekítési érték

            /// <summary>
            /// ZQQ tags of the three centred header lines and of the texts printed at the foot (FT
            /// and SCIO); every non-ECHO ZQQ value lands in printedElements by tag name.
            /// </summary>
            private const string cashMovementZqqHeaderInput = "DNDI";
            private const string cashMovementZqqHeaderOutput = "DNDO";
            private const string cashMovementZqqHeaderExchange = "DNDE";
            private const string cashMovementZqqUserName = "FT";
            private const string cashMovementZqqSignature = "SCIO";

            /// <summary>
            /// Reason codes, compared after leading zeros are removed: 1 to 8 make a cash-in, 31 to
            /// 41 a cash-out, 60 an exchange.
            /// </summary>
            private const string reasonCode_SmallChangeInput = "1"; //VÁLTÓPÉNZ BEVITEL
            private const string reasonCode_CashierCashInput = "2"; // PÉNZTÁROS PÉNZFELVÉTEL
            private const string reasonCode_OverheadsInput = "3"; // DÍJBESZEDÉS
            private const string reasonCode_LotterySellingInput = "4"; // SORSJEGY ELADÁS
            private const string reasonCode_FinancialAdvanceInput = "5"; // ELŐLEG
            private const string reasonCode_DrawerCashShortageInput = "6"; // PÉNZTÁRHIÁNY
            private const string reasonCode_PropineInput = "7"; // BORRAVALÓ
            private const string reasonCode_OtherInput = "8"; // EGYÉB BEFIZETÉS

            private const string reasonCode_TurnoverOutput = "31"; // FÖLÖZÉS,
            private const string reasonCode_CashierCashOutput = "32"; // PÉNZTÁROS LEVÉTEL
            private const string reasonCode_ChequeOutput = "33"; // UTALVÁNY KIVÉT
            private const string reasonCode_GiftCardOutput = "34"; // AJÁNDÉKKÁRTYA KIVÉT
            private const string reasonCode_WageOutput = "35"; // BÉRKIFIZETÉS
            private const string reasonCode_AdvanceWageOutput = "36"; // MUNKABÉR ELŐLEG
            private const string reasonCode_PostageOutput = "37"; // POSTAKÖLTSÉG
            private const string reasonCode_OtherOverheadsOutput = "38"; // EGYÉB REZSI
            private const string reasonCode_GoodsPurchaseOutput = "39"; // ÁRUVÁSÁRLÁS
            private const string reasonCode_DayClosingOutput = "40"; // ZÁRÓÖSSZEG LEVÉTEL
            private const string reasonCode_OtherOutput = "41"; // EGYÉB KIFIZETÉS

            private const string reasonCode_Exchange = "60"; // FIZETŐESZKÖZ CSERE

            private const string reasonText_SmallChangeInput = "VÁLTÓPÉNZ BEVITEL";
            private const string reasonText_CashierCashInput = "PÉNZTÁROS PÉNZFELVÉTEL";
            private const string reasonText_OverheadsInput = "DÍJBESZEDÉS";
            private const string reasonText_LotterySellingInput = "SORSJEGY ELADÁS";
            private const string reasonText_FinancialAdvanceInput = "ELŐLEG";
            private const string reasonText_DrawerCashShortageInput = "PÉNZTÁRHIÁNY";
            private const string reasonText_PropineInput = "BORRAVALÓ";
            private const string reasonText_OtherInput = "EGYÉB BEFIZETÉS";

            private const string reasonText_TurnoverOutput = "FÖLÖZÉS";
            private const string reasonText_CashierCashOutput = "PÉNZTÁROS LEVÉTEL";
            private const string reasonText_ChequeOutput = "UTALVÁNY KIVÉT";
            private const string reasonText_GiftCardOutput = "AJÁNDÉKKÁRTYA KIVÉT";
            private const string reasonText_WageOutput = "BÉRKIFIZETÉS";
            private const string reasonText_AdvanceWageOutput = "MUNKABÉR ELŐLEG";
            private const string reasonText_PostageOutput = "POSTAKÖLTSÉG";
            private const string reasonText_OtherOverheadsOutput = "EGYÉB REZSI";
            private const string reasonText_GoodsPurchaseOutput = "ÁRUVÁSÁRLÁS";
            private const string reasonText_DayClosingOutput = "ZÁRÓÖSSZEG LEVÉTEL";
            private const string reasonText_OtherOutput = "EGYÉB KIFIZETÉS";

            private const string reasonText_Exchange = "FIZETŐESZKÖZ CSERE";

            /// <summary>
            /// Labels of the amount lines, BEVÉT for positive and KIVÉT for negative amounts, also
            /// used at the start of the stored reason line.
            /// </summary>
            private const string cashInHeaderText = "BEFIZETÉS";
            private const string cashInText = "BEVÉT";
            private const string cashOutHeaderText = "KIFIZETÉS";
            private const string cashOutText = "KIVÉT";
            private const string reasonWordText = "OKA:";
            private const string mediumExchHeaderText = "FIZETŐESZKÖZ CSERE";
            private const string cashMovementReceiptHeader = "--- PÉNZMOZGÁS BIZONYLAT ---";
            #endregion

            // dictionary of xml elements to be printed
            private readonly Dictionary<string, string> printedElements;

            // list of echo receipt lines
            List<string> receiptLines;

            #region constructor

            /// <summary>
            /// Builds everything in one pass: PMS gives the receipt code, RSN the type and reason
            /// line, DRC the amounts, ZQQ the header, foot and ECHO lines. Add throws on a repeated
            /// key, such as a second RSN or a repeated ZQQ tag. Without an RSN, Type keeps the
            /// enum's default value.
            /// </summary>
            public CashMovement(XmlNode dataNode, string fileName, XmlDataGlobalInfo info)
                : base(dataNode, fileName, info) {
                data = new List<NamedValue>();
                printedElements = new Dictionary<string, string>(31);
                receiptLines = new List<string>(128);
                string reasonDescription;

                foreach(XmlNode child in dataNode) {
                    switch(child.Name) {
                        case (cashMovementReceiptCodeElementName):
                            ReceiptCode = child.InnerText;
                            break;

                        case (cashMovementReasonCodeElementName):
                            Type = ParseReasonCode(child.InnerText, out reasonDescription);
                            // The stored reason line is 'BEVÉT OKA: <text>', 'KIVÉT OKA: <text>'
                            // or, for an exchange, 'OKA: <text>'.
                            if(Type == eJrnItemType.CashIn) {
                                printedElements.Add(cashMovementReasonCodeElementName,
                                    string.Format("{0} {1} {2}", cashInText, reasonWordText, reasonDescription));
                            } else if(Type == eJrnItemType.CashOut) {
                                printedElements.Add(cashMovementReasonCodeElementName,
                                    string.Format("{0} {1} {2}", cashOutText, reasonWordText, reasonDescription));
                            } else {
                                printedElements.Add(cashMovementReasonCodeElementName,
                                    string.Format("{0} {1}", reasonWordText, reasonDescription));
                            }
                            break;

                        case (cashMovementDrawerStateElementName):
                            ProcessDrawerCurrencyStateValues(child);
                            break;

                        case (additionalReceiptInformationsElementName):
                            ProcessAdditionalValue(child.InnerText);
                            break;

                        case (documentInterruptedElementName):
                            Interrupted = !string.Equals(child.InnerText, boolFalseIntValue);
                            break;
                    }
                }
            }

            /// <summary>
            /// Leading zeros are stripped, so '01' matches '1' and '031' matches '31'; '0' or '000'
            /// becomes empty and falls to the default. The default shows the code as given in '???
            /// [code]' and counts as an exchange.
            /// </summary>
            private static eJrnItemType ParseReasonCode(string code, out string description) {
                string compareValue;
                if(string.IsNullOrEmpty(code)) {
                    compareValue = string.Empty;
                } else {
                    compareValue = code.TrimStart('0');
                }
                switch(compareValue) {
                    case (reasonCode_SmallChangeInput):
                        description = reasonText_SmallChangeInput;
                        return eJrnItemType.CashIn;
                    case (reasonCode_CashierCashInput):
                        description = reasonText_CashierCashInput;
                        return eJrnItemType.CashIn;
                    case(reasonCode_OverheadsInput):
                        description = reasonText_OverheadsInput;
                        return eJrnItemType.CashIn;
                    case (reasonCode_LotterySellingInput):
                        description = reasonText_LotterySellingInput;
                        return eJrnItemType.CashIn;
                    case (reasonCode_FinancialAdvanceInput):
                        description = reasonText_FinancialAdvanceInput;
                        return eJrnItemType.CashIn;
                    case (reasonCode_DrawerCashShortageInput):
                        description = reasonText_DrawerCashShortageInput;
                        return eJrnItemType.CashIn;
                    case (reasonCode_PropineInput):
                        description = reasonText_PropineInput;
                        return eJrnItemType.CashIn;
                    case (reasonCode_OtherInput):
                        description = reasonText_OtherInput;
                        return eJrnItemType.CashIn;

                    case (reasonCode_TurnoverOutput):
                        description = reasonText_TurnoverOutput;
                        return eJrnItemType.CashOut;
                    case (reasonCode_CashierCashOutput):
                        description = reasonText_CashierCashOutput;
                        return eJrnItemType.CashOut;
                    case (reasonCode_ChequeOutput):
                        description = reasonText_ChequeOutput;
                        return eJrnItemType.CashOut;
                    case (reasonCode_GiftCardOutput):
                        description = reasonText_GiftCardOutput;
                        return eJrnItemType.CashOut;
                    case (reasonCode_WageOutput):
                        description = reasonText_WageOutput;
                        return eJrnItemType.CashOut;
                    case (reasonCode_AdvanceWageOutput):
                        description = reasonText_AdvanceWageOutput;
                        return eJrnItemType.CashOut;
                    case (reasonCode_PostageOutput):
                        description = reasonText_PostageOutput;
                        return eJrnItemType.CashOut;
                    case (reasonCode_OtherOverheadsOutput):
                        description = reasonText_OtherOverheadsOutput;
                        return eJrnItemType.CashOut;
                    case (reasonCode_GoodsPurchaseOutput):
                        description = reasonText_GoodsPurchaseOutput;
                        return eJrnItemType.CashOut;
                    case (reasonCode_DayClosingOutput):
                        description = reasonText_DayClosingOutput;
                        return eJrnItemType.CashOut;
                    case (reasonCode_OtherOutput):
                        description = reasonText_OtherOutput;
                        return eJrnItemType.CashOut;

                    case (reasonCode_Exchange):
                        description = reasonText_Exchange;
                        return eJrnItemType.CashExchange;
                    default:
                        description = string.Format("??? [{0}]", code);
                        return eJrnItemType.CashExchange;
                }
            }

            /// <summary>
            /// ECHO values become print lines; all other tags are stored with Add and so must not
            /// repeat.
            /// </summary>
            private void ProcessAdditionalValue(string addionalInfoText) {
                string tagName;
                string tagValue;

                if(SplitZQQinnerTextValue(addionalInfoText, out tagName, out tagValue)) {
                    if(string.Equals(tagName, receiptLineAdvancedElementCode)) {
                        receiptLines.Add(tagValue);
                    } else {
                        printedElements.Add(tagName, tagValue);
                    }
                }
            }

            /// <summary>
            /// FE1 stores 'KÉSZPÉNZ &lt;amount&gt;' and FE2 the bare amount, each also as a data
            /// row.
            /// </summary>
            private void ProcessDrawerCurrencyStateValues(XmlNode drawerStateNode) {
                foreach(XmlNode child in drawerStateNode) {
                    switch(child.Name) {
                        case (drawerMainCurrencyState):
                            string value = FormatNumber(child.InnerText);
                            printedElements.Add(drawerMainCurrencyState,
                                string.Format("{0} {1}",
                                drawerCashText,
                                value));
                            data.Add( new NamedValue(MyLang.DrawerMainCashAmount, value));
                            break;
                        case (drawerSecondCurrencyState):
                            ProcessDrawerSecondCurrencyState(child);
                            break;
                        case (drawerBankCardState):
                            value = FormatNumber(child.InnerText);
                            printedElements.Add(drawerBankCardState, value);
                            data.Add( new NamedValue(MyLang.DrawerBankCardAmount, value));
                            break;
                        case (drawerPaymenTypeListState):
                            ProcessDrawerPaymentTypeListState(child);
                            break;
                    }
                }
            }

            /// <summary>
            /// CAM is expected before its CTY. The first pair stores 'VALUTA &lt;amount&gt;
            /// &lt;code&gt;' for printing, e.g. 'VALUTA -1 000 EUR' from CAM '-1000' and CTY 'EUR';
            /// unpaired amounts give rows with code '????'. Unlike OpenDay_v5, CFT does not change
            /// the printed line.
            /// </summary>
            private void ProcessDrawerSecondCurrencyState(XmlNode drawerSecondaryCurrencyValues) {
                string currencyCode = null;
                foreach(XmlNode child in drawerSecondaryCurrencyValues) {
                    switch(child.Name) {
                        case (drawerSecCurValueElementName):
                            if(!string.IsNullOrEmpty(currencyCode)) {
                                data.Add( new NamedValue(MyLang.DrawerForeignCurrency, FormatCurrency(null, currencyCode)));
                            }
                            currencyCode = child.InnerText;
                            break;
                        case (drawerSecCurCodeElementName):
                            data.Add( new NamedValue(MyLang.DrawerForeignCurrency, FormatCurrency(child.InnerText, currencyCode)));
                            if(!printedElements.ContainsKey(drawerSecCurValueElementName)) {
                                printedElements.Add(drawerSecCurValueElementName, string.Format("{0} {1} {2}",
                                    drawerForeignCashText,
                                    FormatNumber(currencyCode),
                                    child.InnerText));
                            }
                            currencyCode = null;
                            break;
                        case (drawerSecCurRateElementName):
                            data.Add( new NamedValue(MyLang.DrawerForeignCurrencyRate, FormatNumber(child.InnerText)));
                            printedElements.Add(drawerSecCurRateElementName,
                                string.Format("{0} {1}", openDayExchangeRate, FormatNumber(child.InnerText)));
                            currencyCode = null;
                            break;
                        case (drawerSecCurRecalculatedElementName):
                            data.Add( new NamedValue(MyLang.DrawerRecalculatedForeignCurrency, FormatNumber(child.InnerText)));
                            currencyCode = null;
                            break;
                        default:
                            break;
                    }
                }
                if(!string.IsNullOrEmpty(currencyCode)) {
                    data.Add( new NamedValue(MyLang.DrawerForeignCurrency, FormatCurrency(null, currencyCode)));
                }
            }

            /// <summary>
            /// Same FEN/FES pairing as the drawer report classes, with keys FE3-1 upwards.
            /// </summary>
            private void ProcessDrawerPaymentTypeListState(XmlNode drawerPaymentList) {
                string tenderName = null;
                int index = 0;

                foreach(XmlNode child in drawerPaymentList) {
                    switch(child.Name) {
                        case (drawerPaymentTypeValueElementName):
                            index++;
                            if(string.IsNullOrEmpty(tenderName)) {
                                data.Add( new NamedValue("???", FormatNumber(child.InnerText)));
                            } else {
                                string tenderValue = FormatNumber(child.InnerText);
                                data.Add( new NamedValue(tenderName, tenderValue));
                                printedElements.Add(string.Format("{0}-{1}", drawerPaymenTypeListState, index),
                                    string.Format("{0} {1}", tenderName, tenderValue));
                            }
                            tenderName = null;
                            break;
                        case (drawerPaymentTypeNameElementName):
                            if(!string.IsNullOrEmpty(tenderName)) {
                                data.Add( new NamedValue(tenderName, "???"));
                            }
                            tenderName = ExpandPaymentType(child.InnerText);
                            break;
                        default:
                            break;
                    }
                }
                if(!string.IsNullOrEmpty(tenderName)) {
                    data.Add( new NamedValue(tenderName, "???"));
                }
            }

            private static string FormatCurrency(string currencyCode, string value) {
                if(string.IsNullOrEmpty(currencyCode)) {
                    currencyCode = "????";
                }
                if(string.IsNullOrEmpty(value)) {
                    value = "????";
                } else {
                    value = FormatNumber(value);
                }
                return string.Format(MyLang.CurrencyFormat, currencyCode, value);
            }

            #endregion

            #region public override properties

            [DisplayTranslationName("DataType")]
            public override eJrnItemType Type {
                get;
            }

            [DisplayTranslationName("DataType")]
            [Browsable(false)]
            public override string TypeName {
                get {
                    switch(Type) {
                        case eJrnItemType.CashIn:
                            return MyLang.CashIn;
                        case eJrnItemType.CashOut:
                            return MyLang.CashOut;
                        case eJrnItemType.CashExchange:
                            return MyLang.CashExhange;
                    }
                    return MyLang.CashExhange;
                }
            }

            /// <summary>
            /// PMS text; printed as the document number and parsed by SpecialReceiptDetails.
            /// </summary>
            public string ReceiptCode {
                get;
            }

            #endregion

            #region public override functions

            /// <summary>
            /// Without ECHO lines: header, the input, output and exchange ZQQ headers, the amount
            /// lines, for a cash-in or cash-out a foot with blank lines around the FT, reason and
            /// SCIO texts, then the document number, date, NAV and AP. For a cash-in the label text
            /// of each stored amount is left out; for an exchange the minus sign is dropped.
            /// </summary>
            public override string GetReceipt() {
                StringBuilder sb = new StringBuilder(2048);
                try {
                    if(receiptLines.Count > 0) {
                        return GenerateEchoReceipt(sb, receiptLines, eDocumentType.Certificate, true, ReceiptCode, null).ToString();
                    }
                    sb.AppendLine(cashMovementReceiptHeader);
                    sb.AppendLine();
                    PrintHeader(sb, cashMovementZqqHeaderInput);
                    PrintHeader(sb, cashMovementZqqHeaderOutput);
                    PrintHeader(sb, cashMovementZqqHeaderExchange);
                    // Trace with FE1 stored as 'KÉSZPÉNZ -1 500': a cash-out prints 'KÉSZPÉNZ' and
                    // then 'KIVÉT' justified against '-1 500'; an exchange prints 'KÉSZPÉNZ' and
                    // 'KIVÉT' against '1 500'; a cash-in prints only the 'KIVÉT' line.
                    bool ignoreTextValue = Type == eJrnItemType.CashIn;
                    bool removeSign = Type == eJrnItemType.CashExchange;
                    PrintNumberValue(sb, drawerMainCurrencyState, ignoreTextValue, removeSign, false);
                    PrintNumberValue(sb, drawerSecCurValueElementName, ignoreTextValue, removeSign, true);
                    // Keys start at FE3-1, so index 0 never matches.
                    for(int index = 0; index < 25; index++) {
                        PrintNumberValue(sb, string.Format("{0}-{1}", drawerPaymenTypeListState, index), ignoreTextValue, removeSign, false);
                    }
                    // The exchange form has no foot with the user, reason and signature texts.
                    if(Type != eJrnItemType.CashExchange) {
                        sb.AppendLine();
                        sb.AppendLine();
                        sb.AppendLine();
                        PrintTextValue(sb, cashMovementZqqUserName);
                        sb.AppendLine();
                        PrintTextValue(sb, cashMovementReasonCodeElementName);
                        sb.AppendLine();
                        PrintTextValue(sb, cashMovementZqqSignature);
                        sb.AppendLine();
                        sb.AppendLine();
                        sb.AppendLine();
                        sb.AppendLine();
                    }
                    sb.AppendLine();
                    GetReceiptNumber(sb);
                    AppendDateTimePosCashier(sb);
                    AppendNavCode(sb);
                    AppendAPnumber(sb);
                    return sb.ToString();
                } catch(Exception ex) {
                    throw new GetReceiptException(ex, sb);
                }
            }

            private void PrintHeader(StringBuilder sb, string name) {
                if(!printedElements.ContainsKey(name)) {
                    return;
                }
                string txt = printedElements[name];
                if(!string.IsNullOrEmpty(txt)) {
                    FormatTextCenter(sb, txt, true);
                }
            }

            /// <summary>
            /// Splits the stored text into label and trailing number or, with containsCurrencyCode,
            /// first the trailing currency: 'VALUTA -1 000 EUR' gives currency 'EUR', number '-1
            /// 000 EUR' and label 'VALUTA'. The sign of the number picks the KIVÉT or BEVÉT label
            /// of the amount line.
            /// </summary>
            private void PrintNumberValue(StringBuilder sb, string name, bool ignoreTextValue, bool removeValueSign, bool containsCurrencyCode) {
                if(!printedElements.ContainsKey(name)) {
                    return;
                }
                string txt = printedElements[name];
                if(string.IsNullOrEmpty(txt)) {
                    return;
                }
                string number;
                if(containsCurrencyCode) {
                    string currency = GetZqqCurrencyText(ref txt, false);
                    number = GetZqqNumber(ref txt);
                    number = string.Format("{0} {1}", number, currency);
                } else {
                    number = GetZqqNumber(ref txt);
                }
                if(!ignoreTextValue) {
                    FormatTextToLeft(sb, txt, true);
                }
                if(!string.IsNullOrEmpty(number)) {
                    if(number.StartsWith("-")) {
                        if(removeValueSign) {
                            number = number.Remove(0, 1);
                        }
                        FormatTextJustify(sb, cashOutText, number, true);
                    } else {
                        FormatTextJustify(sb, cashInText, number, true);
                    }
                }
            }

            /// <summary>
            /// Splits at the first ':' into two left-aligned lines, dropping the colon: 'BEVÉT OKA:
            /// VÁLTÓPÉNZ BEVITEL' prints 'BEVÉT OKA' and then 'VÁLTÓPÉNZ BEVITEL'.
            /// </summary>
            private void PrintTextValue(StringBuilder sb, string name) {
                if(!printedElements.ContainsKey(name)) {
                    return;
                }
                string txt = printedElements[name];
                if(string.IsNullOrEmpty(txt)) {
                    return;
                }
                string label;
                string value;
                if(SplitAfterCharacter(txt, ':', out label, out value)) {
                    FormatTextToLeft(sb, label, true);
                    FormatTextToLeft(sb, value?.Trim(), true);
                } else {
                    FormatTextToLeft(sb, txt, true);
                }
            }

            /// <summary>
            /// '??????' is printed when PMS was missing.
            /// </summary>
            private void GetReceiptNumber(StringBuilder sb) {
                if(string.IsNullOrEmpty(ReceiptCode)) {
                    FormatTextJustify(sb, receiptDocumentNumberText, "??????", true);
                } else {
                    FormatTextJustify(sb, receiptDocumentNumberText, ReceiptCode, true);
                }
            }

            /// <summary>
            /// Created anew on each call; its ReportId is the part of the receipt code before the
            /// last '/'.
            /// </summary>
            public override object GetDetails() {
                return new SpecialReceiptDetails(BaseDetails, ReceiptCode);
            }

            #endregion
        }

        #endregion

        #region receipt

        /// <summary>
        /// Sale receipt and the base of VoidReceipt and RefundReceipt, which change it through
        /// CreateReceiptItem and the virtual steps of GetReceipt. Item lines come from ITL (sold)
        /// and DTL (voided) lists, payments from PMD or DRC, and most printed extras from ZQQ tags.
        /// </summary>
        private class Receipt : JrnItem , IMainCurrency {

            #region const 

            // <NA>...</NA> - Sales commodity (+), Commodity (+-)
            private const string itemNameElementName = "NA";
            // <UN>...</UN> - Unit price
            private const string unitPriceElementName = "UN";
            // <QY>...</QY> - Amount
            private const string quiantityElementName = "QY";
            // <SU>...</SU> - Total
            private const string totalValueElementName = "SU";
            // <VC>...</VC> - Tax
            private const string turnoverGroupElementName = "VC";
            // <IU>...</IU> - Unit
            private const string unitNameElementName = "IU";
            // <TY>...</TY> - (s)sztornó/ ksztornó jelölés
            private const string typeAndOperationElementName = "TY";

            // Flag value from TY
            private const string voidFlagCode = "s"; // sztornó jelzés
            /// <summary>
            /// TY flags are found with Contains, so one TY text can combine several, such as 'se'.
            /// </summary>
            private const string surchargeFlagCode = "f"; // felár
            private const string policyDiscountFlagCode = "e"; // engedmény, akció 
            private const string nonpolicyDiscountFlagCode = "k"; // engedmény, nem akció 
            private const string repurchaseFlagCode = "g"; // gyújtópont

            // NYUGTA
            private const string receiptHeaderText = "   NYUGTA   ";
            /// <summary>
            /// Payment labels used when no ZQQ payment lines exist; cash is printed without a
            /// colon, cheque and card with one.
            /// </summary>
            private const string receiptCashText = "KÉSZPÉNZ";
            private const string receiptChegueText = "UTALVÁNY";
            private const string receiptCardText = "BANKKÁRTYA";
            // ÁRFOLYAM
            private const string receiptOtherCurRate = "ÁRFOLYAM";
            private const string receiptRoundingText = "KEREKÍTÉS";
            private const string receipt_VoidItemText = "SZTORNÓ";
            private const string receipt_RepurchaseText = "GÖNGYÖLEG VISSZAVÉTEL";
            private const string receipt_VoidRepurchaseText = "GÖNGYÖLEG VISSZAVÉT. SZTORNÓ";

            /// <summary>
            /// Header lines printed above the customer number by GetCustomerInformation.
            /// </summary>
            private const string customerNumberInformationHeader = "INFORMÁCIÓK";
            private const string customerNumberText = "Customer No.";

            /// <summary>
            /// First line of the customer block built from VED; RefundReceipt prints it alone when
            /// there is no VED.
            /// </summary>
            protected const string customerInfoHeaderText = "VEVŐ:";

            // eset a FM1, FM2, FM3
            // köznapi forinttal való fizetés 
            private const string receipDrawerState = "DRC";

            // customer number nodename
            private const string customerNumberElementName = "NYL";
            /// <summary>
            /// VED holds customer identification lines; each non-empty child text is printed as one
            /// line.
            /// </summary>
            private const string customersIdentifiersNodeName = "VED";

            /// <summary>
            /// ITL lists sold items and DTL voided ones; both are flat sequences of item fields
            /// read by ProcessItems.
            /// </summary>
            protected const string itemListElementName = "ITL";
            protected const string voidedItemListElementName = "DTL";

            // Customer number zqq identifier (omni)
            private const string customerNumberZqqIdentifier = "RN"; // Receipt number - customer number

            // CT
            private const string specialEndReceiptTextsZqqIdentifier = "CT";

            // some subtotal
            private const string totalSubtotalZqqIdentifier = "SBTL";
            /// <summary>
            /// SBTL and RDST must carry an index giving the item count after which the subtotal is
            /// printed, as in 'SBTL3=...'.
            /// </summary>
            private const string applicableSubtotalZqqIdentifier = "RDST";

            // TRV extra value if party currency =! bank currency
            private const string totalCurrencyZqqIdentifier = "TRV";

            // TRERD
            private const string totalExchangeRateZqqIdentifier = "TRERD";

            // CCN
            private const string creditCardNumberZqqIdentifier = "CCN";

            //PTCFC
            private const string foreignCurrencyPaymentZqqIdentifier = "PTCFC";
            // PTCMC
            private const string cashPaymentZqqIdentifier = "PTCMC";
            // PTCR
            private const string creditPaymentZqqIdentifier = "PTCR";
            // PTOT
            private const string otherPaymentZqqIdentifier = "PTOT";
            // PTCFER
            private const string exchangeForeignRateZqqIdentifier = "PTCFER";
            // CHNG
            private const string exchangeZqqIdentifier = "CHNG";

            #endregion

            #region protected local variables

            /// <summary>List of <see cref="JournalData.Receipt.ReceiptItem"/> objects</summary>
            protected readonly List<ReceiptItem> items;
            /// <summary>
            /// Rows for the data view that follow the items: tax groups, payment values, paid and
            /// returned sums.
            /// </summary>
            protected readonly List<INamedValue> data;
            /// <summary>
            /// Filled from NSZ, RSR and BSR; gives the report/receipt number.
            /// </summary>
            private readonly ReceiptDetails details;

            /// <summary>
            /// Struct field, replaced by each PMD or DRC block and changed in place by its helpers;
            /// its default state counts as inactive.
            /// </summary>
            protected Payment payment;

            /// <summary>
            /// TRV, TRERD and customer number values.
            /// </summary>
            protected ReceiptInfo receiptInfo;

            /// <summary>
            /// Payment lines from ZQQ tags; null when none, which GetReceiptPayments takes as the
            /// signal to print the structured payment instead.
            /// </summary>
            protected List<PaymentValue> paymentList;
            /// <summary>
            /// Subtotal texts keyed by the item count after which they are printed; two at the same
            /// key are joined with a newline.
            /// </summary>
            protected Dictionary<int, string> subtotalList;
            /// <summary>
            /// TLT texts printed as tax lines; null when none.
            /// </summary>
            protected List<string> taxLevelTurnoverList;
            /// <summary>
            /// CT texts printed centred near the end; null when none.
            /// </summary>
            protected List<string> endReceiptTexts;
            /// <summary>
            /// Read from the receipt node's own namespace URI, not passed in as for Report.
            /// </summary>
            protected readonly eXmlVersion xmlVersion;
            /// <summary>
            /// VED lines, header first; null when the receipt has no VED.
            /// </summary>
            protected readonly List<string> customerInfo;

            /// <summary>
            /// Cache of MainCurrency; null means not yet decided.
            /// </summary>
            private string mainCurrencyName;
            /// <summary>
            /// ECHO lines; when present, the bottom of the printout is their replay.
            /// </summary>
            private List<string> receiptLines;

            #endregion

            #region constructor

            public Receipt(XmlNode dataNode, string fileName, XmlDataGlobalInfo info)
                : base(dataNode, info) {

                xmlVersion = GetHuXsdVersionFromUri(dataNode.NamespaceURI);
                taxLevelTurnoverList = null;
                endReceiptTexts = null;
                receiptLines = new List<string>(128);
                subtotalList = new Dictionary<int, string>();
                customerInfo = null;
                paymentList = null;

                details = new ReceiptDetails();
                items = new List<ReceiptItem>( 25);
                data = new List<INamedValue>(25);
                receiptInfo = new ReceiptInfo();
                
                details.FileName = fileName;
                mainCurrencyName = null;
                foreach(XmlNode child in dataNode) {
                    if((child != null) && !string.IsNullOrEmpty(child.Name)) {
                        switch(child.Name) {
                            case itemListElementName:
                                // Item lists and ZQQ values are read only by the constructor of
                                // the actual class: VoidReceipt and RefundReceipt read them in
                                // their own constructors, so CreateReceiptItem overrides work with
                                // those classes' fields and nothing is read twice.
                                if(GetType() != typeof(Receipt)) {
                                    continue;
                                }
                                ProcessItems(false, child);
                                break;
                            case voidedItemListElementName:
                                if(GetType() != typeof(Receipt)) {
                                    continue;
                                }
                                ProcessItems(true, child);
                                break;
                            case (documentInterruptedElementName):
                                Interrupted = !string.Equals(child.InnerText, boolFalseIntValue);
                                break;
                            // SUM and RND fill the amount and rounding shown in the Amount column
                            // and on the printout.
                            case ("SUM"):
                                IntAmountVal = child.InnerText;
                                break;
                            case ("RND"):
                                IntAmountRnd = child.InnerText;
                                break;
                            case ("TAX"):
                                ProcessTaxValues(child);
                                break;
                            case ("PMD"):
                            // PMD and DRC share one parser; the block read last replaces the
                            // earlier payment values, while the data rows of both remain.
                            case (receipDrawerState):
                                ProcessPaymentValues(child);
                                break;
                            case("INP"):
                                data.Add(new NamedValue( MyLang.PaymentSum, child.InnerText));
                                break;
                            case("BCK"):
                                data.Add(new NamedValue( MyLang.ReturnedSum, child.InnerText));
                                break;
                            case("NSZ"):
                                // NSZ is 'report/receipt'; ReceiptDetails.SetId splits it.
                                details.SetId(child.InnerText);
                                break;
                            case(serialNumberOfRecordElementName):
                                details.FilePosition = child.InnerText;
                                break;
                            // RSR
                            case(documentCounterElementName):
                                details.JournalPosition = child.InnerText;
                                break;
                            case (additionalReceiptInformationsElementName):
                                if(GetType() != typeof(Receipt)) {
                                    continue;
                                }
                                ProcessAdditionalValue(child.InnerText);
                                break;
                            // NYL sets the customer number; a later RN tag does not override it.
                            case(customerNumberElementName):
                                receiptInfo.CustomerNumber = child.InnerText;
                                break;
                            case (customersIdentifiersNodeName):
                                // A new list per VED, so only the last VED block is kept.
                                customerInfo = new List<string>(16);
                                ProcessCustomerIdentification(child);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            /// <summary>
            /// Builds items from a flat child sequence: fields go into the current item until a
            /// child names a field that item already has, which closes it and starts a new one. The
            /// last item is always added, so an empty list still yields one empty item.
            /// </summary>
            protected void ProcessItems(bool voided, XmlNode listOfItems) {
                if(listOfItems == null) {
                    return;
                }

                ReceiptItem item = CreateReceiptItem(voided);

                foreach(XmlNode child in listOfItems) {
                    if(child == null) {
                        continue;
                    }
                    if(item.IsSet(child.Name)) {
                        items.Add(item);
                        item = CreateReceiptItem(voided);
                    }
                    item.Set(child.Name, child.InnerText);
                }
                items.Add(item);
            }

            private void ProcessCustomerIdentification(XmlNode customerInfoNode) {
                customerInfo.Add(customerInfoHeaderText);
                foreach(XmlNode child in customerInfoNode) {
                    if(!string.IsNullOrEmpty(child.InnerText)) {
                        customerInfo.Add(child.InnerText);
                    }
                }
            }

            /// <summary>
            /// Virtual so that void and refund receipts can create items with their own display
            /// rules.
            /// </summary>
            protected virtual ReceiptItem CreateReceiptItem(bool voided) {
                return new ReceiptItem(voided, GetMainCurrency(), xmlVersion);
            }

            /// <summary>
            /// Items keep this receipt as their IMainCurrency and read its Name only when printing,
            /// after all payment data is parsed.
            /// </summary>
            protected IMainCurrency GetMainCurrency() {
                return this;
            }

            protected eXmlVersion GetXmlVersion() {
                return xmlVersion;
            }

            /// <summary>
            /// GYA or GYF names a tax group and the next GYE gives its value; a GYE without a
            /// preceding name is skipped.
            /// </summary>
            private void ProcessTaxValues(XmlNode listOfItems) {
                NamedValue namedValue = null;
                foreach(XmlNode child in listOfItems) {
                    if(child == null) {
                        continue;
                    }
                    switch(child.Name) {
                        case ("GYA"):
                        case ("GYF"):
                            namedValue = new NamedValue();
                            namedValue.Name = child.InnerText;
                            break;
                        case ("GYE"):
                            if(namedValue != null) {
                                namedValue.Value = child.InnerText;
                                data.Add(namedValue);
                            }
                            break;
                    }
                }
            }

            /// <summary>
            /// Amounts are stored through FormatNumber with zero removal, so zero payments become
            /// empty and count neither for IsActive nor for printing; the data rows keep the raw
            /// text. Children with empty text are skipped.
            /// </summary>
            private void ProcessPaymentValues(XmlNode listOfItems) {
                if(listOfItems == null) {
                    return;
                }
                payment = new Payment();
                foreach(XmlNode child in listOfItems) {
                    if(child == null || string.IsNullOrEmpty(child.InnerText)) {
                        continue;
                    }
                    switch(child.Name) {
                        case("FM1"):
                        case (drawerMainCurrencyState):
                            payment.cash = FormatNumber(child.InnerText, true);
                            data.Add(new NamedValue( MyLang.MainCurrencyCash, child.InnerText));
                            break;
                        case("FM2"):
                        case (drawerBankCardState):
                            payment.card = FormatNumber(child.InnerText, true);
                            data.Add(new NamedValue( MyLang.MainCurrencyCard, child.InnerText));
                            break;
                        case("FM3"):
                            payment.chegue = FormatNumber(child.InnerText, true);
                            data.Add(new NamedValue( MyLang.MainCurrencyOther, child.InnerText));
                            break;
                        case("FMV"):
                        case(drawerSecondCurrencyState):
                            // A header row for the foreign block is added only when its MyLang
                            // text is not blank.
                            if(!string.IsNullOrEmpty(MyLang.OtherCurrency.Trim())) {
                                data.Add(new NamedValue( MyLang.OtherCurrency, null));
                            }
                            ProcessForeignCurrencyPaymentValues(child);
                            break;
                        case (drawerPaymenTypeListState):
                            ProcessDrawerPaymentTypeListState(child);
                            break;
                    }
                }
            }

            /// <summary>
            /// Keeps the foreign amount, code, rate and recalculated main-currency amount in
            /// payment.foreign; the recalculated one also makes the payment active.
            /// </summary>
            private void ProcessForeignCurrencyPaymentValues(XmlNode listOfItems) {
                if(listOfItems == null) {
                    return;
                }
                payment.foreign = new ForeignPay();
                foreach(XmlNode child in listOfItems) {
                    if(child == null || string.IsNullOrEmpty(child.InnerText)) {
                        continue;
                    }
                    switch(child.Name) {
                        case (drawerSecCurValueElementName):
                            payment.foreign.value = FormatNumber(child.InnerText, true);
                            data.Add(new NamedValue( MyLang.OtherCurrencyAmount, child.InnerText));
                            break;
                        case (drawerSecCurCodeElementName):
                            payment.foreign.name = child.InnerText;
                            data.Add( new NamedValue(MyLang.OtherCurrencyName, child.InnerText));
                            break;
                        case (drawerSecCurRateElementName):
                            payment.foreign.rate = FormatNumber(child.InnerText, true);
                            data.Add( new NamedValue(MyLang.OtherCurrencyRate, child.InnerText));
                            break;
                        case (drawerSecCurRecalculatedElementName):
                            payment.foreign.main = FormatNumber(child.InnerText, true);
                            data.Add( new NamedValue(MyLang.OtherCurrencyLocalAmount, child.InnerText));
                            break;
                    }
                }
            }

            /// <summary>
            /// Same FEN/FES pairing as the drawer classes, also kept as OtherPayment entries with
            /// the raw value so that IsActive sees them.
            /// </summary>
            private void ProcessDrawerPaymentTypeListState(XmlNode drawerPaymentList) {
                string tenderName = null;
                int index = 0;
                if(payment.other == null) {
                    payment.other = new List<OtherPayment>(10);
                }
                foreach(XmlNode child in drawerPaymentList) {
                    switch(child.Name) {
                        case (drawerPaymentTypeValueElementName):
                            index++;
                            if(string.IsNullOrEmpty(tenderName)) {
                                data.Add( new NamedValue("???", FormatNumber(child.InnerText)));
                                payment.other.Add(new OtherPayment("???", child.InnerText));
                            } else {
                                string tenderValue = FormatNumber(child.InnerText);
                                data.Add( new NamedValue(tenderName, tenderValue));
                                payment.other.Add(new OtherPayment(tenderName, child.InnerText));
                            }
                            tenderName = null;
                            break;
                        case (drawerPaymentTypeNameElementName):
                            if(!string.IsNullOrEmpty(tenderName)) {
                                data.Add( new NamedValue(tenderName, "???"));
                                payment.other.Add(new OtherPayment(tenderName, "???"));
                            }
                            tenderName = ExpandPaymentType(child.InnerText);
                            break;
                        default:
                            break;
                    }
                }
                if(!string.IsNullOrEmpty(tenderName)) {
                    data.Add( new NamedValue(tenderName, "???"));
                }
            }

            /// <summary>
            /// Handles receipt ZQQ tags; the name may carry a numeric index, which SBTL and RDST
            /// use. Tags not listed are ignored.
            /// </summary>
            protected void ProcessAdditionalValue(string addionalInfoText) {
                string tagName;
                string tagValue;
                int? index;
                if(SplitZQQinnerTextValue(addionalInfoText, out tagName, out index, out tagValue)) {
                    switch(tagName) {
                        case(specialEndReceiptTextsZqqIdentifier):
                            if(endReceiptTexts == null) {
                                endReceiptTexts = new List<string>();
                            }
                            endReceiptTexts.Add(tagValue.Trim());
                            break;
                        case(totalSubtotalZqqIdentifier):
                        case(applicableSubtotalZqqIdentifier):
                            // The subtotal's trailing amount is split off and the text rebuilt as
                            // one justified line: 'SUBTOTAL 1 500' gives 'SUBTOTAL' padded out to
                            // '1 500'. index.Value throws when the tag has no number.
                            string subtotalAmount = GetZqqNumber(ref tagValue).Trim();
                            tagValue = FormatTextJustify(tagValue.Trim(), subtotalAmount).TrimEnd();
                            if(subtotalList.ContainsKey(index.Value)) {
                                subtotalList[index.Value] = string.Format("{0}\n{1}", subtotalList[index.Value], tagValue);
                            } else {
                                subtotalList.Add(index.Value, tagValue);
                            }
                            // Groups the price adjustments right after the subtotal, from
                            // items[index] on; this works only when the item list was read before
                            // this ZQQ. The first is marked first, later ones second, and the scan
                            // stops at a non-adjustment, an operation different from the previous
                            // one, or a repeated turnover group. With discounts of -100 in group A
                            // and -50 in group B, the first gets the total -150 on its name line
                            // and each prints its own group line.
                            if(index.Value < items.Count) {
                                // find all adjustments following the subtotal
                                ReceiptItem.eItemOperationFlags? operation = null;
                                List<string> vatList = new List<string>(6);
                                StringNumber adjustmentTotal = StringNumber.Zero;

                                bool found = false;
                                int i;
                                for(i = index.Value; i < items.Count; i++) {
                                    if(!items[i].IsPriceAdjust()) {
                                        break;
                                    }
                                    if(operation.HasValue) {
                                        found = true;
                                        if(items[i].GetItemOperation() != operation.Value ||
                                                vatList.Contains(items[i].TurnoverGroup)) {
                                            break;
                                        }
                                    }

                                    bool firstPriceAdjust = i == index.Value;
                                    items[i].SetSubtotalPriceAdjust(firstPriceAdjust);
                                    operation = items[i].GetItemOperation();
                                    vatList.Add(items[i].TurnoverGroup);
                                    adjustmentTotal += StringNumber.SafeParse(items[i].TotalValue, " ", ",");
                                }
                                // Set only when the scan reached a second adjustment; a lone
                                // adjustment prints its own total.
                                if(found) {
                                    items[index.Value].SetTotalSubtotalAdjustPrice(adjustmentTotal.ToString());
                                }
                            }
                            break;
                        case(totalCurrencyZqqIdentifier):
                            receiptInfo.SetTotalPrintedValue(tagValue);
                            break;
                        case(totalExchangeRateZqqIdentifier):
                            receiptInfo.SetTotalExchangeRateValue(tagValue);
                            break;
                        case(cashPaymentZqqIdentifier):
                        case(creditPaymentZqqIdentifier):
                        case(otherPaymentZqqIdentifier):
                        case(exchangeForeignRateZqqIdentifier):
                        case(exchangeZqqIdentifier):
                            // PTCMC, PTCR, PTOT, PTCFER and CHNG give one payment line each:
                            // trailing currency, then amount, the rest as label. PTCFER is parsed
                            // as a rate, so a currency like 'Ft/EUR' stays whole.
                            if(paymentList == null) {
                                paymentList = new List<PaymentValue>();
                            }
                            string second = tagValue;
                            string currency = GetZqqCurrencyText(ref second, string.Equals(tagName, exchangeForeignRateZqqIdentifier));
                            string val = GetZqqNumber(ref second);
                            paymentList.Add(new PaymentValue(second, val, currency));

                            break;
                        // print like: 'name' 'number'
                        case(foreignCurrencyPaymentZqqIdentifier):
                            // PTCFC holds two amounts: 'KÉSZPÉNZ 100 EUR 39 000 Ft' gives currency
                            // 'Ft' and amount '39 000' for the right side, then 'EUR' and '100',
                            // rejoined into the label 'KÉSZPÉNZ 100 EUR'.
                            if(paymentList == null) {
                                paymentList = new List<PaymentValue>();
                            }
                            second = tagValue;
                            currency = GetZqqCurrencyText( ref second, false);
                            val = GetZqqNumber(ref second);

                            string labelCurrency = GetZqqCurrencyText(ref second, false);
                            string labelValue = GetZqqNumber(ref second);
                            paymentList.Add(new PaymentValue(string.Format("{0} {1} {2}", second, labelValue, labelCurrency), val, currency));
                            break;
                        // print one line
                        case(creditCardNumberZqqIdentifier):
                            // CCN prints one line: the text after the first ':', trimmed, or the
                            // whole value; having no amount, it is left-aligned.
                            if(paymentList == null) {
                                paymentList = new List<PaymentValue>();
                            }
                            string label;
                            string number;
                            if(JournalData.SplitAfterCharacter(tagValue, ':', out label, out number)) {
                                paymentList.Add(new PaymentValue(number.Trim(), string.Empty, string.Empty));
                            } else {
                                paymentList.Add(new PaymentValue(tagValue, string.Empty, string.Empty));
                            }
                            break;
                        case (taxLevelTurnoverNodeName):
                            if(taxLevelTurnoverList == null) {
                                taxLevelTurnoverList = new List<string>();
                            }
                            taxLevelTurnoverList.Add(tagValue);
                            break;
                        case (customerNumberZqqIdentifier):
                            // An RN value never replaces a customer number already set by NYL or
                            // by an earlier RN.
                            if(receiptInfo.IsCustomerNumberActive) {
                                break;
                            }
                            receiptInfo.CustomerNumber = tagValue;
                            break;
                        // Tags read elsewhere or not printed; the global ones are handled by
                        // JrnItem.
                        case("SPS"):
                        case("SPSV"):
                        case("SVS"):
                        case("SVSV"):
                        case("DPS"):
                        case("DPSV"):
                        case("DVS"):
                        case("DVSV"):
                        case (posIdZqqIdentifier):
                        case (cashierNameZqqIdentifier):
                        case (globalZqqIdentifierEndDateTime):
                        case (globalZqqIdentifierPosIdAndCashier):
                            break;
                        case (receiptLineAdvancedElementCode):
                            receiptLines.Add(tagValue);
                            break;
                    }
                }
            }
            #endregion

            #region public override properties

            /// <summary>
            /// Decided once and cached: from the payment amounts when any payment is active, else
            /// from the item totals. Decimal amounts give '€', whole ones 'Ft', and no data gives
            /// an empty name.
            /// </summary>
            public string MainCurrency {
                get {
                    if(mainCurrencyName == null) {
                        bool? isEur;
                        if(payment.IsActive) {
                            isEur = IsEur(payment);
                        } else {
                            isEur = GetCurencyFromItems();
                        }
                        if(isEur.HasValue && (isEur.Value == false)) {
                            mainCurrencyName = "Ft";
                        } else if(isEur.HasValue && (isEur.Value == true)) {
                            mainCurrencyName = "€";
                        } else {
                            mainCurrencyName = string.Empty;
                        }
                    }
                    return mainCurrencyName;
                }
            }

            /// <summary>
            /// True as soon as one item total has a decimal separator; since FormatNumber turns '.'
            /// into ',', '12.50' stored as '12,50' counts. Null when there are no items.
            /// </summary>
            private bool? GetCurencyFromItems() {
                if((items == null) || (items.Count < 1)) {
                    return null;
                }
                foreach(ReceiptItem item in items) {
                    bool? isEur = IsEur(item.TotalValue);
                    if(isEur.HasValue && (isEur.Value)) {
                        return true;
                    }
                }
                return false;
            }

            string IMainCurrency.Name {
                get {
                    return MainCurrency;
                }
            }

            [DisplayTranslationName("DataType")]
            public override string TypeName {
                get {
                    return MyLang.Receipt;
                }
            }

            [DisplayTranslationName("DataType")]
            [Browsable(false)]
            public override eJrnItemType Type {
                get {
                    return eJrnItemType.Receipt;
                }
            }

            /// <summary>
            /// Items first, then the extra rows, as one list of mixed objects.
            /// </summary>
            protected override IList GetData() {
                if((data == null) || (data.Count < 0)) {
                    return items.AsReadOnly();
                }
                List<object> fullData = new List<object>(items.Count + data.Count);
                foreach(IReceiptItem receiptItem in items) {
                    fullData.Add(receiptItem);
                }
                foreach(INamedValue value in data) {
                    fullData.Add(value);
                }
                return fullData;
            }

            /// <summary>
            /// Case-insensitive substring search over item names from startPosition, returning the
            /// item's index. Without an item name, returns startPosition unless it is positive.
            /// </summary>
            protected override int FindItemIndex(ISearchRequest searchValue, int startPosition) {
                if(string.IsNullOrEmpty(searchValue.ItemName)) {
                    if(startPosition > 0) {
                        return notFound;
                    }
                    return startPosition;
                }
                string itemName = searchValue.ItemName.ToUpper();
                if(startPosition < 0) {
                    startPosition = 0;
                }

                for(int index = startPosition; index < items.Count; index++) {
                    string name = items[index].ItemName;
                    if(!string.IsNullOrEmpty(name)) {
                        name = name.ToUpper();
                        if(name.Contains(itemName)) {
                            return index;
                        }
                    }
                }
                return notFound;
            }

            /// <summary>
            /// Receipt details, with ids from NSZ.
            /// </summary>
            public override object GetDetails() {
                return details;
            }

            protected IReceiptDetails Details {
                get {
                    return details;
                }
            }
            #endregion

            #region public override functions

            /// <summary>
            /// Assembles the printout from the virtual steps in order. The start is built before
            /// the try block, so an exception there, such as VoidReceipt's missing identifier, is
            /// not wrapped. With ECHO lines, items and taxes are still rebuilt, then a separator
            /// and the replayed lines close the printout with the full receipt number and currency.
            /// </summary>
            public override string GetReceipt() {
                StringBuilder sb = GetReceiptStart();
                try {
                    GetCustomerIdentifiers(sb);
                    GetReceiptItems(sb);
                    GetReceiptTaxInfo(sb);
                    if(receiptLines.Count < 1) {
                        GetItemInterruptedMessage(sb);
                    }
                    if(receiptLines.Count > 0) {
                        eDocumentType type;
                        // Interruption wording: sale receipt for the plain class, refund/void for
                        // its subclasses.
                        if(GetType() == typeof(Receipt)) {
                            type = eDocumentType.SaleReceipt;
                        } else {
                            type = eDocumentType.RefundVoidReceipt;
                        }
                        AddSeparator(sb);
                        GenerateEchoReceipt(sb, receiptLines, type, true, GetFullReceiptNumber(), GetMainCurrency()?.Name);
                        return sb.ToString();
                    }

                    GetReceiptTotalValue( sb);
                    GetReceiptPayments( sb);
                    GetReceiptRoundingInfo(sb);
                    GetCustomerInformation(sb);
                    GetReceiptFinalInformation(sb);

                    GetReceiptNumber(sb);
                    AppendDateTimePosCashier(sb);
                    AppendNavCode(sb);
                    GetReceiptTypeFinishText(sb);
                    AppendAPnumber(sb);
                    return sb.ToString();
                } catch(Exception ex) {
                    throw new GetReceiptException(ex, sb);
                }
            }

            /// <summary>
            /// Gets first lines type, like 'Receipt'
            /// </summary>
            protected virtual StringBuilder GetReceiptStart() {
                // Capacity estimate of six lines per item plus ten, each lineLength wide; only a
                // starting size.
                StringBuilder sb = new StringBuilder((items.Count * 6 + 10) * lineLength);
                FormatTextCenterWithSeparator(sb, receiptHeaderText, '-', 1);
                return sb;
            }
            /// <summary>
            /// Prints customer identifier data in xml file
            /// </summary>
            protected virtual void GetCustomerIdentifiers(StringBuilder sb) {
                if(customerInfo != null) {
                    foreach(string line in customerInfo) {
                        sb.AppendLine(line);
                    }
                    AddSeparator( sb);
                }
            }

            /// <summary>
            /// Prints each receipt item
            /// </summary>
            protected virtual void GetReceiptItems(StringBuilder sb) {
                if(items != null && items.Count > 0) {
                    int index = 0;
                    // Subtotal keys count items from 1, so key 3 is printed after the third item.
                    foreach(ReceiptItem receiptLine in items) {
                        receiptLine.AppendReceiptLines(sb);
                        index++;
                        if(subtotalList.ContainsKey(index)) {
                            sb.AppendLine(subtotalList[index]);
                        }
                    }
                }
            }

            /// <summary>
            /// An interrupted receipt without ZQQ payment lines gets the interruption title here;
            /// with payment lines, GetReceiptPayments prints it after them instead.
            /// </summary>
            protected virtual void GetItemInterruptedMessage(StringBuilder sb) {
                if(Interrupted && (paymentList == null)) {
                    // added when Interrupted and no paymets
                    sb.AppendLine().AppendLine();
                    FormatTextCenter(sb, receiptInterruptedText, true);
                    return;
                }
                AddSeparator(sb);
            }

            /// <summary>
            /// The main total is printed only when the receipt is not interrupted and has no active
            /// structured payment; TRV lines follow, or for an interrupted receipt without TRV a
            /// zero total, '0,00' in euro and '0' otherwise.
            /// </summary>
            protected virtual void GetReceiptTotalValue(StringBuilder sb) {
                // total sum
                if(!Interrupted && !payment.IsActive) {
                    FormatTextJustifyNumber(sb,
                        string.Format("{0}:", receiptTotalText),
                        IntAmountVal,
                        MainCurrency);
                }

                // printed currency and exchange rate
                if(receiptInfo.IsTotalPrintedActive) {
                    FormatTextJustifyNumber(sb,
                        receiptInfo.TotalPrintedDescription,
                        receiptInfo.TotalPrintedValue,
                        receiptInfo.TotalPrintedCurrency);
                    if(receiptInfo.IsTotalExchangeRateActive) {
                        FormatTextJustifyNumber(sb,
                            receiptInfo.TotalExchangeRateDescription,
                            receiptInfo.TotalExchangeRateValue,
                            receiptInfo.TotalExchangeRateCurrency);
                    }
                } else if(Interrupted) {
                    string zeroSum;
                    if(MainCurrency == "€") {
                        zeroSum = "0,00";
                    } else {
                        zeroSum = "0";
                    }
                    FormatTextJustifyNumber(sb,
                        string.Format("{0}:", receiptTotalText),
                        zeroSum,
                        MainCurrency);
                }
            }

            /// <summary>
            /// ZQQ payment lines take priority; only without them are the structured cash, cheque,
            /// card and foreign amounts printed, and then only for a receipt that was not
            /// interrupted.
            /// </summary>
            protected virtual void GetReceiptPayments(StringBuilder sb) {
                // Payment types list, from ZQQ values
                if(paymentList != null) {
                    foreach(PaymentValue value in paymentList) {
                        FormatTextJustifyNumber(sb, value.name, value.value, value.currency);
                    }
                    if(Interrupted) {
                        sb.AppendLine().AppendLine();
                        FormatTextCenter(sb, receiptInterruptedText, true);
                    }
                } else {
                    if(!Interrupted) {
                        if(!string.IsNullOrEmpty(payment.cash)) {
                            FormatTextJustifyNumber(sb,
                                receiptCashText,
                                payment.cash,
                                MainCurrency);
                        }
                        if(!string.IsNullOrEmpty(payment.chegue)) {
                            FormatTextJustifyNumber(sb,
                                string.Format( "{0}:", receiptChegueText),
                                payment.chegue,
                                MainCurrency);
                        }
                        if(!string.IsNullOrEmpty(payment.card)) {
                            FormatTextJustifyNumber(sb,
                                string.Format("{0}:", receiptCardText),
                                payment.card,
                                MainCurrency);
                        }
                        // Foreign cash prints 'KÉSZPÉNZ: <amount> <code>' against the
                        // main-currency value, then the rate against '<main>/<code>', such as
                        // 'Ft/EUR'.
                        if(!string.IsNullOrEmpty(payment.foreign.value)) {
                            string foreignDescription = string.Format("{0}: {1} {2}",
                                receiptCashText,
                                FormatNumber(payment.foreign.value),
                                payment.foreign.name);
                            string mainCurrencyPaidValue;
                            bool? isEur = IsEur(payment);
                            if(isEur.GetValueOrDefault() == true) {
                                mainCurrencyPaidValue = payment.foreign.main;
                            } else {
                                // In euro mode the recalculated amount is printed as given;
                                // otherwise a zero fraction such as ",00" is cut off.
                                mainCurrencyPaidValue = Regex.Replace(payment.foreign.main, "[.,]0+$", string.Empty);
                            }
                            FormatTextJustifyNumber(sb,
                                foreignDescription,
                                mainCurrencyPaidValue,
                                MainCurrency);

                            foreignDescription = string.Format("{0}/{1}", MainCurrency, payment.foreign.name);
                            FormatTextJustifyNumber(sb,
                                string.Format("{0}:", receiptOtherCurRate),
                                payment.foreign.rate,
                                foreignDescription);
                        }
                    }
                }
            }
            /// <summary>
            /// Rounding line when present; then a blank line for void and refund receipts or a
            /// separator for sales. An interrupted receipt gets neither.
            /// </summary>
            protected virtual void GetReceiptRoundingInfo(StringBuilder sb) {
                if(!Interrupted) {
                    if(!string.IsNullOrEmpty(IntAmountRnd)) {
                        FormatTextJustifyNumber(sb,
                           string.Format("{0}:", receiptRoundingText),
                           IntAmountRnd,
                           MainCurrency);
                    }
                    if(UseEmptyLineBeforeCutomerNumber) {
                        sb.AppendLine();
                    } else {
                        AddSeparator(sb);
                    }
                }
            }

            /// <summary>
            /// TLT lines: optional trailing currency, amount, then label, each justified. The
            /// closing separator is left out when ECHO lines follow, since GetReceipt adds one
            /// before them.
            /// </summary>
            protected virtual void GetReceiptTaxInfo(StringBuilder sb) {
                if(taxLevelTurnoverList != null && taxLevelTurnoverList.Count > 0) {
                    AddSeparator(sb);
                    foreach(string taxLevelTrans in taxLevelTurnoverList) {
                        string taxLevelValue = taxLevelTrans;
                        string currencyName = GetZqqCurrencyText(ref taxLevelValue, false);
                        string taxTotalNumber = GetZqqNumber(ref taxLevelValue);
                        if(string.IsNullOrEmpty(currencyName)) {
                            FormatTextJustifyNumber(sb, taxLevelValue, taxTotalNumber);
                        } else {
                            FormatTextJustifyNumber(sb, taxLevelValue, taxTotalNumber, currencyName);
                        }
                    }
                    if(receiptLines == null || receiptLines.Count < 1) {
                        AddSeparator(sb);
                    }
                }
            }
            protected virtual bool UseEmptyLineBeforeCutomerNumber {
                get {
                    return false;
                }
            }

            protected virtual void GetCustomerInformation(StringBuilder sb) {
                // Prints customer number, from ZQQ, format: <RN>...</RN>
                if(receiptInfo.IsCustomerNumberActive) {
                    sb.AppendLine(customerNumberInformationHeader);
                    sb.AppendLine(customerNumberText);
                    sb.AppendLine(receiptInfo.CustomerNumber);
                    AddSeparator(sb);
                }
            }

            protected virtual void GetReceiptFinalInformation(StringBuilder sb) {
                if(!Interrupted) {
                    sb.AppendLine();
                }
                if(endReceiptTexts != null) {
                    foreach(string line in endReceiptTexts) {
                        FormatTextCenter( sb, line, true);
                    }
                    sb.AppendLine();
                }
            }

            protected virtual void GetReceiptNumber(StringBuilder sb) {
                FormatTextJustify(sb, receiptNumberTextAndColon, GetFullReceiptNumber(), true);
            }

            protected virtual string GetFullReceiptNumber() {
                return string.Format("{0}/{1}", details.ReportId, details.ReceiptId);
            }

            /// <summary>
            /// Prints type of receipt.
            /// </summary>
            protected virtual void GetReceiptTypeFinishText(StringBuilder sb) {
            }
            #endregion

            #region protected classes ReceiptItem

            /// <summary>
            /// Defines a single item in the reeipt
            /// </summary>
            protected class ReceiptItem : IReceiptItem {

                // combinaton of flas values
                private const eItemOperationFlags priceAjustFlags = eItemOperationFlags.Surcharge|
                    eItemOperationFlags.PolicyDiscount|eItemOperationFlags.NonPolicyDiscount;

                private IMainCurrency mainCurrency;
                private eXmlVersion xmlVersion;

                private string itemNameFirstLine;
                private string itemNameSecondLine;
                /// <summary>Flags indicating the item type</summary>
                private eItemOperationFlags operationFlags;
                private eItemTypeFlags typeFlag;
                private string subtotalAdjustmentSummaryPrice;

                public ReceiptItem(bool voided, IMainCurrency mainCurrency, eXmlVersion xmlVersion) {
                    subtotalAdjustmentSummaryPrice = null;
                    itemNameFirstLine = null;
                    itemNameSecondLine = null;
                    this.xmlVersion = xmlVersion;
                    this.mainCurrency = mainCurrency;
                    this.typeFlag = eItemTypeFlags.Item;
                    if(voided) {
                        operationFlags = eItemOperationFlags.Void;
                    } else {
                        if(xmlVersion == eXmlVersion.Version1) {
                            operationFlags = eItemOperationFlags.Sale;
                        } else {
                            operationFlags = eItemOperationFlags.NotSet;
                        }
                    }
                }

                #region public override properties

                [DisplayTranslationName("ItemOperation")]
                public virtual string Operation {
                    get {
                        switch(GetOperationDisplayFlags()) {
                            case eItemOperationFlags.Sale:
                                return MyLang.Sale;
                            case eItemOperationFlags.Void:
                                return MyLang.Void;
                            case eItemOperationFlags.PolicyDiscount:
                            case eItemOperationFlags.Sale | eItemOperationFlags.PolicyDiscount:
                                return MyLang.PolicyDiscount;
                            case eItemOperationFlags.NonPolicyDiscount:
                            case eItemOperationFlags.Sale | eItemOperationFlags.NonPolicyDiscount:
                                return MyLang.NonPolicyDiscount;
                            case eItemOperationFlags.Surcharge:
                            case eItemOperationFlags.Sale | eItemOperationFlags.Surcharge:
                                return MyLang.Surcharge;
                            case eItemOperationFlags.Repurchase:
                            case eItemOperationFlags.Sale | eItemOperationFlags.Repurchase:
                                return MyLang.Repurchase;
                            case eItemOperationFlags.Void | eItemOperationFlags.PolicyDiscount:
                                return MyLang.PolicyDiscountVoid;
                            case eItemOperationFlags.Void | eItemOperationFlags.NonPolicyDiscount:
                                return MyLang.NonPolicyDiscountVoid;
                            case eItemOperationFlags.Void | eItemOperationFlags.Surcharge:
                                return MyLang.SurchargeVoid;
                            case eItemOperationFlags.Void | eItemOperationFlags.Repurchase:
                                return MyLang.RepurchaseVoid;
                            default:
                                return MyLang.UnknownItemOperation;
                        }
                    }
                }

                [DisplayTranslationName("ItemName")]
                public string ItemName {
                    get; private set;
                }

                [DisplayTranslationName("ItemUnitPrice")]
                public string UnitPrice {
                    get; private set;
                }

                [DisplayTranslationName("ItemQuantity")]
                public string Quantity {
                    get; private set;
                }

                [DisplayTranslationName("ItemUnitName")]
                public string UnitName {
                    get; private set;
                }

                [DisplayTranslationName("ItemTotalValue")]
                public string TotalValue {
                    get; private set;
                }

                [DisplayTranslationName("TurnoverGroup")]
                public string TurnoverGroup {
                    get; private set;
                }
                #endregion

                #region public functions

                /// <summary>
                /// Command to process receipt item data
                /// </summary>
                /// <param name="type"></param>
                /// <param name="value"></param>
                public void Set(string type, string value) {
                    if(string.IsNullOrEmpty(type)) {
                        return;
                    }
                    switch(type) {
                        case (itemNameElementName):
                            ItemName = value;
                            break;
                        case (unitPriceElementName):
                            UnitPrice = FormatNumber(value);
                            break;
                        case (quiantityElementName):
                            Quantity = FormatNumber(value);
                            break;
                        case (totalValueElementName):
                            TotalValue = FormatNumber(value);
                            break;
                        case (turnoverGroupElementName):
                            TurnoverGroup = value;
                            break;
                        case (unitNameElementName):
                            UnitName = value;
                            break;
                        case (typeAndOperationElementName):
                            ProcessOperationType(value);
                            break;
                    }
                }

                public virtual bool IsSet(string type) {
                    if(string.IsNullOrEmpty(type)) {
                        return false;
                    }

                    switch(type) {
                        case (itemNameElementName):
                            return ItemName != null;
                        case (unitPriceElementName):
                            return UnitPrice != null;
                        case (quiantityElementName):
                            return Quantity != null;
                        case (totalValueElementName):
                            return TotalValue != null;
                        case (turnoverGroupElementName):
                            return TurnoverGroup != null;
                        case (unitNameElementName):
                            return UnitName != null;
                        case (typeAndOperationElementName):
                            return operationFlags != eItemOperationFlags.NotSet;
                    }
                    return false;
                }

                public eItemOperationFlags GetItemOperation() {
                    return operationFlags;
                }
                /// <summary>
                /// Sets (private) local variable if subtotalAdjustmentSummaryPrice
                /// </summary>
                /// <param name="subtotalAdjustmentSummaryPrice"></param>
                /// <returns></returns>
                public bool SetTotalSubtotalAdjustPrice(string subtotalAdjustmentSummaryPrice) {

                    if(typeFlag == eItemTypeFlags.FirstPriceAdjustOnSubtotal) {
                        this.subtotalAdjustmentSummaryPrice = subtotalAdjustmentSummaryPrice;
                        return true;
                    }
                    return false;
                }

                #endregion

                #region protected virtual functions

                protected virtual void ProcessOperationType(string type) {
                    if(string.IsNullOrEmpty(type)) {
                        operationFlags = eItemOperationFlags.Sale;
                    } else {
                        if(type.Contains(voidFlagCode)) {
                            operationFlags = eItemOperationFlags.Void;
                        } else {
                            operationFlags = eItemOperationFlags.Sale;
                        }
                        if(type.Contains(surchargeFlagCode)) {
                            operationFlags |= eItemOperationFlags.Surcharge;
                            typeFlag = eItemTypeFlags.PriceAdjust;
                            ChangeName();
                        }
                        if(type.Contains(policyDiscountFlagCode)) {
                            operationFlags |= eItemOperationFlags.PolicyDiscount;
                            typeFlag = eItemTypeFlags.PriceAdjust;
                            ChangeName();
                        }
                        if(type.Contains(nonpolicyDiscountFlagCode)) {
                            operationFlags |= eItemOperationFlags.NonPolicyDiscount;
                            typeFlag = eItemTypeFlags.PriceAdjust;
                            ChangeName();
                        }
                        if(type.Contains(repurchaseFlagCode)) {
                            operationFlags |= eItemOperationFlags.Repurchase;
                        }
                    }
                }

                private void ChangeName() {
                    if(xmlVersion != eXmlVersion.Version1) {
                        // AAKTRENT 11.5 0%
                        // ÉKSZERDÉZSZA 12.7 %
                        // AAKTRENT 13.5
                        string adjustName = ItemName;
                        string adjustValue = GetNumberWithPercentFromEnd(ref adjustName);
                        if(!string.IsNullOrEmpty(adjustName)) {
                            itemNameFirstLine = adjustName;
                            itemNameSecondLine = adjustValue;
                        } else {
                            itemNameFirstLine = null;
                            itemNameSecondLine = null;
                        }
                    }
                }

                protected virtual eItemOperationFlags GetOperationDisplayFlags() {
                    return operationFlags;
                }
                #endregion

                #region public override functions

                public override string ToString() {
                    if(string.IsNullOrEmpty(itemNameFirstLine) || string.IsNullOrEmpty(itemNameSecondLine)) {
                        return string.Format("\"{0}\": {1} ({2})", ItemName, TotalValue, TurnoverGroup);
                    }
                    return string.Format("'{0}' & '{1}': {2} ({3})", itemNameFirstLine, itemNameSecondLine, TotalValue, TurnoverGroup);
                }

                /// <summary>
                /// Checks is item type is price modification (surcharge or discount) or old price modification.
                /// </summary>
                /// <returns></returns>
                public virtual bool IsPriceAdjust() {

                    switch(typeFlag) {
                        case eItemTypeFlags.Item:
                            return false;
                        case eItemTypeFlags.FirstPriceAdjustOnSubtotal:
                        case eItemTypeFlags.SecondPriceAdjustOnSubtotal:
                        case eItemTypeFlags.PriceAdjust:
                            return true;
                    }
                    return false;
                }
               
                [Flags]
                public enum eItemOperationFlags {
                    /// <summary>Operation flags has yet to be set</summary>
                    NotSet = 0,
                    /// <summary>Normal sale</summary>
                    Sale = 1,
                    /// <summary>Item was voided</summary>
                    Void = 2,
                    /// <summary>Surcharge / price adjustment</summary>
                    Surcharge = 4,
                    /// <summary>Discounted / price adjustment (an action)</summary>
                    PolicyDiscount = 8,
                    /// <summary>Discounted / price adjustment (not an action)</summary>
                    NonPolicyDiscount = 16,
                    /// <summary>Repurchased item</summary>
                    Repurchase = 32,
                }

                public enum eItemTypeFlags {
                    /// <summary>Shopping item</summary>
                    Item = 0,
                    /// <summary>Item for surcharge / discount</summary>
                    PriceAdjust,
                    /// <summary>First surcharge / discount item after a subtotal</summary>
                    FirstPriceAdjustOnSubtotal,
                     /// <summary>Second surcharge / discount item after a subtotal</summary>
                   SecondPriceAdjustOnSubtotal,
                }

                /// <summary>
                /// Sets (private) local variable if item is price adjustment item and it has to be printed after subtotal.
                /// </summary>
                /// <param name="firstAfterSubtotal">True if item is first ajustment, false if it is second ajustment</param>
                /// <returns></returns>
                public virtual bool SetSubtotalPriceAdjust(bool firstAfterSubtotal) {

                    switch(typeFlag) {
                        case eItemTypeFlags.Item:
                            return false;
                        case eItemTypeFlags.FirstPriceAdjustOnSubtotal:
                            return firstAfterSubtotal;
                        case eItemTypeFlags.SecondPriceAdjustOnSubtotal:
                            return !firstAfterSubtotal;
                        case eItemTypeFlags.PriceAdjust:
                            if(firstAfterSubtotal) {
                                typeFlag = eItemTypeFlags.FirstPriceAdjustOnSubtotal;
                            } else {
                                typeFlag = eItemTypeFlags.SecondPriceAdjustOnSubtotal;
                            }
                            return true;
                    }
                    return false;
                }

                /// <summary>
                /// Prints receipt lines to StringBuilder object
                /// </summary>
                /// <param name="receiptLines"></param>
                public virtual void AppendReceiptLines(StringBuilder receiptLines) {
                    int dataLinesIndex = receiptLines.Length;

                    if(typeFlag == eItemTypeFlags.FirstPriceAdjustOnSubtotal && !string.IsNullOrEmpty(subtotalAdjustmentSummaryPrice)) {
                        InternalGetReceiptLines(receiptLines, subtotalAdjustmentSummaryPrice);
                    } else {
                        InternalGetReceiptLines(receiptLines, TotalValue);
                    }

                    switch(GetOperationDisplayFlags()) {
                        case eItemOperationFlags.Void:
                            if(xmlVersion == eXmlVersion.Version1) {
                                receiptLines.AppendLine(receipt_VoidItemText);
                                InternalGetReceiptLines(receiptLines, MakeNegativeNumber(TotalValue));
                            } else {

                                receiptLines.Insert(dataLinesIndex, '\n');
                                receiptLines.Insert(dataLinesIndex, receipt_VoidItemText);
                            }
                            break;
                        case eItemOperationFlags.Repurchase:
                        case eItemOperationFlags.Sale | eItemOperationFlags.Repurchase:
                            receiptLines.Insert(dataLinesIndex, '\n');
                            receiptLines.Insert(dataLinesIndex, receipt_RepurchaseText);
                            break;
                        case eItemOperationFlags.Void | eItemOperationFlags.Repurchase:
                            receiptLines.Insert(dataLinesIndex, '\n');
                            receiptLines.Insert(dataLinesIndex, receipt_VoidRepurchaseText);
                            break;
                    }
                }

                protected virtual void InternalGetReceiptLines(StringBuilder receiptLines, string total) {
                    if(typeFlag != eItemTypeFlags.SecondPriceAdjustOnSubtotal) {
                        if(string.IsNullOrEmpty(itemNameFirstLine)) {
                            FormatTextJustifyNumber(receiptLines,
                                ItemName,
                                total);
                        } else {
                            receiptLines.AppendLine(itemNameFirstLine);
                            FormatTextJustifyNumber(receiptLines,
                                itemNameSecondLine,
                                total);
                        }
                    }
                    if(NoPriceAdjustment()) {
                        AppendItemTurnOverGroup(receiptLines);
                        if(string.IsNullOrEmpty(UnitName)) {
                            receiptLines.Append(string.Format("   {0} x {1} {2}", Quantity, UnitPrice, mainCurrency.Name));
                        } else {
                            receiptLines.Append(string.Format("   {0} {1} x {2} {3}/{4}", Quantity, UnitName, UnitPrice, mainCurrency.Name, UnitName));
                        }
                    } else {
                        AppendPriceAdjustTurnOverGroup(receiptLines);
                    }
                    receiptLines.AppendLine();
                }

                protected virtual void AppendPriceAdjustTurnOverGroup(StringBuilder receiptLines) {
                    switch(typeFlag) {
                        case eItemTypeFlags.FirstPriceAdjustOnSubtotal:
                        case eItemTypeFlags.SecondPriceAdjustOnSubtotal:
                            FormatTextJustify(receiptLines, TurnoverGroup, TotalValue, false);
                            break;
                        case eItemTypeFlags.Item:
                        case eItemTypeFlags.PriceAdjust:
                        default:
                            receiptLines.Append(TurnoverGroup);
                            break;
                    }
                }

                protected virtual void AppendItemTurnOverGroup(StringBuilder receiptLines) {
                    receiptLines.AppendLine(TurnoverGroup);
                }
                #endregion

                # region private functions

                private bool NoPriceAdjustment() {
                    eItemOperationFlags flagValue = GetOperationDisplayFlags();
                    return (flagValue & priceAjustFlags) == eItemOperationFlags.NotSet;
                }
                #endregion
            }
            #endregion

            #region private classes ReceiptDetails

            protected sealed class ReceiptDetails : IReceiptDetails, IReportDetails, ISimpleDetails {
                [DisplayTranslationName("FileName")]
                public string FileName {
                    get; set;
                }

                [DisplayTranslationName("ReportId")]
                public string ReportId {
                    get; set;
                }

                [DisplayTranslationName("ReceiptId")]
                public string ReceiptId {
                    get; set;
                }

                [DisplayTranslationName("FilePosition")]
                public string FilePosition {
                    get; set;
                }

                [DisplayTranslationName("JournalPosition")]
                public string JournalPosition {
                    get; set;
                }

                public void SetId(string id) {
                    if(string.IsNullOrEmpty(id)) {
                        ReportId = id;
                        ReceiptId = id;
                        return;
                    }
                    string[] parts = id.Split('/');
                    ReportId = parts[0];
                    if(parts.Length > 1) {
                        ReceiptId = parts[1];
                    } else {
                        ReceiptId = null;

                    }

                }
            }
            #endregion
            #region private struct PaymentValue
            protected struct PaymentValue {
                public readonly string name;
                public readonly string value;
                public readonly string currency;

                public PaymentValue(string name, string value, string currency) {
                    this.currency = currency;
                    this.value = value;
                    this.name = name;
                }

                public override string ToString() {
                    return string.Format("{0} {1} {2}", name, value, currency).Trim();
                }

            }
            #endregion

            #region private class ReceiptInfo

            protected sealed class ReceiptInfo {
                public string TotalPrintedDescription {
                    get; private set;
                }

                public string TotalPrintedCurrency {
                    get; private set;
                }

                public string TotalPrintedValue {
                    get; private set;
                }

                public string CustomerNumber {
                    get; set;
                }

                public string TotalExchangeRateDescription {
                    get; private set;
                }

                public string TotalExchangeRateCurrency {
                    get; private set;
                }

                public string TotalExchangeRateValue {
                    get; private set;
                }

                public bool IsTotalPrintedActive {
                    get; private set;
                }

                public bool IsTotalExchangeRateActive {
                    get; private set;
                }

                public bool IsCustomerNumberActive {
                    get {
                        return !string.IsNullOrEmpty(CustomerNumber);
                    }
                }
                public void SetTotalPrintedValue(string zqqValue) {
                    IsTotalPrintedActive = false;
                    if(!string.IsNullOrEmpty(zqqValue)) {
                        TotalPrintedCurrency = JournalData.GetZqqCurrencyText(ref zqqValue, false);
                        TotalPrintedValue = JournalData.GetZqqNumber(ref zqqValue);
                        TotalPrintedDescription = zqqValue;
                        IsTotalPrintedActive = true;
                    }
                }

                public void SetTotalExchangeRateValue(string zqqValue) {
                    IsTotalExchangeRateActive = false;
                    if(!string.IsNullOrEmpty(zqqValue)) {
                        TotalExchangeRateCurrency = JournalData.GetZqqCurrencyText(ref zqqValue, true);
                        TotalExchangeRateValue = JournalData.GetZqqNumber(ref zqqValue);
                        TotalExchangeRateDescription = zqqValue;
                        IsTotalExchangeRateActive = true;
                    }
                }
            }

            #endregion 
        }

        #endregion

        #region void item

        /// <summary>
        /// Void receipt
        /// </summary>
        private class VoidReceipt : Receipt {

            #region public local variables

            protected const string originalReceiptIdentifierText = "EREDETI BIZONYLAT KELTE, TÍPUSA, SZÁMA:";

            private const string voidReceiptHeaderText = " SZTORNÓ BIZONYLAT ";

            private const string voidReceiptInfoText1Left = "MEGNEVEZÉS";
            private const string voidReceiptInfoText1Right = "ÉRTÉK/ÁFA";
            private const string voidReceiptInfoText2 = "  MENNY.  ME.  EGYSÉGAR";

            private const string voidReceiptPaymentListText = "VEVŐ RÉSZÉRE KIFIZETVE:";
            // sample 
            // SZTORNÓ OKA: ÜGYFÉL ELÁLLÁSA
            private const string voidReceiptReasonLabel = "SZTORNÓ OKA:";
            private const string voidReceiptReasonS1 = "ÜGYFÉL ELÁLLÁSA";
            private const string voidReceiptReasonS2 = "KEZ.HIBA: TÉVES BEVITEL";
            private const string voidReceiptReasonS3 = "KEZ.HIBA: TÉVES FIZ.E.BEV.";
            private const string voidReceiptReasonS4 = "KEZ.HIBA: TERM.NINCS KÉSZL.";
            private const string voidReceiptReasonS5 = "TECHN.: TÉVES BIZONYL.TÍPUS";
            private const string voidReceiptReasonS6 = "TECHN.: SIKERTEL.FIZ.E.HASZ";
            private const string voidReceiptReasonS7 = "TECHN.: TÉV./HIB.ÜGYF.ADAT";
            private const string voidReceiptReasonS8 = "TECHN.: PRÓBAVÁSÁRLÁS";
            private const string voidReceiptReasonS0 = "EGYÉB";


            private const string voidReceiptIdentifierNodeName = "SBN";
            private const string voidReceiptReasonNodeName = "RSN";
            private const string voidReceiptReceiptNumberNodeName = "SBS";
            private const string returnReceiptRoundingNodeName = "PCR";

            #endregion

            #region private local variables

            private readonly string voidReceiptIdentifierValue;
            protected readonly string voidReceiptReasonCode;
            private readonly string voidReceiptNumber;
            
            #endregion
            #region constructor

            public VoidReceipt(XmlNode dataNode, string fileName, XmlDataGlobalInfo info)
                : base(dataNode, fileName, info) {
                voidReceiptIdentifierValue = string.Empty;
                voidReceiptReasonCode = string.Empty;
                voidReceiptNumber = string.Empty;
                foreach(XmlNode child in dataNode) {
                    if((child != null) && !string.IsNullOrEmpty(child.Name)) {
                        switch(child.Name) {
                            case itemListElementName:
                                if(GetType() != typeof(VoidReceipt)) {
                                    continue;
                                }
                                ProcessItems(false, child);
                                break;
                            case voidedItemListElementName:
                                if(GetType() != typeof(VoidReceipt)) {
                                    continue;
                                }
                                ProcessItems(true, child);
                                break;
                            case (voidReceiptIdentifierNodeName):
                                voidReceiptIdentifierValue = child.InnerText;
                                break;
                            case (voidReceiptReasonNodeName):
                                voidReceiptReasonCode = child.InnerText;
                                break;
                            case (voidReceiptReceiptNumberNodeName):
                                voidReceiptNumber = child.InnerText;
                                break;
                            case (additionalReceiptInformationsElementName):
                                if(GetType() != typeof(VoidReceipt)) {
                                    continue;
                                }
                                ProcessAdditionalValue(child.InnerText);
                                break;
                            case returnReceiptRoundingNodeName:
                                if(string.IsNullOrEmpty(IntAmountRnd)) {
                                    IntAmountRnd = NormalizeNumber(child.InnerText);
                                } else {
                                    IntAmountRnd = string.Format("{0}, {1}", IntAmountRnd, NormalizeNumber(child.InnerText));
                                }
                                break;
                        }
                    }
                }
            }

            private string NormalizeNumber(string number) {
                if(string.IsNullOrEmpty(number)) {
                    return number;
                }
                number = number.Trim().TrimStart(new char[]{' ', '\u00A0'});
                bool isNegativeNumber = number.StartsWith("-");
                if(isNegativeNumber) {
                    number = number.Remove(0, 1);
                }
                number = number.Trim().TrimStart(new char[]{'0', ' ', '\u00A0'});
                if(string.IsNullOrEmpty(number)) {
                    return "0";
                }
                if(number[0] < '0' || number[0] > '9') {
                    number = string.Format("0{0}", number);
                }
                if(isNegativeNumber) {
                    number = string.Format("-{0}", number);
                }
                return number;
            }
            #endregion

            #region public override properties

            [DisplayTranslationName("DataType")]
            public override string TypeName {
                get {
                    return MyLang.VoidReceipt;
                }
            }
            #endregion

            #region protected override functions

            protected override ReceiptItem CreateReceiptItem(bool voided) {
                return new VoidReceiptItem(voided, GetMainCurrency(), GetXmlVersion());
            }

            protected override StringBuilder GetReceiptStart() {
                StringBuilder sb = new StringBuilder((items.Count * 6 + 36) * lineLength);
                FormatTextCenterWithSeparator(sb, voidReceiptHeaderText, '-', 1);
                GetReceiptIdentifier(sb);
                return sb;
            }

            protected virtual void GetReceiptIdentifier(StringBuilder sb) {
                if(string.IsNullOrEmpty(voidReceiptIdentifierValue)) {
                    throw new ApplicationException("Missing data");
                }
                sb.AppendLine();
                FormatTextToLeft(sb, originalReceiptIdentifierText, true);
                FormatTextToLeft(sb, voidReceiptIdentifierValue, true);
                sb.AppendLine();
            }

            protected override void GetReceiptItems(StringBuilder sb) {
                FormatTextJustify(sb, voidReceiptInfoText1Left, voidReceiptInfoText1Right, true);
                sb.AppendLine(voidReceiptInfoText2);
                AddSeparator(sb);
                base.GetReceiptItems(sb);
            }

            protected override void GetReceiptTypeFinishText(StringBuilder sb) {
                if(!Interrupted) { 
                    sb.AppendLine();
                }
                FormatTextCenterWithSeparator(sb, voidReceiptHeaderText, '-', 1);
            }

            protected override void GetReceiptPayments(StringBuilder sb) {
                if(!Interrupted) {
                    sb.AppendLine();
                    sb.AppendLine(voidReceiptPaymentListText);
                }
                base.GetReceiptPayments(sb);
            }

            protected override bool UseEmptyLineBeforeCutomerNumber {
                get {
                    return true;
                }
            }
            protected override void GetReceiptFinalInformation(StringBuilder sb) {
                bool isVoidReceipt = GetType() == typeof(VoidReceipt);
                string reasonPrintText;
                switch(voidReceiptReasonCode) {
                    case ("S1"):
                        reasonPrintText = voidReceiptReasonS1;
                        break;
                    case ("S2"):
                        reasonPrintText = voidReceiptReasonS2;
                        break;
                    case ("S3"):
                        reasonPrintText = voidReceiptReasonS3;
                        break;
                    case ("S4"):
                        reasonPrintText = voidReceiptReasonS4;
                        break;
                    case ("S5"):
                        reasonPrintText = voidReceiptReasonS5;
                        break;
                    case ("S6"):
                        reasonPrintText = voidReceiptReasonS6;
                        break;
                    case ("S7"):
                        reasonPrintText = voidReceiptReasonS7;
                        break;
                    case ("S8"):
                        reasonPrintText = voidReceiptReasonS8;
                        break;
                    case ("S0"):
                        reasonPrintText = voidReceiptReasonS0;
                        break;
                    default:
                        reasonPrintText = voidReceiptReasonS0;
                        break;
                }
                if(isVoidReceipt && !Interrupted) {
                    FormatTextJustify(sb, voidReceiptReasonLabel, reasonPrintText, true);
                }
                base.GetReceiptFinalInformation(sb);
            }

            protected override string GetFullReceiptNumber() {
                string receiptNumber = voidReceiptNumber;
                if(info.IsAP) {
                    int index = receiptNumber.IndexOf('/');
                    if(index > 0) {
                        // restructure voidReceiptNumber value
                        receiptNumber = receiptNumber.Insert(index, string.Format("/{0}", info.AP));
                    }
                }
                return receiptNumber;
            }

            protected override void GetItemInterruptedMessage(StringBuilder sb) {
                if(Interrupted && (paymentList == null)) {
                    // added when Interrupted and no paymets
                    sb.AppendLine().AppendLine();
                    FormatTextCenter(sb, notFiscalInterruptedText, true);
                    return;
                }
                AddSeparator(sb);
            }

            protected override void GetReceiptNumber(StringBuilder sb) {
                string receiptNumber = GetFullReceiptNumber();
                if(string.IsNullOrEmpty( receiptNumber)) {
                    FormatTextJustify(sb, receiptDocumentNumberText, "??????", true);
                } else {
                    FormatTextJustify(sb, receiptDocumentNumberText, receiptNumber, true);
                }
            }

            public override object GetDetails() {
                return new SpecialReceiptDetails(Details, GetFullReceiptNumber());
            }
            #endregion

            #region private classes VoidReceiptItem

            protected class VoidReceiptItem : ReceiptItem {
                public VoidReceiptItem(bool voided, IMainCurrency mainCurrency, eXmlVersion xmlVersion)
                    : base(voided, mainCurrency, xmlVersion) {
                }

                protected override eItemOperationFlags GetOperationDisplayFlags() {
                    eItemOperationFlags value = base.GetOperationDisplayFlags();
                    // swap sale and void flags
                    if((value & eItemOperationFlags.Sale) == eItemOperationFlags.Sale) {
                        value &= ~eItemOperationFlags.Sale;
                        value |= eItemOperationFlags.Void;
                    } else if((value & eItemOperationFlags.Void) == eItemOperationFlags.Void) {
                        value &= ~eItemOperationFlags.Void;
                        value |= eItemOperationFlags.Sale;
                    }
                    return value;
                }

            }
            #endregion


        }

        #endregion

        #region refund item
        /// <summary>
        /// Return (refund) receipt
        /// </summary>
        private sealed class RefundReceipt : VoidReceipt {

            #region local const

            // header on the document print
            private const string refundReceiptHeaderText = " VISSZÁRU BIZONYLAT ";

            // title to reason tag
            private const string refundReceiptReasonLabel = "VISSZÁRU OKA:";
            private const string refundReceiptReasonS1 = "HIBÁS ÁRU";
            private const string refundReceiptReasonS2 = "ÜGYFÉL ELÁLLÁSÁSA VÁSÁRLÁST.";
            private const string refundReceiptReasonS3 = "EGYÉB";

            private const string returnablePackDocumentType = "  GÖNGYÖLEGJEGY  ";

            // nodename for global identification
            private const string refundReceiptIdentifierNodeName = "VDB";
            private const string refundReceiptReceiptNumberNodeName = "VBS";

            private const string returnablePackModeIdentifier = "GJ";
            #endregion

            #region local variables

            // global identification
            private readonly string retPackReceiptIdentifierValue;
            private readonly string refundReceiptNumber;

            private readonly bool returnablePackMode;
            #endregion

            #region constructor

            public RefundReceipt(XmlNode dataNode, string fileName, XmlDataGlobalInfo info)
                : base(dataNode, fileName, info) {
                retPackReceiptIdentifierValue = string.Empty;
                refundReceiptNumber = string.Empty;
                returnablePackMode = false;
                foreach(XmlNode child in dataNode) {
                    if((child != null) && !string.IsNullOrEmpty(child.Name)) {
                        switch(child.Name) {
                            case itemListElementName:
                                if(GetType() != typeof(RefundReceipt)) {
                                    continue;
                                }
                                ProcessItems(false, child);
                                break;
                            case voidedItemListElementName:
                                if(GetType() != typeof(RefundReceipt)) {
                                    continue;
                                }
                                ProcessItems(true, child);
                                break;
                            case (refundReceiptIdentifierNodeName):
                                returnablePackMode = string.Equals(child.InnerText, returnablePackModeIdentifier);
                                retPackReceiptIdentifierValue = child.InnerText;
                                break;
                            case (additionalReceiptInformationsElementName):
                                if(GetType() != typeof(RefundReceipt)) {
                                    continue;
                                }
                                ProcessAdditionalValue(child.InnerText);
                                break;
                            case (refundReceiptReceiptNumberNodeName):
                                refundReceiptNumber = child.InnerText;
                                break;
                        }
                    }
                }
            }
            #endregion

            #region public override properties

            [DisplayTranslationName("DataType")]
            public override string TypeName {
                get {
                    if(returnablePackMode) {
                        return MyLang.RepurchaseReturnablePacksReceipt;
                    }
                    return MyLang.RefundReceipt;
                }
            }
            #endregion

            protected override ReceiptItem CreateReceiptItem(bool voided) {
                if(returnablePackMode) {
                    return new RefundReceiptItem(voided, GetMainCurrency(), xmlVersion);
                }
                return new ReceiptItem(voided, GetMainCurrency(), xmlVersion);
            }
            #region protected override functions

            protected override StringBuilder GetReceiptStart() {
                StringBuilder sb = new StringBuilder((items.Count * 6 + 36) * lineLength);
                FormatTextCenterWithSeparator(sb, refundReceiptHeaderText, '-', 1);
                GetReceiptIdentifier(sb);
                return sb;
            }

            protected override void GetReceiptTypeFinishText(StringBuilder sb) {
                if(!Interrupted) { 
                    sb.AppendLine();
                }
                FormatTextCenterWithSeparator(sb, refundReceiptHeaderText, '-', 1);
            }

            protected override void GetReceiptIdentifier(StringBuilder sb) {
                if(returnablePackMode) {
                    FormatTextCenterWithSeparator(sb, '<', returnablePackDocumentType, '>', 1);
                    AddSeparator(sb);
                } else {
                    sb.AppendLine();
                    FormatTextToLeft(sb, originalReceiptIdentifierText, true);
                    if(!string.IsNullOrEmpty(retPackReceiptIdentifierValue)) {
                        FormatTextToLeft(sb, retPackReceiptIdentifierValue, true);
                    }
                    sb.AppendLine();
                }
            }

            protected override void GetCustomerIdentifiers(StringBuilder sb) {
                if((customerInfo == null) && !returnablePackMode) {
                    FormatTextToLeft(sb, customerInfoHeaderText, true);
                    AddSeparator( sb);
                } else {
                    base.GetCustomerIdentifiers(sb);
                }
            }

            protected override void GetReceiptFinalInformation(StringBuilder sb) {
                if(!returnablePackMode) {
                    bool isVoidReceipt = GetType() == typeof(RefundReceipt);
                    string reasonPrintText;
                    switch(voidReceiptReasonCode) {
                        case ("V1"):
                            reasonPrintText = refundReceiptReasonS1;
                            break;
                        case ("V2"):
                            reasonPrintText = refundReceiptReasonS2;
                            break;
                        case ("V3"):
                            reasonPrintText = refundReceiptReasonS3;
                            break;
                        default:
                            reasonPrintText = refundReceiptReasonS3;
                            break;
                    }
                    if(isVoidReceipt && !Interrupted) {
                        FormatTextJustify(sb, refundReceiptReasonLabel, reasonPrintText, true);
                    }
                }
                base.GetReceiptFinalInformation(sb);
            }

            protected override string GetFullReceiptNumber() {
                string receiptNumber = refundReceiptNumber;
                if(info.IsAP) {
                    int index = receiptNumber.IndexOf('/');
                    if(index > 0) {
                        // restructure receiptNumber value
                        receiptNumber = receiptNumber.Insert(index, string.Format("/{0}", info.AP));
                    }
                }
                return receiptNumber;
            }
            #endregion

            #region private class RefundReceiptItem
            /// <summary>
            /// Removes CIKK flag (repurchase) value to  print 'VSSZÁRU' or 'VISSZAVÉTEL'
            /// </summary>
            private class RefundReceiptItem : ReceiptItem {
                public RefundReceiptItem(bool voided, IMainCurrency mainCurrency, eXmlVersion xmlVersion)
                    : base(voided, mainCurrency, xmlVersion) {
                }

                protected override eItemOperationFlags GetOperationDisplayFlags() {
                    eItemOperationFlags value = base.GetOperationDisplayFlags();
                    if((value & eItemOperationFlags.Repurchase) != eItemOperationFlags.Repurchase) {
                        throw new ApplicationException("Invalid item type");
                    }

                    // get display elementName without repurchase flag 
                    value &= ~eItemOperationFlags.Repurchase;

                    return value;
                }
            }
            #endregion
        }
        #endregion

        #region report item

        private sealed class Report : JrnItem {

            #region xml node names

            private const string reportDailyTaxes_HUv4 = "GYJ";
            private const string reportDailyTaxes_HUv5 = "GYF";

            private const string reportIdElementName = "ZSZ";
            private const string reportDailyGrossElementName = "NSF";
            private const string reportDailySurchargeElementName = "NSH";
            private const string reportDailyVoidElementName = "NSS";
            private const string reportDailyDiscountElementName = "NSY";
            private const string reportDailyReturnedElementName = "NSV";
            private const string reportDailyCountElementName = "NDB";
            private const string reportDailyReceiptCountElementName = "NNS";
            private const string reportDailySimpleInvoiceCountElementName = "NES";
            private const string reportDailyDrawerReceiptsCountElementName = "NPB";
            private const string reportDailyInterruptionsCountElementName = "NIR";
            private const string reportDailyVoidReceiptCountElementName = "NST";
            private const string reportDailyVoidReceiptPositiveValueElementName = "STS";
            private const string reportDailyRefundCountElementName = "NSW";
            private const string reportDailyReturnPositiveValueElementName = "VSS";

            private const string reportCumulativeTurnoverValueElementName = "NSG";

            private const string reportVatGroupName_HUv4 = "GYF";
            private const string reportVatGroupName_HUv5 = "GYJ";
            private const string reportVatGroupValue = "GYE";
            #endregion

            #region ZQQ names

            //   MRCR - number of resets (value of TRAM ...)
            private const string zqqMasterResetCount = "MRCR";

            #endregion

            #region text constants

            private const string finantialReportLabel = "NAPI FORGALMI JELENTÉS";
            private const string reportIdText = "ZÁRÁS SORSZÁMA";
            private const string reportSaleTotal = "NAPI FORGALOM:";

            private const string reportTotalSurcharge = "FELÁR ÖSSZESEN";
            private const string reportTotalVoid = "SZTORNÓ ÖSSZESEN";
            private const string reportTotalDiscount = "ENGEDMÉNY ÖSSZESEN";
            private const string reportTotalRefund = "VISSZÁRU ÖSSZESEN";

            private const string reportReceiptCount = "NYUGTÁK SZÁMA";
            private const string reportSimpleInvoiceCount = "EGYSZERŰSÍTETT SZÁMLÁK SZÁMA";
            private const string reportRcpAndInvCount = "NYUGTÁK ÉS EGYSZERŰSÍTETT SZÁMLÁK SZÁMA ÖSSZESEN";
            private const string reportInterruptedCount = "MEGSZAKÍTÁSOK SZÁMA";

            private const string reportVoidReceiptCount = "SZTORNÓ BIZONYLATOK SZÁMA";
            private const string reportVoidReceiptAmount = "SZTORNÓ BIZONYLATOK ÖSSZESEN";

            private const string reportRefundReceiptCount = "VISSZÁRU BIZONYLATOK SZÁMA";
            private const string reportRefundReceiptAmount = "VISSZÁRU BIZONYLATOK ÖSSZESEN";

            private const string reportTotalCumulativeSale = "GÖNGY. FORGALOM (GT):";
            #endregion

            #region local variables

            List<NamedValue> values;
            ReportDetails details;
            private readonly eXmlVersion xmlVersion;

            // dictionary of xml elements to be printed
            private readonly Dictionary<string, string> printedElements;

            private List<string> receiptLines;
            private int taxNodesCount;
            #endregion

            #region constructor

            public Report(XmlNode dataNode, string fileName, eXmlVersion xmlVersion, XmlDataGlobalInfo info)
                : base(dataNode, info) {
                this.xmlVersion = xmlVersion;
                taxNodesCount = 0;
                printedElements = new Dictionary<string, string>();
                receiptLines = new List<string>(128);
                ProcessData(dataNode, fileName);
            }

            private void ProcessData(XmlNode dataNode, string fileName) {
                details = new ReportDetails();
                values = new List<NamedValue>(25);
                details.FileName = fileName;

                foreach(XmlNode child in dataNode) {
                    if(child == null) {
                        continue;
                    }
                    switch(child.Name) {
                        case reportDailyTaxes_HUv4:
                            if(xmlVersion != eXmlVersion.Version1) {
                                continue;
                            }
                            ProcessTurnoverGroups(child);
                            break;
                        case reportDailyTaxes_HUv5:
                            if(xmlVersion != eXmlVersion.Version2) {
                                continue;
                            }
                            ProcessTurnoverGroups(child);
                            break;
                        case (reportIdElementName):
                            details.ReportId = child.InnerText;

                            AddPrintedValue(reportIdElementName, reportIdText, child.InnerText.TrimStart('0'));

                            break;
                        case (serialNumberOfRecordElementName):
                            details.FilePosition = child.InnerText;
                            break;
                        case (documentCounterElementName):
                            details.JournalPosition = child.InnerText;
                            break;
                        case (reportDailyGrossElementName):
                            values.Add(new NamedValue(MyLang.ReportDailyGross, child.InnerText));
                            AddPrintedValue(reportDailyGrossElementName, reportSaleTotal, child.InnerText);

                            break;
                        case (reportDailySurchargeElementName):
                            values.Add(new NamedValue(MyLang.ReportDailySurcharge, child.InnerText));
                            AddPrintedValue(reportDailySurchargeElementName, reportTotalSurcharge, child.InnerText);
                            break;
                        case (reportDailyVoidElementName):
                            values.Add(new NamedValue(MyLang.ReportDailyVoid, child.InnerText));
                            AddPrintedValue(reportDailyVoidElementName, reportTotalVoid, child.InnerText);
                            break;
                        case (reportDailyDiscountElementName):
                            values.Add(new NamedValue( MyLang.ReportDailyDiscount, child.InnerText));
                            AddPrintedValue(reportDailyDiscountElementName, reportTotalDiscount, child.InnerText);
                            break;
                        case (reportDailyReturnedElementName):
                            values.Add(new NamedValue(MyLang.ReportDailyReturned, child.InnerText));
                            AddPrintedValue(reportDailyReturnedElementName, reportTotalRefund, child.InnerText);
                            break;
                        case (reportDailyCountElementName):
                            values.Add(new NamedValue(MyLang.ReportDailyReceiptInvoiceCount, child.InnerText));
                            AddPrintedValue(reportDailyCountElementName, reportRcpAndInvCount, child.InnerText);
                            break;
                        case (reportDailyVoidReceiptCountElementName):
                            values.Add(new NamedValue(MyLang.ReportDailyVoidReceiptCount, child.InnerText));
                            AddPrintedValue(reportDailyVoidReceiptCountElementName, reportVoidReceiptCount, child.InnerText);
                            break;
                        case (reportDailyVoidReceiptPositiveValueElementName):
                            values.Add(new NamedValue(MyLang.ReportDailyVoidReceiptPositiveValue, child.InnerText));
                            AddPrintedValue(reportDailyVoidReceiptPositiveValueElementName, reportVoidReceiptAmount, child.InnerText);
                            break;
                        case (reportDailyRefundCountElementName):
                            values.Add(new NamedValue(MyLang.ReportDailyRefundCount, child.InnerText));
                            AddPrintedValue(reportDailyRefundCountElementName, reportRefundReceiptCount, child.InnerText);
                            break;
                        case (reportDailyReturnPositiveValueElementName):
                            values.Add(new NamedValue(MyLang.ReportDailyRefundPositiveValue, child.InnerText));
                            AddPrintedValue(reportDailyReturnPositiveValueElementName, reportRefundReceiptAmount, child.InnerText);
                            break;

                        case (reportCumulativeTurnoverValueElementName):
                            values.Add(new NamedValue(MyLang.ReportDailyCumulativeTurnoverValue, child.InnerText));
                            AddPrintedValue(reportCumulativeTurnoverValueElementName, reportTotalCumulativeSale, child.InnerText);
                            break;

                        case (additionalReceiptInformationsElementName):
                            ProcessZqqElement(child.InnerText);
                            break;

                        case (documentInterruptedElementName):
                            if(string.Equals(child.InnerText, boolFalseIntValue)) {
                                continue;
                            }
                            Interrupted = true;
                            break;
                        case (reportDailySimpleInvoiceCountElementName):
                            values.Add(new NamedValue(MyLang.ReportDailySimpleInvoiceCount, child.InnerText));
                            AddPrintedValue(reportDailySimpleInvoiceCountElementName, reportSimpleInvoiceCount, child.InnerText);
                            break;
                        case (reportDailyReceiptCountElementName):
                            values.Add(new NamedValue(MyLang.ReportDailyReceiptCount, child.InnerText));
                            AddPrintedValue(reportDailyReceiptCountElementName, reportReceiptCount, child.InnerText);
                            break;
                        case (reportDailyInterruptionsCountElementName):
                            AddPrintedValue(reportDailyInterruptionsCountElementName, reportInterruptedCount, child.InnerText);
                            break;
                    }
                }
                if(dataNode.InnerText.Contains(reportInterruptedText)) {
                    Interrupted = true;
                }
                if(!printedElements.ContainsKey(reportDailySimpleInvoiceCountElementName)) {
                    AddPrintedValue(reportDailySimpleInvoiceCountElementName, reportSimpleInvoiceCount, boolFalseIntValue);
                }
            }
            private void ProcessTurnoverGroups(XmlNode data) {
                NamedValue currentItem = null;
                StringNumber sum = StringNumber.Empty;
                foreach(XmlNode child in data) {
                    if(child == null) {
                        continue;
                    }
                    switch(child.Name) {
                        case (reportVatGroupName_HUv4):
                            if(xmlVersion == eXmlVersion.Version1) {
                                currentItem = new NamedValue();
                                currentItem.Name = child.InnerText;
                            } else {
                                currentItem = null;
                            }
                            break;
                        case (reportVatGroupName_HUv5):
                            if(xmlVersion == eXmlVersion.Version2) {
                                currentItem = new NamedValue();
                                currentItem.Name = child.InnerText;
                            } else {
                                currentItem = null;
                            }
                            break;
                        case (reportVatGroupValue):
                            if(currentItem != null) {
                                currentItem.Value = child.InnerText;
                                values.Add(currentItem);
                                sum += StringNumber.SafeParse(currentItem.Value);
                            }
                            break;
                    }
                }
                if(sum != null) {
                    currentItem = new NamedValue();
                    currentItem.Name = MyLang.TaxSum;
                    currentItem.Value = sum.ToString();
                    values.Add(currentItem);
                    IntAmountVal = sum.ToString();
                }
            }

            private void ProcessZqqElement(string zqqText) {
                string tagName;
                string tagValue;
                if(SplitZQQinnerTextValue(zqqText, out tagName, out tagValue)) {
                    // print
                    if(string.Equals( taxLevelTurnoverNodeName, tagName)) {
                        taxNodesCount++;
                        AddPrintedElement(string.Format("{0}-{1}",
                            tagName, taxNodesCount), tagValue);
                    } else {
                        AddPrintedElement(tagName, tagValue);
                    }
                }
            }



            #endregion

            #region private functions

            private void AddPrintedValue(string name, string text, string number) {
                AddPrintedElement(name, string.Format("{0} {1}", text, FormatNumber(number)));
            }

            private void AddPrintedElement(string name, string value) {
                if(string.Equals(name, receiptLineAdvancedElementCode)) {
                    receiptLines.Add(value);
                } else if(!string.IsNullOrEmpty(name)
                    && !string.IsNullOrEmpty(value)
                    && !printedElements.ContainsKey(name)) {
                        printedElements.Add(name, value);
                }
            }
            #endregion

            #region public override propeties

            [DisplayTranslationName("DataType")]
            public override string TypeName {
                get {
                    return MyLang.Report;
                }
            }

            [DisplayTranslationName("DataType")]
            [Browsable(false)]
            public override eJrnItemType Type {
                get {
                    return eJrnItemType.Report;
                }
            }

            protected override IList GetData() {
                return values.AsReadOnly();
            }

            protected override int FindItemIndex(ISearchRequest searchValue, int startPosition) {
                if(string.IsNullOrEmpty(searchValue.ItemName)) {
                    if(startPosition <= 0) {
                        return 0;
                    }
                    return notFound;
                }
                return notFound;
            }

            public override object GetDetails() {
                return details;
            }
            #endregion

            #region public override functions

            public override string GetReceipt() {
                if(xmlVersion != eXmlVersion.Version2) {
                    return null;
                }
                StringBuilder sb = new StringBuilder(8196);
                try {
                    if(receiptLines.Count > 0) {
                        return GenerateEchoReceipt(sb, receiptLines, eDocumentType.Report, true, null, null).ToString();
                    }
                    FormatTextCenterWithSeparator(sb, finantialReportLabel, '-', 0);
                    sb.AppendLine();
                    // reportId
                    bool addSeparator = false;
                    PrintNumberValue(sb, reportIdElementName, ref addSeparator);
                    if(addSeparator) {
                        AddSeparator(sb);
                        addSeparator = false;
                    }

                    // taxes
                    for(int index = 1; index <= taxNodesCount; index++) {
                        PrintNumberValue(sb, string.Format("{0}-{1}", taxLevelTurnoverNodeName, index), ref addSeparator);
                    }
                    if(addSeparator) {
                        sb.AppendLine();
                        AddSeparator(sb);
                        addSeparator = false;
                    }


                    // ReportDailyGross
                    PrintNumberValue(sb, reportDailyGrossElementName, ref addSeparator);
                    if(addSeparator) {
                        sb.AppendLine();
                        addSeparator = false;
                    }

                    // ReportDailySurcharge
                    PrintNumberValue(sb, reportDailySurchargeElementName, ref addSeparator);
                    // ReportDailyVoid
                    PrintNumberValue(sb, reportDailyVoidElementName, ref addSeparator);
                    // ReportDaily Discount
                    PrintNumberValue(sb, reportDailyDiscountElementName, ref addSeparator);
                    // ReportDailyReturned
                    PrintNumberValue(sb, reportDailyReturnedElementName, ref addSeparator);
                    if(addSeparator) {
                        sb.AppendLine();
                        addSeparator = false;
                    }

                    // ReportDailyReceiptCount
                    PrintNumberValue(sb, reportDailyReceiptCountElementName, ref addSeparator);
                    // ReportDailySimpleInvoice
                    PrintNumberValue(sb, reportDailySimpleInvoiceCountElementName, ref addSeparator);
                    // ReportDailyCount
                    PrintNumberValue(sb, reportDailyCountElementName, ref addSeparator);
                    // ReportDailyInterruptionsCount
                    PrintNumberValue(sb, reportDailyInterruptionsCountElementName, ref addSeparator);
                    if(addSeparator) {
                        sb.AppendLine();
                        addSeparator = false;
                    }
                    
                    // print in pairs
                    // ReportDailyVoidReceiptCount
                    PrintNumberValue(sb, reportDailyVoidReceiptCountElementName, ref addSeparator);
                    // ReportDailyVoidReceiptPositiveValue
                    PrintNumberValue(sb, reportDailyVoidReceiptPositiveValueElementName, ref addSeparator);
                    if(addSeparator) {
                        sb.AppendLine();
                        addSeparator = false;
                    }
                    
                    // print in pairs
                    // ReportDailyRefundCount
                    PrintNumberValue(sb, reportDailyRefundCountElementName, ref addSeparator);
                    // ReportDailyReturnPositiveValue
                    PrintNumberValue(sb, reportDailyReturnPositiveValueElementName, ref addSeparator);
                    if(addSeparator) {
                        sb.AppendLine();
                        addSeparator = false;
                    }

                    // ReportDailyCumulativeTurnoverValue
                    PrintNumberValue(sb, reportCumulativeTurnoverValueElementName, ref addSeparator);
                    if(addSeparator) {
                        sb.AppendLine();
                        addSeparator = false;
                    }

                    // ZQQ: MRCR - number of resets (value of TRAM ...)
                    PrintNumberValue(sb, zqqMasterResetCount, ref addSeparator);
                    if(addSeparator) {
                        sb.AppendLine();
                        addSeparator = false;
                    }


                    // When the report was interrupted
                    if(Interrupted) {
                        FormatTextCenter(sb, reportInterruptedText, true);
                        sb.AppendLine();
                    }

                    AppendDateTimePosCashier(sb);
                    if(addSeparator) {
                        sb.AppendLine();
                        addSeparator = false;
                    }

                    AppendNavCode(sb);
                    AppendAPnumber(sb);
                    return sb.ToString();
                } catch(Exception ex) {
                    throw new GetReceiptException(ex, sb);
                }
            }
            private void PrintNumberValue(StringBuilder sb, string name, ref bool addSeparator) {
                if(!printedElements.ContainsKey(name)) {
                    return;
                }
                string txt = printedElements[name];
                if(string.IsNullOrEmpty(txt)) {
                    return;
                }
                string number = GetZqqNumber(ref txt);
                FormatTextJustify(sb, txt, number, true);
                addSeparator = true;
            }
            #endregion

            #region private calss ReportDetails

            private sealed class ReportDetails : IReportDetails, ISimpleDetails {
                [DisplayTranslationName("FileName")]
                public string FileName {
                    get; set;
                }

                [DisplayTranslationName("ReportId")]
                public string ReportId {
                    get; set;
                }

                [DisplayTranslationName("FilePosition")]
                public string FilePosition {
                    get; set;
                }

                [DisplayTranslationName("JournalPosition")]
                public string JournalPosition {
                    get; set;
                }
            }
            #endregion
        }

        #endregion

        #region special receipt data

        private struct OtherPayment {
            public string value;
            public string name;
            public bool IsActive {
                get {
                    return !string.IsNullOrEmpty(value);
                }
            }

            public OtherPayment(string name, string value) {
                this.name = name;
                this.value = value;
            }

            public override string ToString() {
                if(string.IsNullOrEmpty(value)) {
                    return "<null>";
                }
                return string.Format("{0} {1}", value, name);
            }
        }

        private struct ForeignPay {
            public string value;
            public string name;
            public string rate;
            public string main;
            public bool HasValue {
                get {
                    return !string.IsNullOrEmpty(value);
                }
            }

            public override string ToString() {
                if(HasValue) {
                    return string.Format("{0} {1} [rate: {2}; recalculated: {3}]", value, name, rate, main);
                }
                return "<null>";
            }
        }

        private struct Payment {
            public string cash;
            public string card;
            public string chegue;
            public ForeignPay foreign;
            public List<OtherPayment> other;

            public bool IsActive {
                get {
                    if(!string.IsNullOrEmpty(cash)) {
                        return true;
                    }
                    if(!string.IsNullOrEmpty(card)) {
                        return true;
                    }
                    if(!string.IsNullOrEmpty(chegue)) {
                        return true;
                    }
                    if(!string.IsNullOrEmpty(foreign.main)) {
                        return true;
                    }
                    if(other != null) {
                        foreach(OtherPayment oValue in other) {
                            if(oValue.IsActive) {
                                return true;
                            }
                        }
                    }
                    return false;
                }
            }

            public override string ToString() {
                StringBuilder sb = new StringBuilder(256);
                if(!string.IsNullOrEmpty(cash)) {
                    sb.Append("Cash: ").Append(cash);
                }
                if(!string.IsNullOrEmpty(card)) {
                    if(sb.Length > 0) {
                        sb.Append(", ");
                    }
                    sb.Append("Card: ").Append(card);
                }
                if(!string.IsNullOrEmpty(chegue)) {
                    if(sb.Length > 0) {
                        sb.Append(", ");
                    }
                    sb.Append("Chegue: ").Append(chegue);
                }
                if(foreign.HasValue) {
                    if(sb.Length > 0) {
                        sb.Append(", ");
                    }
                    sb.Append(foreign);
                }

                if(other != null) {
                    foreach(OtherPayment oValue in other) {
                        if(!string.IsNullOrEmpty(oValue.value)) {
                            if(sb.Length > 0) {
                                sb.Append(", ");
                            }
                            if(!string.IsNullOrEmpty(oValue.name)) {
                                sb.Append(oValue.name).Append(": ");
                            } else {
                                sb.Append("???: ");
                            }
                            sb.Append(oValue.value);
                        }
                    }
                }
                if(sb.Length == 0) {
                    sb.Append("<null>");
                }
                return sb.ToString();
            }
        }
        #endregion

        #region helper types

        private interface IMainCurrency {
            string Name {
                get;
            }
        }

        private enum eXmlVersion {
            Unknown = 0,
            Version1 = 1,
            Version2 = 2,
        }

        #endregion
    }
}

/*
 * Holds every user-visible text of the application, each starting as an English default in a field
 * initializer. The static constructor runs on first access and may replace each default with a
 * non-empty entry from a language file beside the executable. Each default the file does not
 * override is recorded in buildInTexts under a lower-cased key. Later, Translate labels controls
 * and menu items by asking the file first and buildInTexts second. LangFalback wraps the file, and
 * if opening the file throws, lookups fall back to the recorded defaults or to the key itself.
 */
using System;

using System.Collections.Generic;
using System.Collections;

using System.Windows.Forms;

using Telbetec.Utils;

namespace Telbetec.Translations
{
    static class MyLang
    {
        /// <summary>
        /// Default texts keyed by lower-cased name. Entries are added only through AddTranslation,
        /// so this stays null until AddTranslation first runs. Its null initializer runs before the
        /// static constructor body, because static field initializers always precede it.
        /// </summary>
        public static Dictionary<string, string> buildInTexts = null;

        /// <summary>
        /// Wraps the language file as an IMyValues lookup. Missing entries fall back to
        /// buildInTexts and then to the key itself. When no file is loaded, it also serves as an
        /// empty enumerator.
        /// </summary>
        private class LangFalback : IMyValues, IEnumerator<KeyValuePair<string, string>>
        {
            /// <summary>
            /// Null when opening the language file threw; every member checks it before use.
            /// </summary>
            IMyValues src;
            public LangFalback()
            {
                // Any exception from MyCfg is swallowed. If a failure escaped the static
                // constructor of MyLang, every later access to the class would throw
                // TypeInitializationException.
                try
                {
                    src = new MyCfg("%apppath%\\%appname%.lang");
                }
                catch
                {
                    src = null;
                }
            }

            #region IMySubst Members

            /// <summary>
            /// Lookup order: a non-empty file value wins, then the lower-cased key in buildInTexts,
            /// then the key unchanged. Example: with no file and buildInTexts holding datanote
            /// mapped to Note, this["DataNote"] returns Note, while this["Missing"] returns
            /// Missing.
            /// </summary>
            public string this[string key]
            {
                get
                {
                    if (src != null)
                    {
                        string val = src[key];
                        // An empty entry in the file counts as absent, so it cannot replace a
                        // default with an empty text.
                        if (!string.IsNullOrEmpty(val)) return val;
                    }
                    if ((buildInTexts != null) && (!string.IsNullOrEmpty(key)))
                    {
                        string lowerKey = key.ToLower();
                        if (buildInTexts.ContainsKey(lowerKey)) return buildInTexts[lowerKey];
                        // An unknown name comes back as the key itself, which leaves a missing
                        // translation visible as its key.
                        return key;
                    }
                    return key;
                }
            }

            /// <summary>
            /// True only for keys with a non-empty value in the file. Defaults in buildInTexts do
            /// not count, which lets TranslateStr and Translate tell a file override apart from a
            /// fallback.
            /// </summary>
            public bool Contains(string key)
            {
                if (src == null) return false;
                if (!src.Contains(key)) return false;
                string val = src[key];
                return !string.IsNullOrEmpty(val);
            }

            #endregion

            #region IEnumerable<KeyValuePair<string, string>> Members

            /// <summary>
            /// Without a file, returns this object, whose MoveNext always returns false.
            /// Enumeration then yields nothing instead of failing on the null source.
            /// </summary>
            public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
            {
                if (src == null) return this;
                return src.GetEnumerator();
            }

            #endregion

            #region IEnumerable Members

            IEnumerator IEnumerable.GetEnumerator()
            {
                return this.GetEnumerator();
            }

            #endregion

            #region IEnumerator<KeyValuePair<string,string>> Members

            /// <summary>
            /// Never read in practice, since MoveNext never succeeds; it returns a default pair.
            /// </summary>
            KeyValuePair<string, string> IEnumerator<KeyValuePair<string, string>>.Current
            {
                get { return new KeyValuePair<string, string>(); }
            }

            #endregion

            #region IDisposable Members

            void IDisposable.Dispose()
            {
            }

            #endregion

            #region IEnumerator Members

            object IEnumerator.Current
            {
                get { return null; }
            }

            bool IEnumerator.MoveNext()
            {
                return false;
            }

            void IEnumerator.Reset()
            {
            }

            #endregion
        }

        /// <summary>
        /// Runs once, on first access to MyLang, after every field initializer has set its English
        /// default. Each TranslateStr call receives the field's current default and writes back the
        /// file's text if there is one. The readonly fields can be reassigned only because this is
        /// the static constructor.
        /// </summary>
        static MyLang()
        {
            // Must come first, because TranslateStr reads Language.
            Language = new LangFalback();

            // The file key here is MainCaption, not the field name, so a language file must use
            // MainCaption to rename the application.
            ApplicationName = TranslateStr("MainCaption", ApplicationName);

            Error = TranslateStr("Error", Error);
            Date = TranslateStr("Date", Date);
            Time = TranslateStr("Time", Time);
            Rounding = TranslateStr("Rounding", Rounding);
            ExportFilter = TranslateStr("ExportFilter", ExportFilter);

            // Also used as the message of GetReceiptException, so that exception picks up the
            // translated text.
            GetReceiptException = TranslateStr("GetReceiptException", GetReceiptException);
            InvalidXmlData = TranslateStr("InvalidXmlData", InvalidXmlData);

            Sale = TranslateStr("Sale", Sale);
            Void = TranslateStr("Void", Void);
            PolicyDiscount = TranslateStr("PolicyDiscount", PolicyDiscount);
            PolicyDiscountVoid = TranslateStr("PolicyDiscountVoid", PolicyDiscountVoid);
            NonPolicyDiscount = TranslateStr("NonPolicyDiscount", NonPolicyDiscount);
            NonPolicyDiscountVoid = TranslateStr("NonPolicyDiscountVoid", NonPolicyDiscountVoid);
            Surcharge = TranslateStr("Surcharge", Surcharge);
            SurchargeVoid = TranslateStr("SurchargeVoid", SurchargeVoid);
            Repurchase = TranslateStr("Repurchase", Repurchase);
            RepurchaseVoid = TranslateStr("RepurchaseVoid", RepurchaseVoid);
            UnknownItemOperation = TranslateStr("UnknownItemOperation", UnknownItemOperation);

            Close = TranslateStr("Close", Close);
            Abort = TranslateStr("Abort", Abort);
            Progress = TranslateStr("Progress", Progress);

            Receipt = TranslateStr("Receipt", Receipt);
            VoidReceipt = TranslateStr("VoidReceipt", VoidReceipt);
            RefundReceipt = TranslateStr("RefundReceipt", RefundReceipt);
            RepurchaseReturnablePacksReceipt = TranslateStr("RepurchaseReturnablePacksReceipt", RepurchaseReturnablePacksReceipt);
            Report = TranslateStr("Report", Report);

            SelectFolder = TranslateStr("SelectFolder", SelectFolder);
            JournalFiles = TranslateStr("JournalFiles", JournalFiles);
            // The file key is DataInterrupted, not the field name.
            Interrupted = TranslateStr("DataInterrupted", Interrupted);

            ValueNotFound = TranslateStr("ValueNotFound", ValueNotFound);
            SearchDlg = TranslateStr("SearchDlg", SearchDlg);

            TaxSum = TranslateStr("TaxSum", TaxSum);

            // These three use the keys NaN_Value, PosInf_Value and NegInf_Value, which differ from
            // their field names.
            NumValue_NaN = TranslateStr("NaN_Value", NumValue_NaN);
            NumValue_PosInf = TranslateStr("PosInf_Value", NumValue_PosInf);
            NumValue_NegInf = TranslateStr("NegInf_Value", NumValue_NegInf);

            MainCurrencyCash = TranslateStr("MainCurrencyCash", MainCurrencyCash);
            MainCurrencyCard = TranslateStr("MainCurrencyCard", MainCurrencyCard);
            MainCurrencyOther = TranslateStr("MainCurrencyOther", MainCurrencyOther);
            OtherCurrency = TranslateStr("OtherCurrency", OtherCurrency);
            OtherCurrencyAmount = TranslateStr("OtherCurrencyAmount", OtherCurrencyAmount);
            OtherCurrencyName = TranslateStr("OtherCurrencyName", OtherCurrencyName);
            OtherCurrencyRate = TranslateStr("OtherCurrencyRate", OtherCurrencyRate);
            OtherCurrencyLocalAmount = TranslateStr("OtherCurrencyLocalAmount", OtherCurrencyLocalAmount);

            PaymentSum = TranslateStr("PaymentSum", PaymentSum);
            ReturnedSum = TranslateStr("ReturnedSum", ReturnedSum);
            CurrencyFormat = TranslateStr("CurrencyFormat", CurrencyFormat);


            CashIn = TranslateStr("CashIn", CashIn);
            CashOut = TranslateStr("CashOut", CashOut);

            CashExhange = TranslateStr("CashExhange", CashExhange);
            DayOpened = TranslateStr("DayOpened", DayOpened);

            ReportDailyGross = TranslateStr("ReportDailyGross", ReportDailyGross);
            ReportDailySurcharge = TranslateStr("ReportDailySurcharge", ReportDailySurcharge);
            ReportDailyVoid = TranslateStr("ReportDailyVoid", ReportDailyVoid);
            ReportDailyDiscount = TranslateStr("ReportDailyDiscount", ReportDailyDiscount);
            ReportDailyReturned = TranslateStr("ReportDailyReturned", ReportDailyReturned);
            ReportDailyCount = TranslateStr("ReportDailyCount", ReportDailyCount);
            ReportDailyReceiptCount = TranslateStr("ReportDailyReceiptCount", ReportDailyReceiptCount);
            ReportDailyReceiptInvoiceCount = TranslateStr("ReportDailyReceiptInvoiceCount", ReportDailyReceiptInvoiceCount);
            ReportDailySimpleInvoiceCount = TranslateStr("ReportDailySimpleInvoiceCount", ReportDailySimpleInvoiceCount);
            ReportDailyRefundCount = TranslateStr("ReportDailyRefundCount", ReportDailyRefundCount);
            ReportDailyVoidReceiptCount = TranslateStr("ReportDailyVoidReceiptCount", ReportDailyVoidReceiptCount);
            ReportDailyVoidReceiptPositiveValue = TranslateStr("ReportDailyVoidReceiptPositiveValue", ReportDailyVoidReceiptPositiveValue);
            ReportDailyRefundPositiveValue = TranslateStr("ReportDailyRefundPositiveValue", ReportDailyRefundPositiveValue);
            ReportDailyCumulativeTurnoverValue = TranslateStr("ReportDailyCumulativeTurnoverValue", ReportDailyCumulativeTurnoverValue);

            DrawerReport = TranslateStr("DrawerReport", DrawerReport);
            DrawerCashInAmount = TranslateStr("DrawerCashInAmount", DrawerCashInAmount);
            DrawerCashOutAmount = TranslateStr("DrawerCashOutAmount", DrawerCashOutAmount);
            DrawerCashAmountNoRound = TranslateStr("DrawerCashAmountNoRound", DrawerCashAmountNoRound);
            DrawerRounding = TranslateStr("DrawerRounding", DrawerRounding);
            DrawerCashAmountRounded = TranslateStr("DrawerCashAmountRounded", DrawerCashAmountRounded);
            DrawerForeignCurrency = TranslateStr("DrawerForeignCurrency", DrawerForeignCurrency);
            DrawerForeignCurrencyRate = TranslateStr("DrawerForeignCurrencyRate", DrawerForeignCurrencyRate);
            DrawerRecalculatedForeignCurrency = TranslateStr("DrawerRecalculatedForeignCurrency", DrawerRecalculatedForeignCurrency);
            DrawerCardAmount = TranslateStr("DrawerCardAmount", DrawerCardAmount);
            DrawerOtherAmount = TranslateStr("DrawerOtherAmount", DrawerOtherAmount);
            DrawerReturnedForeignAmount = TranslateStr("DrawerReturnedForeignAmount", DrawerReturnedForeignAmount);
            DrawerReturnedBankAmount = TranslateStr("DrawerReturnedBankAmount", DrawerReturnedBankAmount);
            DrawerReturnedOther = TranslateStr("DrawerReturnedOther", DrawerReturnedOther);

            DrawerInitialStatePrefix = TranslateStr("DrawerInitialStatePrefix", DrawerInitialStatePrefix);
            DrawerSaleStatePrefix = TranslateStr("DrawerSaleStatePrefix", DrawerSaleStatePrefix);
            DrawerCurrentStatePrefix = TranslateStr("DrawerCurrentStatePrefix", DrawerCurrentStatePrefix);

            DrawerMainCashAmount = TranslateStr("DrawerMainCashAmount", DrawerMainCashAmount);
            DrawerBankCardAmount = TranslateStr("DrawerBankCardAmount", DrawerBankCardAmount);

            // These texts have no field of their own and are stored in buildInTexts
            // unconditionally, for Translate and the LangFalback indexer to use. A file value for
            // the same key still wins, because both look in the file before buildInTexts.
            AddTranslation("DataNote", "Note");
            AddTranslation("DataAmount", "Amount");
            AddTranslation("DataTab", "Data");
            AddTranslation("ItemsTab", "Items");
        }

        /// <summary>
        /// English defaults. The static constructor may replace each field listed in it once the
        /// initializers have run.
        /// </summary>
        public static readonly string Error = "Error";
        public static readonly string Date = "Date";
        public static readonly string Time = "Time";
        public static readonly string Rounding = "Rounding";
        public static readonly string ExportFilter = "Tab separated data (Excell)";

        public static readonly string GetReceiptException = "An unknown error occured during the reconstruction of receipt text.";
        public static readonly string InvalidXmlData = "Invalid XML journal data!";

        public static readonly string Sale = "Sale";
        public static readonly string Void = "Void";
        public static readonly string PolicyDiscount = "Pol. disc.";
        public static readonly string PolicyDiscountVoid = "Pol. disc. void";
        public static readonly string NonPolicyDiscount = "Non-pol. disc.";
        public static readonly string NonPolicyDiscountVoid = "Non-pol. disc. void";
        public static readonly string Surcharge = "Surcharge";
        public static readonly string SurchargeVoid = "Surcharge void";
        public static readonly string Repurchase = "Repurchase";
        public static readonly string RepurchaseVoid = "Repurchase void";
        public static readonly string UnknownItemOperation = "???";

        public static readonly string Close = "Close";
        public static readonly string Abort = "Abort";
        public static readonly string ApplicationName = "Telbetec Journal Analyser (HU)";
        public static readonly string Progress = "Processing: {0}";
        
        public static readonly string Receipt = "Receipt";
        public static readonly string VoidReceipt = "Void receipt";
        public static readonly string RefundReceipt = "Refund receipt";
        public static readonly string RepurchaseReturnablePacksReceipt = "Ret.pack.repurchase";
        public static readonly string Report = "Report";

        public static readonly string SelectFolder = "Select folder with journal files.";
        public static readonly string JournalFiles = "Journal files";
        public static readonly string Interrupted = "Interrupted";

        public static readonly string ValueNotFound = "Not found";
        public static readonly string SearchDlg = "Search...";

        public static readonly string TaxSum = "Sum";

        /// <summary>
        /// Has the same default text as Error but its own key, NaN_Value, so the two can be
        /// translated differently.
        /// </summary>
        public static readonly string NumValue_NaN = "Error";
        public static readonly string NumValue_PosInf = "Overflow";
        public static readonly string NumValue_NegInf = "Underflow";

        public static readonly string MainCurrencyCash = "Cash payment";
        public static readonly string MainCurrencyCard = "Card payment";
        public static readonly string MainCurrencyOther = "Other payment";
        public static readonly string OtherCurrency = "Foreign currency payment";
        public static readonly string OtherCurrencyAmount = " - amount";
        public static readonly string OtherCurrencyName = " - name";
        public static readonly string OtherCurrencyRate = " - rate";
        public static readonly string OtherCurrencyLocalAmount = " - converted";

        /// <summary>
        /// Set once in the static constructor and not null afterwards, since LangFalback catches
        /// its own load failure.
        /// </summary>
        public static IMyValues Language { get; private set; }

        /// <summary>
        /// Returns the file's value when it has a non-empty one. Otherwise it records orgValue as
        /// the default for name and returns it. A file hit is not copied into buildInTexts.
        /// Example: with no file, TranslateStr("Sale", "Sale") stores sale mapped to Sale and
        /// returns Sale.
        /// </summary>
        private static string TranslateStr(string name, string orgValue)
        {
            if (Language.Contains(name)) return Language[name];
            AddTranslation(name, orgValue);
            return orgValue;
        }

        /// <summary>
        /// Keys are lower-cased so lookups through buildInTexts ignore case. A repeated name
        /// overwrites the earlier value, a null or empty name is ignored, and the dictionary is
        /// created on first use.
        /// </summary>
        private static void AddTranslation(string name, string value)
        {
            if (string.IsNullOrEmpty(name)) return;
            name = name.ToLower();
            if(buildInTexts==null) buildInTexts = new Dictionary<string, string>();
            if (buildInTexts.ContainsKey(name)) buildInTexts[name] = value;
            else buildInTexts.Add(name, value);
        }

        /// <summary>
        /// Sets ctrl.Text from the file if it has a non-empty value for name, else from
        /// buildInTexts. If neither knows the name, the control keeps its current Text, whereas the
        /// indexer would return the name itself.
        /// </summary>
        public static void Translate(Control ctrl, string name)
        {
            if (Language.Contains(name))
            {
                ctrl.Text = Language[name];
                return;
            }
            // Guards the ToLower call below against a null name and the lookup against a
            // dictionary that was never created.
            if ((buildInTexts == null) || string.IsNullOrEmpty(name)) return;
            name = name.ToLower();
            if (buildInTexts.ContainsKey(name)) ctrl.Text = buildInTexts[name];
        }

        /// <summary>
        /// Same lookup order as the Control overload, applied to a menu or toolbar item, which
        /// leaves its Text unchanged when no text is found.
        /// </summary>
        public static void Translate(ToolStripItem menu, string name)
        {
            if (Language.Contains(name))
            {
                menu.Text = Language[name];
                return;
            }
            if ((buildInTexts == null) || string.IsNullOrEmpty(name)) return;
            name = name.ToLower();
            if (buildInTexts.ContainsKey(name)) menu.Text = buildInTexts[name];
        }

        public static readonly string PaymentSum = "Paid value";
        public static readonly string ReturnedSum = "Returned value";
        /// <summary>
        /// The two placeholders may swap order in a translation, since the whole string is
        /// replaced.
        /// </summary>
        public static readonly string CurrencyFormat = "{1} {0}";

        public static readonly string ReportDailyGross = "Gross";
        public static readonly string ReportDailySurcharge = "Surcharge";
        public static readonly string ReportDailyVoid = "Void";
        public static readonly string ReportDailyDiscount = "Discount";
        public static readonly string ReportDailyReturned = "Returned";
        public static readonly string ReportDailyCount = "Count";
        public static readonly string ReportDailyReceiptCount = "Count of receipts";
        public static readonly string ReportDailyReceiptInvoiceCount = "Count of receipts and invoices";
        public static readonly string ReportDailySimpleInvoiceCount = "Count of simple invoices";
        public static readonly string ReportDailyRefundCount = "Refund receipts count";
        public static readonly string ReportDailyVoidReceiptCount = "Void receipts count";
        public static readonly string ReportDailyVoidReceiptPositiveValue = "Positive value of void receipts";
        public static readonly string ReportDailyRefundPositiveValue = "Positive value of refund receipts";
        public static readonly string ReportDailyCumulativeTurnoverValue = "Cumulative turnover";

        /// <summary>
        /// CashIn and CashOut share their default texts with DrawerCashInAmount and
        /// DrawerCashOutAmount but have separate keys, so each can be translated on its own.
        /// </summary>
        public static readonly string CashIn = "RA";
        public static readonly string CashOut = "PO";

        public static readonly string CashExhange = "Cash exchange";
        public static readonly string DayOpened = "New day";

        public static readonly string DrawerReport = "Drawer";
        public static readonly string DrawerCashInAmount = "RA";
        public static readonly string DrawerCashOutAmount = "PO";
        public static readonly string DrawerCashAmountNoRound = "Cash (no rounding)";
        public static readonly string DrawerRounding = "Rounding";
        public static readonly string DrawerCashAmountRounded = "Cash (with rounding)";
        public static readonly string DrawerForeignCurrency = "Foreign currency";
        public static readonly string DrawerForeignCurrencyRate = "Foreign currency rate";
        public static readonly string DrawerRecalculatedForeignCurrency = "Recalculated foreign currency value";
        public static readonly string DrawerCardAmount = "Card amount";
        public static readonly string DrawerOtherAmount = "Other amount";
        public static readonly string DrawerReturnedForeignAmount = "Returned - foreign curr.";
        public static readonly string DrawerReturnedBankAmount = "Returned - bank";
        public static readonly string DrawerReturnedOther = "Returned - other";

        public static readonly string DrawerInitialStatePrefix = "Initial state";
        public static readonly string DrawerSaleStatePrefix = "Sale state";
        public static readonly string DrawerCurrentStatePrefix = "Current state";

        public static readonly string DrawerMainCashAmount = "Cash";
        public static readonly string DrawerBankCardAmount = "Card";
        /// <summary>
        /// Version, Framework and Contact are not reassigned in the static constructor, so they
        /// keep these texts whatever the language file holds.
        /// </summary>
        public static readonly string Version = "Version";
        public static readonly string Framework = "Framework";
        public static readonly string Contact = "Contact:\n      info@vendor.example";
    }
}

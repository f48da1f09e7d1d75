/*
 * Loads the sample journals through JournalData and checks each document type's properties and
 * rebuilt receipt text. The types covered are sales, voids, refunds, reports, drawer reports, day
 * openings and cash movements, in schema 2.0 and, where they differ, in schema 1.0. Documents are
 * picked by their time of day, and receipt lines are compared as runs of consecutive lines.
 */
using System.Collections.Generic;
using System.Linq;
using Telbetec.JournalAnalyserHU.JrnData;
using Telbetec.Translations;
using Xunit;

namespace Telbetec.JournalAnalyserHU.Tests
{
	/// <summary>
	/// The rules of JournalData that the main window shows, on the sample journals.
	/// </summary>
	public class ParserTests : ProgramFolder
	{
		private static IJrnItemsList Document(string file, string time)
		{
			// Single throws when no document, or more than one, in the file has that time, so each
			// time used below must be unique within its sample.
			return Load(file).Single(document => document.Date.ToString("HH:mm:ss") == time);
		}

		private static string[] Receipt(string file, string time)
		{
			return Lines(Document(file, time).GetReceipt());
		}

		/// <summary>
		/// Asserts that the receipt holds the expected lines one after another.
		/// </summary>
		private static void AssertLinesFrom(string[] expected, string[] receipt)
		{
			// Only the first occurrence of the first expected line is taken as the start. If that
			// line appears earlier elsewhere, the run check fails even when a later run would
			// match.
			var start = System.Array.FindIndex(receipt, line => line == expected[0]);
			Assert.True(start >= 0, expected[0]);
			// Near the end of the receipt, Skip and Take return fewer lines than expected, which
			// also fails the equality.
			Assert.Equal(expected, receipt.Skip(start).Take(expected.Length));
		}

		[Fact]
		public void SaleReceiptPrintsVoidedLinesAndEachPayment()
		{
			var receipt = Receipt(SampleV2, "09:10:00");
			// In schema 2.0 the SZTORNÓ line is followed directly by the voided item with its
			// negative amount. The weighed item below prints its quantity and unit price on an
			// indented line of its own.
			AssertLinesFrom(new[] { "SZTORNÓ", "TEJ 2,8%                -399" }, receipt);
			AssertLinesFrom(new[] { "ALMA                     900", "B", "   1,5 kg x 600 Ft/kg" }, receipt);
			AssertLinesFrom(new[] { "KÉSZPÉNZ            1 000 Ft", "BANKKÁRTYA:           800 Ft" }, receipt);
			Assert.Contains("NYUGTASZÁM:       0002/00002", receipt);
			Assert.DoesNotContain(receipt, line => line.StartsWith("ÖSSZESEN"));
			// Schema 1.0 prints a voided line, SZTORNÓ, then the line with its sign flipped.
			AssertLinesFrom(new[] { "TEJ                      399", "B", "   1 x 399 Ft", "SZTORNÓ", "TEJ                     -399" }, Receipt(SampleV1, "09:00:00"));
		}

		[Fact]
		public void VoidAndRefundReceiptsPrintTheirOriginalReasonAndNumberWithTheAPNumber()
		{
			var voidReceipt = Document(SampleV2, "11:00:00");
			Assert.Equal(MyLang.VoidReceipt, voidReceipt.TypeName);
			// The void receipt's item reports the Void operation, while the refund's item below
			// reports Sale; each document is listed under its own type name.
			Assert.Equal(MyLang.Void, ((IReceiptItem)voidReceipt.Data[0]).Operation);
			var lines = Lines(voidReceipt.GetReceipt());
			// The original document's date, type and number are printed over four lines, with the
			// heading split across the first two.
			AssertLinesFrom(new[] { "EREDETI BIZONYLAT KELTE,", "TÍPUSA, SZÁMA:", "2026.12.01. NYUGTA", "0002/00003" }, lines);
			AssertLinesFrom(new[] { "SZTORNÓ", "FEHÉR KENYÉR             450" }, lines);
			AssertLinesFrom(new[] { "VEVŐ RÉSZÉRE KIFIZETVE:", "KÉSZPÉNZ             -450 Ft" }, lines);
			Assert.Contains("SZTORNÓ OKA: ÜGYFÉL ELÁLLÁSA", lines);
			AssertLinesFrom(new[] { "BIZONYLATSZÁM:", "        0002/A12345678/00004" }, lines);

			var refund = Document(SampleV2, "12:00:00");
			Assert.Equal(MyLang.RefundReceipt, refund.TypeName);
			Assert.Equal(MyLang.Sale, ((IReceiptItem)refund.Data[0]).Operation);
			lines = Lines(refund.GetReceipt());
			AssertLinesFrom(new[] { "VEVŐ:", "----------------------------" }, lines);
			Assert.Contains("VISSZÁRU OKA:      HIBÁS ÁRU", lines);
			AssertLinesFrom(new[] { "BIZONYLATSZÁM:", "        0002/A12345678/00005" }, lines);
		}

		[Fact]
		public void ReportsSumTheirTaxGroupsAndPrintOnlyInSchema2()
		{
			var report = Document(SampleV2, "20:00:00");
			// The report amount equals its only tax group here, B 27% with 1 200, while the daily
			// turnover line below is larger.
			Assert.Equal("1 200", report.Amount);
			var lines = Lines(report.GetReceipt());
			Assert.Equal("---NAPI FORGALMI JELENTÉS---", lines[0]);
			Assert.Contains("ZÁRÁS SORSZÁMA             2", lines);
			Assert.Contains("B 27%                  1 200", lines);
			Assert.Contains("NAPI FORGALOM:         2 250", lines);
			AssertLinesFrom(new[] { "EGYSZERŰSÍTETT SZÁMLÁK", "SZÁMA                      0" }, lines);

			var oldReport = Document(SampleV1, "20:00:00");
			// A schema 1.0 report rebuilds no receipt text, so its content is checked through the
			// named values, where the tax sum follows the group rows.
			Assert.Null(oldReport.GetReceipt());
			var values = oldReport.Data.Cast<INamedValue>().ToList();
			Assert.Equal(new[] { "B 27%", MyLang.TaxSum }, values.Take(2).Select(value => value.Name));
			Assert.Equal("900", values[1].Value);
		}

		[Fact]
		public void DrawerReportsPrintTheCurrentStateOrListTheAmountWithRounding()
		{
			var lines = Receipt(SampleV2, "19:00:00");
			Assert.Equal(new[] { "   NEM ADÓÜGYI BIZONYLAT", "------------ X -------------", "      PÉNZTÁRJELENTÉS" }, lines.Take(3));
			AssertLinesFrom(new[] { "NAPI ELADÁS            1 200", "NYITÓ KÉSZLET         20 000" }, lines);
			AssertLinesFrom(new[] { "KÉSZPÉNZ:             23 400", "BANKKÁRTYA:              800" }, lines);

			var oldReport = Document(SampleV1, "19:00:00");
			Assert.Equal(MyLang.DrawerReport, oldReport.TypeName);
			// The schema 1.0 drawer report has no receipt text. Its amount is shown ungrouped,
			// with a second figure in brackets.
			Assert.Equal("23900 (0)", oldReport.Amount);
			Assert.Null(oldReport.GetReceipt());
		}

		[Fact]
		public void DayOpeningsPrintTheOpeningCashOrTakeTheFollowingDocumentsPositions()
		{
			var lines = Receipt(SampleV2, "08:00:00");
			Assert.Equal(new[] { "------  NAPNYITÁS  ------", "", "0002", "", "NYITÓ PÉNZKÉSZLET ADATAI", "", "KÉSZPÉNZ              20 000" }, lines.Take(7));

			var opening = Document(SampleV1, "08:00:00");
			Assert.Equal(eJrnItemType.OpenDay, opening.Type);
			Assert.Equal("20 000", opening.Amount);
			// The schema 1.0 opening has no receipt; its file position "1 (2)" carries a second
			// number in brackets, as the test name describes.
			Assert.Equal("1 (2)", ((ISimpleDetails)opening.GetDetails()).FilePosition);
		}

		[Fact]
		public void CashMovementsTakeTheirDirectionFromTheReasonCode()
		{
			var cashIn = Document(SampleV2, "08:05:00");
			Assert.Equal(eJrnItemType.CashIn, cashIn.Type);
			var lines = Lines(cashIn.GetReceipt());
			// The direction word under the title comes from the reason code, as does the reason
			// text checked in the next assert.
			Assert.Equal(new[] { "--- PÉNZMOZGÁS BIZONYLAT ---", "", "         BEFIZETÉS", "BEVÉT                  5 000" }, lines.Take(4));
			AssertLinesFrom(new[] { "BEVÉT OKA", "VÁLTÓPÉNZ BEVITEL" }, lines);

			var cashOut = Document(SampleV2, "18:00:00");
			Assert.Equal(MyLang.CashOut, cashOut.TypeName);
			lines = Lines(cashOut.GetReceipt());
			AssertLinesFrom(new[] { "KÉSZPÉNZ", "KIVÉT                 -2 000" }, lines);
			AssertLinesFrom(new[] { "KIVÉT OKA", "PÉNZTÁROS LEVÉTEL" }, lines);

			var documents = new List<IJrnItemsList> { Document(SampleV1, "10:00:00"), Document(SampleV1, "17:00:00") };
			// Schema 1.0 cash movements are also typed from the reason code. Both amounts are
			// shown unsigned, while the schema 2.0 cash-out receipt prints -2 000.
			Assert.Equal(new[] { eJrnItemType.CashIn, eJrnItemType.CashOut }, documents.Select(document => document.Type).ToArray());
			Assert.Equal(new[] { "5 000", "2 000" }, documents.Select(document => document.Amount));
			Assert.All(documents, document => Assert.Null(document.GetReceipt()));
		}
	}
}

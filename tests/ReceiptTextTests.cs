/*
 * Rebuilds receipts from single-document schema 2.0 journals, or from the second sample, and
 * compares single lines or short runs with exact expected text. The last test reads language file
 * keys through MyLang.
 */
using System.Linq;
using Telbetec.Translations;
using Xunit;

namespace Telbetec.JournalAnalyserHU.Tests
{
	/// <summary>
	/// Receipt lines that were printed wrong, and the language file keys that were not read.
	/// </summary>
	public class ReceiptTextTests : ProgramFolder
	{
		private static string[] Receipt(string rows, int index = 0)
		{
			// Each call writes and parses a new journal file; index picks a document from the
			// loaded list.
			return Lines(Load(Journal("2.0", rows))[index].GetReceipt());
		}

		[Fact]
		public void CentredTitlesAreExactly28CharactersWide()
		{
			var voidReceipt = Lines(Load(SampleV2).Single(document => document.TypeName == MyLang.VoidReceipt).GetReceipt());
			Assert.Equal(" --- SZTORNÓ BIZONYLAT ---- ", voidReceipt[0]);
			// Both the leading and the trailing spaces count toward the 28 characters, so a
			// trimmed comparison would not hold.
			Assert.Equal(2, voidReceipt.Count(line => line == voidReceipt[0]));
			var returnablePacks = Receipt("<VBN><DTS>2026-12-02T11:00:00</DTS><VDB>GJ</VDB><VBS>0003/00002</VBS>"
				+ "<ITL><NA>REKESZ</NA><UN>500</UN><QY>1</QY><SU>-500</SU><VC>E</VC><TY>g</TY></ITL>"
				+ "<SUM>-500</SUM><DRC><FE1>-500</FE1></DRC></VBN>");
			Assert.Equal(" <<<<  GÖNGYÖLEGJEGY  >>>>> ", returnablePacks[1]);
		}

		[Fact]
		public void ForeignCurrencyPaymentKeepsTheForintAmountsZerosAndDropsAZeroFraction()
		{
			const string receipt = "<NYN><DTS>2026-12-02T10:0{0}:00</DTS><NSZ>0003/0000{0}</NSZ>"
				+ "<ITL><NA>SZUVENIR</NA><UN>8000</UN><QY>1</QY><SU>8000</SU><VC>C</VC><TY></TY></ITL><SUM>8000</SUM>"
				+ "<DRC><FE1>200</FE1><FEV><CAM>20,00</CAM><CTY>EUR</CTY><CRA>390</CRA><CFT>{1}</CFT></FEV></DRC></NYN>";
			// The two receipts differ only in the forint amount, 7800 against 7800,00. Both must
			// print 7 800 Ft, so a zero fraction is dropped.
			var rows = string.Format(receipt, 1, "7800") + string.Format(receipt, 2, "7800,00");
			for (var index = 0; index < 2; index++)
			{
				var lines = Receipt(rows, index);
				Assert.Contains("KÉSZPÉNZ: 20,00 EUR 7 800 Ft", lines);
				Assert.Contains("ÁRFOLYAM:         390 Ft/EUR", lines);
			}
		}

		[Fact]
		public void AdjustmentsAfterASubtotalPrintTheirSum()
		{
			var lines = Receipt("<NYN><DTS>2026-12-02T12:00:00</DTS><NSZ>0003/00004</NSZ><ITL>"
				+ "<NA>KABAT</NA><UN>5490</UN><QY>1</QY><SU>5490</SU><VC>B</VC><TY></TY>"
				+ "<NA>KONYV</NA><UN>1205</UN><QY>1</QY><SU>1205</SU><VC>C</VC><TY></TY>"
				+ "<NA>KEDVEZMENY 20%</NA><SU>-1098</SU><VC>B</VC><TY>k</TY>"
				+ "<NA>KEDVEZMENY 20%</NA><SU>-241</SU><VC>C</VC><TY>k</TY>"
				+ "</ITL><ZQQ>SBTL2=RESZOSSZEG 6 695</ZQQ><SUM>5356</SUM><DRC><FE1>5356</FE1></DRC></NYN>");
			// The discounts -1 098 and -241 sum to -1 339, printed after the subtotal line. The
			// name's last word shares a line with the sum, padded to 28 characters (3 + 25), and
			// each tax group line is padded the same way (1 + 27).
			Assert.Equal(new[] { "RESZOSSZEG             6 695", "KEDVEZMENY", "20%" + "-1 339".PadLeft(25), "B" + "-1 098".PadLeft(27), "C" + "-241".PadLeft(27) },
				lines.SkipWhile(line => !line.StartsWith("RESZOSSZEG")).Take(5));
		}

		[Fact]
		public void LanguageFileKeysGetReceiptExceptionAndSurchargeVoidChangeOnlyTheirTexts()
		{
			Assert.Equal(GetReceiptExceptionText, MyLang.GetReceiptException);
			Assert.Equal(SurchargeVoidText, MyLang.SurchargeVoid);
			// Surcharge has no line in the written language file, so it keeps its built-in text
			// under both ways of reading it.
			Assert.Equal("Surcharge", MyLang.Surcharge);
			Assert.Equal("Surcharge", MyLang.Language["Surcharge"]);
		}
	}
}

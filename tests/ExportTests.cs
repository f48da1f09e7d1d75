/*
 * Exports both sample journals from an opened main window and checks the resulting text file line
 * by line.
 */
using System;
using System.IO;
using Telbetec.Translations;
using Xunit;

namespace Telbetec.JournalAnalyserHU.Tests
{
	public class ExportTests : ProgramFolder
	{
		private static string Line(DateTime date, string type, string amount)
		{
			// Builds an expected row with the date and time as separate fields, then the type and
			// the amount, and an empty last field for the note.
			return string.Join("\t", date.ToShortDateString(), date.ToLongTimeString(), type, amount, string.Empty);
		}

		[Fact]
		public void ExportWritesAHeaderAndOneTabSeparatedLinePerDocumentWithDateAndTimeSplit()
		{
			var path = WriteFile("export.txt", string.Empty);
			using (var form = MainFormTests.Open(SampleV1, SampleV2))
			{
				form.Export(path);
			}
			var lines = File.ReadAllLines(path);
			// One header line plus the sixteen documents of the two samples (seven plus nine)
			// gives 17 lines.
			Assert.Equal(17, lines.Length);
			Assert.Equal(string.Join("\t", MyLang.Date, MyLang.Time, MyLang.Language["DataType"], MyLang.Language["DataAmount"], MyLang.Language["DataNote"]), lines[0]);
			Assert.Equal(Line(new DateTime(2026, 11, 30, 8, 0, 0), MyLang.DayOpened, "20 000"), lines[1]);
			Assert.Equal(Line(new DateTime(2026, 12, 1, 11, 0, 0), MyLang.VoidReceipt, "-450"), lines[12]);
			Assert.Equal(Line(new DateTime(2026, 12, 1, 20, 0, 0), MyLang.Report, "1 200"), lines[16]);
		}
	}
}

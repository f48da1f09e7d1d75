/*
 * Drives the main window through its controls. The tests cover loading journals from the command
 * line or from files, reporting rejected files and aborting a load. They also cover showing a
 * selected receipt's details, items, values and rebuilt text, remembering the last folder, and
 * applying the language file. The helpers open a shown form with journals loaded, select a
 * document row, reach menu items and read a grid column as strings, and controls are found by
 * name.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Telbetec.JournalAnalyserHU.JrnData;
using Telbetec.Translations;
using Telbetec.Utils;
using Xunit;

namespace Telbetec.JournalAnalyserHU.Tests
{
	public class MainFormTests : ProgramFolder
	{
		/// <summary>
		/// The empty argument list starts the form with nothing to load, and the paths are then
		/// loaded directly. The caller owns the returned form and must dispose it.
		/// </summary>
		internal static MainForm Open(params string[] paths)
		{
			var form = new MainForm(new string[0]);
			form.Show();
			form.LoadJournals(paths);
			return form;
		}

		internal static void Select(MainForm form, int row)
		{
			var list = Find<DataGridView>(form, "documentList");
			list.CurrentCell = list.Rows[row].Cells[0];
		}

		internal static ToolStripItem Menu(MainForm form, string menu, string item)
		{
			return ((ToolStripMenuItem)Find<MenuStrip>(form, "menu").Items[menu]).DropDownItems[item];
		}

		private static string[] Column(DataGridView grid, string name)
		{
			// Convert.ToString turns a null cell value into an empty string, so every row still
			// yields an entry.
			return grid.Rows.Cast<DataGridViewRow>().Select(row => Convert.ToString(row.Cells[name].Value)).ToArray();
		}

		[Fact]
		public void CommandLineFolderIsListedInDateOrderWithTypesAndAmounts()
		{
			using (var form = new MainForm(new[] { Samples }))
			{
				form.Show();
				var list = Find<DataGridView>(form, "documentList");
				// The command-line folder is not listed at once, so the test pumps window messages
				// until all sixteen sample documents appear.
				WaitFor(() => list.Rows.Count == 16);
				var dates = list.Rows.Cast<DataGridViewRow>().Select(row => (DateTime)row.Cells["Date"].Value).ToArray();
				Assert.Equal(dates.OrderBy(date => date), dates);
				Assert.Equal(new DateTime(2026, 11, 30, 8, 0, 0), dates[0]);
				var types = Column(list, "TypeName");
				var amounts = Column(list, "Amount");
				Assert.Equal(new[] { MyLang.DayOpened, "20 000" }, new[] { types[0], amounts[0] });
				Assert.Equal(new[] { MyLang.Receipt, "1 800" }, new[] { types[9], amounts[9] });
				Assert.Equal(new[] { MyLang.VoidReceipt, "-450" }, new[] { types[11], amounts[11] });
				Assert.Equal(new[] { MyLang.Report, "1 200" }, new[] { types[15], amounts[15] });
				Assert.Equal(new[] { "Date", "TypeName", "Amount", "Note" }, list.Columns.Cast<DataGridViewColumn>().Select(column => column.Name));
			}
		}

		[Fact]
		public void RejectedFilesAreReportedAndTheOthersStillLoad()
		{
			var wrongRoot = WriteFile("wrong.xml", "<JOURNAL/>");
			var notXml = WriteFile("text.xml", "not a journal");
			using (var form = Open(wrongRoot, notXml, SampleV2))
			{
				// Only the nine documents of the second sample load. The two bad files are
				// reported one per line, in the order given, in the progress window. That window
				// stays open with its button relabelled Close, and clicking it disposes the
				// window.
				Assert.Equal(9, Find<DataGridView>(form, "documentList").Rows.Count);
				var progress = form.OwnedForms.Single();
				Assert.Equal(MyLang.Error, progress.Text);
				var message = Lines(Find<Label>(progress, "message").Text);
				Assert.Equal("wrong.xml: " + MyLang.InvalidXmlData, message[0]);
				Assert.StartsWith("text.xml: ", message[1]);
				var close = Find<Button>(progress, "abort");
				Assert.Equal(MyLang.Close, close.Text);
				close.PerformClick();
				Assert.True(progress.IsDisposed);
			}
		}

		[Fact]
		public void AbortStopsLoadingBeforeTheNextFile()
		{
			using (var form = new MainForm(new string[0]))
			using (var timer = new Timer { Interval = 1 })
			{
				form.Show();
				// A Windows Forms timer ticks only while messages are pumped, so the click lands
				// while LoadJournals runs. The load stops after the first sample, leaving its
				// seven documents.
				timer.Tick += (sender, e) => Find<Button>(form.OwnedForms.Single(), "abort").PerformClick();
				timer.Start();
				// The sleep lets the 1 ms interval pass, so the first tick is due as soon as
				// loading starts pumping messages.
				System.Threading.Thread.Sleep(20);
				form.LoadJournals(new[] { SampleV1, SampleV2 });
				Assert.Equal(7, Find<DataGridView>(form, "documentList").Rows.Count);
				Assert.Empty(form.OwnedForms);
			}
		}

		[Fact]
		public void SelectingAReceiptShowsItsDetailsItemRowsNamedValuesAndReceiptText()
		{
			using (var form = Open(SampleV2))
			{
				Select(form, 2);
				Assert.Equal("00002", ((IReceiptDetails)Find<PropertyGrid>(form, "details").SelectedObject).ReceiptId);
				var items = Find<DataGridView>(form, "itemsGrid");
				Assert.Equal(new[] { "KENYÉR", "TEJ 2,8%", "ALMA" }, Column(items, "ItemName"));
				Assert.Equal(new[] { MyLang.Sale, MyLang.Void, MyLang.Sale }, Column(items, "Operation"));
				var values = Find<DataGridView>(form, "dataGrid");
				// The named values list the tax group first, then the cash and card payments, the
				// payment sum and the returned sum, in this order.
				Assert.Equal(new[] { "B 27%", MyLang.MainCurrencyCash, MyLang.MainCurrencyCard, MyLang.PaymentSum, MyLang.ReturnedSum }, Column(values, "Name"));
				Assert.Equal(new[] { "383", "1000", "800", "1000", "0" }, Column(values, "Value"));
				var receipt = Find<TextBox>(form, "receiptText").Lines;
				Assert.Contains("KÉSZPÉNZ            1 000 Ft", receipt);
				Assert.Contains("BANKKÁRTYA:           800 Ft", receipt);
				Assert.False(Find<Label>(form, "receiptError").Visible);
			}
		}

		[Fact]
		public void AReceiptThatCannotBeRebuiltShowsThePartRebuiltAndTheMessage()
		{
			// The EUR payment carries no rate or forint amount, unlike the one in
			// ReceiptTextTests. The rebuilt text still holds the item and total lines, and the
			// error label shows the language file's message.
			var journal = Journal("2.0", "<NYN><DTS>2026-12-02T09:00:00</DTS><NSZ>0003/00001</NSZ>"
				+ "<ITL><NA>KAVE</NA><UN>500</UN><QY>1</QY><SU>500</SU><VC>B</VC><TY></TY></ITL>"
				+ "<SUM>500</SUM><DRC><FEV><CAM>2,00</CAM><CTY>EUR</CTY></FEV></DRC></NYN>");
			using (var form = Open(journal))
			{
				Select(form, 0);
				var receipt = Find<TextBox>(form, "receiptText").Lines;
				Assert.Contains("KAVE                     500", receipt);
				Assert.Contains("ÖSSZESEN:             500 Ft", receipt);
				var error = Find<Label>(form, "receiptError");
				Assert.True(error.Visible);
				Assert.Equal(MyLang.GetReceiptException, error.Text);
			}
		}

		[Fact]
		public void OpenedFolderIsRememberedInTheConfigurationFile()
		{
			var folder = Path.GetDirectoryName(WriteFile("journal.xml", string.Empty));
			MainForm.LastFolder = folder;
			Assert.Equal(folder, MainForm.LastFolder);
			// Reading a copy of the configuration file checks that the folder was written to the
			// file beside the program, not only kept in memory.
			var saved = WriteFile("saved.cfg", File.ReadAllText(Path.Combine(Folder, "JournalAnalyserHU.cfg")));
			Assert.Equal(folder, new MyCfg(saved).GetPath("LastFolder"));
		}

		[Fact]
		public void LanguageFileRenamesMenuItemsAndTabs()
		{
			// Opening with no paths gives a form without journals, which is enough to check the
			// texts from the language file written by ProgramFolder.
			using (var form = Open())
			{
				Assert.Equal(OpenFilesText, Menu(form, "fileMenu", "openFilesMenu").Text);
				Assert.Equal(ItemsTabText, Find<TabPage>(form, "ItemsTab").Text);
			}
		}
	}
}

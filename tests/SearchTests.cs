/*
 * Drives Search and FindNext of the main window by answering the modal search dialog from a timer.
 * Each test then reads which document row, and on the items tab which item row, got selected. When
 * nothing more is found, a dialog with the search caption is shown again, and the helper closes
 * it.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Telbetec.Translations;
using Xunit;

namespace Telbetec.JournalAnalyserHU.Tests
{
	public class SearchTests : ProgramFolder
	{
		/// <summary>
		/// Starts the action and answers the modal dialog that it shows, if any, with answer. Returns
		/// the dialog's caption, or null when none was shown.
		/// </summary>
		private static string Answer(Action action, Action<Form> answer)
		{
			string caption = null;
			using (var timer = new Timer { Interval = 10 })
			{
				// The timer ticks on the UI thread through the modal dialog's own message loop,
				// which is how the answer reaches a dialog that blocks action. Stopping the timer
				// first keeps a second tick from answering again.
				timer.Tick += (sender, e) =>
				{
					// Modal and Visible single out the dialog, because the main window is also
					// open but not modal.
					var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Modal && form.Visible);
					if (dialog != null)
					{
						timer.Stop();
						caption = dialog.Text;
						answer(dialog);
					}
				};
				timer.Start();
				action();
			}
			return caption;
		}

		private static void Search(MainForm form, string itemName, string amount = "", DateTime? from = null)
		{
			Assert.Equal(MyLang.SearchDlg, Answer(form.Search, dialog =>
			{
				Find<TextBox>(dialog, "itemNameText").Text = itemName;
				Find<TextBox>(dialog, "amountText").Text = amount;
				// Keeping the picker's own value leaves the range starting at the earliest loaded
				// document date.
				Find<DateTimePicker>(dialog, "dateFrom").Value = from ?? Find<DateTimePicker>(dialog, "dateFrom").Value;
				Find<Button>(dialog, "ok").PerformClick();
			}));
		}

		/// <summary>
		/// The selected document row, and the selected item row when the items tab is shown.
		/// </summary>
		private static int[] Found(MainForm form)
		{
			// -1 stands for no item row when a tab other than the items tab is selected.
			var items = Find<TabControl>(form, "dataTabs").SelectedTab.Name == "ItemsTab" ? Find<DataGridView>(form, "itemsGrid").CurrentRow.Index : -1;
			return new[] { Find<DataGridView>(form, "documentList").CurrentRow.Index, items };
		}

		private static void AssertNotFound(MainForm form)
		{
			Assert.Equal(MyLang.SearchDlg, Answer(form.FindNext, dialog => dialog.Close()));
		}

		[Fact]
		public void ItemNameSearchSelectsEachMatchingRowThenReportsNotFound()
		{
			using (var form = MainFormTests.Open(SampleV1, SampleV2))
			{
				Search(form, "alma");
				// Row 9 is the second sample's document at index 2, with ALMA as its third item.
				// The next match is in row 12, and after the not-found dialog the selection stays
				// where it was.
				Assert.Equal(new[] { 9, 2 }, Found(form));
				Assert.Equal("ALMA", Find<DataGridView>(form, "itemsGrid").CurrentRow.Cells["ItemName"].Value);
				form.FindNext();
				Assert.Equal(new[] { 12, 0 }, Found(form));
				AssertNotFound(form);
				Assert.Equal(new[] { 12, 0 }, Found(form));
			}
		}

		[Fact]
		public void FindNextGoesOnInTheSameDocumentFirst()
		{
			var journal = Journal("2.0", "<NYN><DTS>2026-12-02T09:00:00</DTS><ITL>"
				+ "<NA>KAVE</NA><SU>500</SU><TY></TY><NA>TEA</NA><SU>300</SU><TY></TY><NA>KAVE</NA><SU>500</SU><TY></TY>"
				+ "</ITL><SUM>1300</SUM></NYN>");
			using (var form = MainFormTests.Open(journal))
			{
				Search(form, "kave");
				Assert.Equal(new[] { 0, 0 }, Found(form));
				form.FindNext();
				// The second KAVE of the same document is found before any later document is
				// searched.
				Assert.Equal(new[] { 0, 2 }, Found(form));
				AssertNotFound(form);
			}
		}

		[Fact]
		public void AmountSearchSkipsDocumentsWithAnotherOrNoAmount()
		{
			using (var form = MainFormTests.Open(SampleV1, SampleV2))
			{
				Search(form, string.Empty, "450");
				// Only row 10 matches, so the following FindNext finds nothing.
				Assert.Equal(10, Found(form)[0]);
				AssertNotFound(form);
			}
		}

		[Fact]
		public void DateRangeExcludesEarlierDocuments()
		{
			using (var form = MainFormTests.Open(SampleV1, SampleV2))
			{
				// Starting the range on 1 December skips the schema 1.0 documents of 30 November,
				// so the first match is item 0 of row 9.
				Search(form, "kenyér", from: new DateTime(2026, 12, 1));
				Assert.Equal(new[] { 9, 0 }, Found(form));
			}
		}

		[Fact]
		public void EmptySearchRunsNone()
		{
			using (var form = MainFormTests.Open(SampleV1, SampleV2))
			{
				MainFormTests.Select(form, 9);
				var tabs = Find<TabControl>(form, "dataTabs");
				tabs.SelectedTab = (TabPage)tabs.Controls["DataTab"];
				// A blank name trims to empty and the amount is empty, so EmptyValue holds and no
				// search runs. FindNext then shows no dialog, and both the selection and the data
				// tab stay as they were.
				Search(form, " ");
				Assert.Null(Answer(form.FindNext, dialog => dialog.Close()));
				Assert.Equal(new[] { 9, -1 }, Found(form));
			}
		}
	}
}

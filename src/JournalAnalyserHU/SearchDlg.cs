using System;
using System.Windows.Forms;
using Telbetec.JournalAnalyserHU.JrnData;
using Telbetec.Translations;

namespace Telbetec.JournalAnalyserHU
{
	/// <summary>
	/// Asks for the item name, the amount and the date range to search. The range starts at the
	/// earliest and latest document dates of the journals loaded.
	/// </summary>
	internal partial class SearchDlg : Form, ISearchRequest
	{
		public SearchDlg()
		{
			this.InitializeComponent();
			this.Text = MyLang.SearchDlg;
			MainForm.Translate(this);
			if (JournalData.MinDate.HasValue)
			{
				this.dateFrom.Value = JournalData.MinDate.Value;
				this.dateTo.Value = JournalData.MaxDate.Value;
			}
		}

		public bool EmptyValue => string.IsNullOrEmpty(this.ItemName) && string.IsNullOrEmpty(this.Amount);

		public string ItemName => this.itemNameText.Text.Trim();

		public string Amount => this.amountText.Text.Trim();

		public bool IsInDateLimit(DateTime dateTime) => (dateTime >= this.dateFrom.Value) && (dateTime <= this.dateTo.Value);
	}
}

using System;
using System.Windows.Forms;
using Telbetec.About;
using Telbetec.Translations;

namespace Telbetec.JournalAnalyserHU
{
	internal partial class MainForm : Form
	{
		/// <summary>
		/// Paths of journal files or folders given on the command line.
		/// </summary>
		private readonly string[] paths;

		public MainForm(string[] paths)
		{
			this.InitializeComponent();
			this.paths = paths;
			this.Text = MyLang.ApplicationName;
		}

		private void Exit_Click(object sender, EventArgs e) => this.Close();

		private void About_Click(object sender, EventArgs e)
		{
			using (var about = new AboutDlg())
			{
				_ = about.ShowDialog(this);
			}
		}
	}
}

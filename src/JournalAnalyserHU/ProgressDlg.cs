using System;
using System.Text;
using System.Windows.Forms;
using Telbetec.Translations;
using Telbetec.Utils.Processing;

namespace Telbetec.JournalAnalyserHU
{
	/// <summary>
	/// Shows the processing on the UI thread. It is shown by the first Start and closed by
	/// Finished, unless a result or an error is to be shown: then it stays open until its button,
	/// which reads Close by then, is clicked.
	/// </summary>
	internal partial class ProgressDlg : Form, ISimpleProgress
	{
		private readonly IWin32Window owner;
		private readonly StringBuilder results = new StringBuilder();
		private bool error;
		private bool finished;

		public ProgressDlg(IWin32Window owner)
		{
			this.InitializeComponent();
			this.owner = owner;
			this.Text = MyLang.ApplicationName;
			MainForm.Translate(this);
		}

		public bool Aborted { get; private set; }

		public void ClearAbort() => this.Aborted = false;

		public void Start(bool alowAbort, string message) => this.Start(alowAbort, message, 0);

		/// <summary>
		/// Without a known count the bar only shows that work goes on.
		/// </summary>
		public void Start(bool alowAbort, string message, int maxCount)
		{
			this.abort.Enabled = alowAbort;
			this.message.Text = message;
			this.bar.Style = maxCount > 0 ? ProgressBarStyle.Blocks : ProgressBarStyle.Marquee;
			this.bar.Maximum = Math.Max(maxCount, 1);
			if (!this.Visible)
			{
				this.Show(this.owner);
			}
			Application.DoEvents();
		}

		public void Report(int position)
		{
			this.bar.Value = Math.Min(position, this.bar.Maximum);
			// Lets the dialog paint and its button be clicked while the UI thread works.
			Application.DoEvents();
		}

		public void Next() => this.Report(this.bar.Value + 1);

		public void SetError(Exception ex) => this.Result(ex.Message, true);

		public void Result(string message, bool error)
		{
			_ = this.results.AppendLine(message);
			this.error |= error;
		}

		public void Finished()
		{
			if (this.results.Length == 0)
			{
				this.Dispose();
				return;
			}
			this.finished = true;
			this.Text = this.error ? MyLang.Error : MyLang.ApplicationName;
			this.message.Text = this.results.ToString().TrimEnd();
			this.bar.Visible = false;
			this.abort.Text = MyLang.Close;
			this.abort.Enabled = true;
			_ = this.results.Clear();
			this.error = false;
			if (!this.Visible)
			{
				this.Show(this.owner);
			}
		}

		private void Abort_Click(object sender, EventArgs e)
		{
			if (this.finished)
			{
				this.Close();
			}
			else
			{
				this.Aborted = true;
			}
		}
	}
}

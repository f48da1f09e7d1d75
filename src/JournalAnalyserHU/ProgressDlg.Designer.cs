namespace Telbetec.JournalAnalyserHU
{
	internal partial class ProgressDlg
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label message;
		private System.Windows.Forms.ProgressBar bar;
		private System.Windows.Forms.Button abort;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.message = new System.Windows.Forms.Label();
			this.bar = new System.Windows.Forms.ProgressBar();
			this.abort = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// message
			// 
			this.message.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.message.Location = new System.Drawing.Point(12, 9);
			this.message.Name = "message";
			this.message.Size = new System.Drawing.Size(360, 60);
			this.message.TabIndex = 0;
			// 
			// bar
			// 
			this.bar.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.bar.Location = new System.Drawing.Point(12, 76);
			this.bar.Name = "bar";
			this.bar.Size = new System.Drawing.Size(360, 20);
			this.bar.TabIndex = 1;
			// 
			// abort
			// 
			this.abort.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.abort.Location = new System.Drawing.Point(155, 106);
			this.abort.Name = "abort";
			this.abort.Size = new System.Drawing.Size(75, 23);
			this.abort.TabIndex = 2;
			this.abort.Text = "Abort";
			this.abort.UseVisualStyleBackColor = true;
			this.abort.Click += new System.EventHandler(this.Abort_Click);
			// 
			// ProgressDlg
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(384, 141);
			this.ControlBox = false;
			this.Controls.Add(this.message);
			this.Controls.Add(this.bar);
			this.Controls.Add(this.abort);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "ProgressDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Progress";
			this.ResumeLayout(false);
		}
	}
}

namespace Telbetec.JournalAnalyserHU
{
	internal partial class SearchDlg
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label itemNameLabel;
		private System.Windows.Forms.TextBox itemNameText;
		private System.Windows.Forms.Label amountLabel;
		private System.Windows.Forms.TextBox amountText;
		private System.Windows.Forms.Label dateLabel;
		private System.Windows.Forms.DateTimePicker dateFrom;
		private System.Windows.Forms.DateTimePicker dateTo;
		private System.Windows.Forms.Button ok;
		private System.Windows.Forms.Button cancel;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private static void InitializeDate(System.Windows.Forms.DateTimePicker picker, string name, int left, int tabIndex)
		{
			picker.CustomFormat = "yyyy.MM.dd. HH:mm:ss";
			picker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			picker.Location = new System.Drawing.Point(left, 64);
			picker.Name = name;
			picker.Size = new System.Drawing.Size(150, 20);
			picker.TabIndex = tabIndex;
		}

		private void InitializeComponent()
		{
			this.itemNameLabel = new System.Windows.Forms.Label();
			this.itemNameText = new System.Windows.Forms.TextBox();
			this.amountLabel = new System.Windows.Forms.Label();
			this.amountText = new System.Windows.Forms.TextBox();
			this.dateLabel = new System.Windows.Forms.Label();
			this.dateFrom = new System.Windows.Forms.DateTimePicker();
			this.dateTo = new System.Windows.Forms.DateTimePicker();
			this.ok = new System.Windows.Forms.Button();
			this.cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// itemNameLabel
			// 
			this.itemNameLabel.AutoSize = true;
			this.itemNameLabel.Location = new System.Drawing.Point(12, 15);
			this.itemNameLabel.Name = "ItemName";
			this.itemNameLabel.TabIndex = 0;
			this.itemNameLabel.Text = "Item name";
			// 
			// itemNameText
			// 
			this.itemNameText.Location = new System.Drawing.Point(90, 12);
			this.itemNameText.Name = "itemNameText";
			this.itemNameText.Size = new System.Drawing.Size(316, 20);
			this.itemNameText.TabIndex = 1;
			// 
			// amountLabel
			// 
			this.amountLabel.AutoSize = true;
			this.amountLabel.Location = new System.Drawing.Point(12, 41);
			this.amountLabel.Name = "DataAmount";
			this.amountLabel.TabIndex = 2;
			this.amountLabel.Text = "Amount";
			// 
			// amountText
			// 
			this.amountText.Location = new System.Drawing.Point(90, 38);
			this.amountText.Name = "amountText";
			this.amountText.Size = new System.Drawing.Size(150, 20);
			this.amountText.TabIndex = 3;
			// 
			// dateLabel
			// 
			this.dateLabel.AutoSize = true;
			this.dateLabel.Location = new System.Drawing.Point(12, 67);
			this.dateLabel.Name = "Date";
			this.dateLabel.TabIndex = 4;
			this.dateLabel.Text = "Date";
			// 
			// dateFrom, dateTo
			// 
			InitializeDate(this.dateFrom, "dateFrom", 90, 5);
			InitializeDate(this.dateTo, "dateTo", 256, 6);
			// 
			// ok
			// 
			this.ok.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.ok.Location = new System.Drawing.Point(250, 100);
			this.ok.Name = "ok";
			this.ok.Size = new System.Drawing.Size(75, 23);
			this.ok.TabIndex = 7;
			this.ok.Text = "OK";
			this.ok.UseVisualStyleBackColor = true;
			// 
			// cancel
			// 
			this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancel.Location = new System.Drawing.Point(331, 100);
			this.cancel.Name = "cancel";
			this.cancel.Size = new System.Drawing.Size(75, 23);
			this.cancel.TabIndex = 8;
			this.cancel.Text = "Cancel";
			this.cancel.UseVisualStyleBackColor = true;
			// 
			// SearchDlg
			// 
			this.AcceptButton = this.ok;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancel;
			this.ClientSize = new System.Drawing.Size(418, 135);
			this.Controls.Add(this.itemNameLabel);
			this.Controls.Add(this.itemNameText);
			this.Controls.Add(this.amountLabel);
			this.Controls.Add(this.amountText);
			this.Controls.Add(this.dateLabel);
			this.Controls.Add(this.dateFrom);
			this.Controls.Add(this.dateTo);
			this.Controls.Add(this.ok);
			this.Controls.Add(this.cancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SearchDlg";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Search...";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}

namespace Telbetec.About
{
	internal partial class AboutDlg
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button ok;
		private System.Windows.Forms.PictureBox logo;
		private System.Windows.Forms.Label applicationName;
		private System.Windows.Forms.Label version;
		private System.Windows.Forms.Label framework;
		private System.Windows.Forms.TextBox libraries;
		private System.Windows.Forms.Label contact;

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
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutDlg));
			this.ok = new System.Windows.Forms.Button();
			this.logo = new System.Windows.Forms.PictureBox();
			this.applicationName = new System.Windows.Forms.Label();
			this.version = new System.Windows.Forms.Label();
			this.framework = new System.Windows.Forms.Label();
			this.libraries = new System.Windows.Forms.TextBox();
			this.contact = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)this.logo).BeginInit();
			this.SuspendLayout();
			// 
			// ok
			// 
			this.ok.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.ok.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.ok.Location = new System.Drawing.Point(157, 172);
			this.ok.Name = "ok";
			this.ok.Size = new System.Drawing.Size(75, 23);
			this.ok.TabIndex = 0;
			this.ok.Text = "OK";
			this.ok.UseVisualStyleBackColor = true;
			this.ok.Click += new System.EventHandler(this.OK_Click);
			// 
			// logo
			// 
			this.logo.Image = (System.Drawing.Image)resources.GetObject("logo.Image");
			this.logo.Location = new System.Drawing.Point(12, 12);
			this.logo.Name = "logo";
			this.logo.Size = new System.Drawing.Size(186, 146);
			this.logo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.logo.TabIndex = 1;
			this.logo.TabStop = false;
			// 
			// applicationName
			// 
			this.applicationName.AutoSize = true;
			this.applicationName.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, (byte)238);
			this.applicationName.Location = new System.Drawing.Point(217, 12);
			this.applicationName.Name = "applicationName";
			this.applicationName.Size = new System.Drawing.Size(113, 17);
			this.applicationName.TabIndex = 2;
			this.applicationName.Text = "Program name";
			// 
			// version
			// 
			this.version.AutoSize = true;
			this.version.Location = new System.Drawing.Point(217, 65);
			this.version.Name = "version";
			this.version.Size = new System.Drawing.Size(45, 13);
			this.version.TabIndex = 3;
			this.version.Text = "Version:";
			// 
			// framework
			// 
			this.framework.AutoSize = true;
			this.framework.Location = new System.Drawing.Point(217, 95);
			this.framework.Name = "framework";
			this.framework.Size = new System.Drawing.Size(62, 13);
			this.framework.TabIndex = 4;
			this.framework.Text = "Framework:";
			// 
			// libraries
			// 
			this.libraries.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.libraries.Location = new System.Drawing.Point(12, 178);
			this.libraries.Multiline = true;
			this.libraries.Name = "libraries";
			this.libraries.ReadOnly = true;
			this.libraries.Size = new System.Drawing.Size(362, 60);
			this.libraries.TabIndex = 6;
			// 
			// contact
			// 
			this.contact.AutoSize = true;
			this.contact.Location = new System.Drawing.Point(217, 133);
			this.contact.Name = "contact";
			this.contact.Size = new System.Drawing.Size(47, 13);
			this.contact.TabIndex = 5;
			this.contact.Text = "Contact:";
			// 
			// AboutDlg
			// 
			this.AcceptButton = this.ok;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.ok;
			this.ClientSize = new System.Drawing.Size(386, 207);
			this.Controls.Add(this.contact);
			this.Controls.Add(this.framework);
			this.Controls.Add(this.version);
			this.Controls.Add(this.applicationName);
			this.Controls.Add(this.logo);
			this.Controls.Add(this.ok);
			this.Controls.Add(this.libraries);
			this.DoubleBuffered = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutDlg";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About...";
			this.Load += new System.EventHandler(this.About_Load);
			((System.ComponentModel.ISupportInitialize)this.logo).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}

namespace Telbetec.JournalAnalyserHU
{
	internal partial class MainForm
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.MenuStrip menu;
		private System.Windows.Forms.ToolStripMenuItem fileMenu;
		private System.Windows.Forms.ToolStripMenuItem openFilesMenu;
		private System.Windows.Forms.ToolStripMenuItem openFolderMenu;
		private System.Windows.Forms.ToolStripMenuItem exportMenu;
		private System.Windows.Forms.ToolStripSeparator fileSeparator;
		private System.Windows.Forms.ToolStripMenuItem exitMenu;
		private System.Windows.Forms.ToolStripMenuItem searchMenu;
		private System.Windows.Forms.ToolStripMenuItem searchDlgMenu;
		private System.Windows.Forms.ToolStripMenuItem findNextMenu;
		private System.Windows.Forms.ToolStripMenuItem helpMenu;
		private System.Windows.Forms.ToolStripMenuItem aboutMenu;
		private System.Windows.Forms.SplitContainer mainSplit;
		private System.Windows.Forms.DataGridView documentList;
		private System.Windows.Forms.SplitContainer receiptSplit;
		private System.Windows.Forms.SplitContainer detailsSplit;
		private System.Windows.Forms.PropertyGrid details;
		private System.Windows.Forms.TabControl dataTabs;
		private System.Windows.Forms.TabPage ItemsTab;
		private System.Windows.Forms.DataGridView itemsGrid;
		private System.Windows.Forms.TabPage DataTab;
		private System.Windows.Forms.DataGridView dataGrid;
		private System.Windows.Forms.TextBox receiptText;
		private System.Windows.Forms.Label receiptError;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private static void InitializeGrid(System.Windows.Forms.DataGridView grid, string name, int tabIndex)
		{
			grid.AllowUserToAddRows = false;
			grid.AllowUserToDeleteRows = false;
			grid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.DisplayedCells;
			grid.Dock = System.Windows.Forms.DockStyle.Fill;
			grid.MultiSelect = false;
			grid.Name = name;
			grid.ReadOnly = true;
			grid.RowHeadersVisible = false;
			grid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			grid.TabIndex = tabIndex;
		}

		private void InitializeComponent()
		{
			this.menu = new System.Windows.Forms.MenuStrip();
			this.fileMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.openFilesMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.openFolderMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.exportMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.fileSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.exitMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.searchMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.searchDlgMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.findNextMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.helpMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.aboutMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.mainSplit = new System.Windows.Forms.SplitContainer();
			this.documentList = new System.Windows.Forms.DataGridView();
			this.receiptSplit = new System.Windows.Forms.SplitContainer();
			this.detailsSplit = new System.Windows.Forms.SplitContainer();
			this.details = new System.Windows.Forms.PropertyGrid();
			this.dataTabs = new System.Windows.Forms.TabControl();
			this.ItemsTab = new System.Windows.Forms.TabPage();
			this.itemsGrid = new System.Windows.Forms.DataGridView();
			this.DataTab = new System.Windows.Forms.TabPage();
			this.dataGrid = new System.Windows.Forms.DataGridView();
			this.receiptText = new System.Windows.Forms.TextBox();
			this.receiptError = new System.Windows.Forms.Label();
			this.menu.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.mainSplit).BeginInit();
			this.mainSplit.Panel1.SuspendLayout();
			this.mainSplit.Panel2.SuspendLayout();
			this.mainSplit.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.documentList).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.receiptSplit).BeginInit();
			this.receiptSplit.Panel1.SuspendLayout();
			this.receiptSplit.Panel2.SuspendLayout();
			this.receiptSplit.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.detailsSplit).BeginInit();
			this.detailsSplit.Panel1.SuspendLayout();
			this.detailsSplit.Panel2.SuspendLayout();
			this.detailsSplit.SuspendLayout();
			this.dataTabs.SuspendLayout();
			this.ItemsTab.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.itemsGrid).BeginInit();
			this.DataTab.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.dataGrid).BeginInit();
			this.SuspendLayout();
			// 
			// menu
			// 
			this.menu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.fileMenu,
			this.searchMenu,
			this.helpMenu});
			this.menu.Location = new System.Drawing.Point(0, 0);
			this.menu.Name = "menu";
			this.menu.Size = new System.Drawing.Size(1000, 24);
			this.menu.TabIndex = 0;
			// 
			// fileMenu
			// 
			this.fileMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.openFilesMenu,
			this.openFolderMenu,
			this.exportMenu,
			this.fileSeparator,
			this.exitMenu});
			this.fileMenu.Name = "fileMenu";
			this.fileMenu.Size = new System.Drawing.Size(37, 20);
			this.fileMenu.Text = "&File";
			// 
			// openFilesMenu
			// 
			this.openFilesMenu.Name = "openFilesMenu";
			this.openFilesMenu.Size = new System.Drawing.Size(180, 22);
			this.openFilesMenu.Text = "&Open files...";
			this.openFilesMenu.Click += new System.EventHandler(this.OpenFiles_Click);
			// 
			// openFolderMenu
			// 
			this.openFolderMenu.Name = "openFolderMenu";
			this.openFolderMenu.Size = new System.Drawing.Size(180, 22);
			this.openFolderMenu.Text = "Open &folder...";
			this.openFolderMenu.Click += new System.EventHandler(this.OpenFolder_Click);
			// 
			// exportMenu
			// 
			this.exportMenu.Enabled = false;
			this.exportMenu.Name = "exportMenu";
			this.exportMenu.Size = new System.Drawing.Size(180, 22);
			this.exportMenu.Text = "&Export...";
			this.exportMenu.Click += new System.EventHandler(this.Export_Click);
			// 
			// fileSeparator
			// 
			this.fileSeparator.Name = "fileSeparator";
			this.fileSeparator.Size = new System.Drawing.Size(177, 6);
			// 
			// exitMenu
			// 
			this.exitMenu.Name = "exitMenu";
			this.exitMenu.Size = new System.Drawing.Size(180, 22);
			this.exitMenu.Text = "E&xit";
			this.exitMenu.Click += new System.EventHandler(this.Exit_Click);
			// 
			// searchMenu
			// 
			this.searchMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.searchDlgMenu,
			this.findNextMenu});
			this.searchMenu.Enabled = false;
			this.searchMenu.Name = "searchMenu";
			this.searchMenu.Size = new System.Drawing.Size(54, 20);
			this.searchMenu.Text = "&Search";
			// 
			// searchDlgMenu
			// 
			this.searchDlgMenu.Name = "searchDlgMenu";
			this.searchDlgMenu.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F;
			this.searchDlgMenu.Size = new System.Drawing.Size(180, 22);
			this.searchDlgMenu.Text = "&Search...";
			this.searchDlgMenu.Click += new System.EventHandler(this.SearchDlg_Click);
			// 
			// findNextMenu
			// 
			this.findNextMenu.Name = "findNextMenu";
			this.findNextMenu.ShortcutKeys = System.Windows.Forms.Keys.F3;
			this.findNextMenu.Size = new System.Drawing.Size(180, 22);
			this.findNextMenu.Text = "Find &next";
			this.findNextMenu.Click += new System.EventHandler(this.FindNext_Click);
			// 
			// helpMenu
			// 
			this.helpMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.aboutMenu});
			this.helpMenu.Name = "helpMenu";
			this.helpMenu.Size = new System.Drawing.Size(44, 20);
			this.helpMenu.Text = "&Help";
			// 
			// aboutMenu
			// 
			this.aboutMenu.Name = "aboutMenu";
			this.aboutMenu.Size = new System.Drawing.Size(180, 22);
			this.aboutMenu.Text = "&About...";
			this.aboutMenu.Click += new System.EventHandler(this.About_Click);
			// 
			// mainSplit
			// 
			this.mainSplit.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mainSplit.Location = new System.Drawing.Point(0, 24);
			this.mainSplit.Name = "mainSplit";
			this.mainSplit.Panel1.Controls.Add(this.documentList);
			this.mainSplit.Panel2.Controls.Add(this.receiptSplit);
			this.mainSplit.Size = new System.Drawing.Size(1000, 576);
			this.mainSplit.SplitterDistance = 380;
			this.mainSplit.TabIndex = 1;
			// 
			// documentList
			// 
			InitializeGrid(this.documentList, "documentList", 0);
			this.documentList.CurrentCellChanged += new System.EventHandler(this.DocumentList_CurrentCellChanged);
			// 
			// receiptSplit
			// 
			this.receiptSplit.Dock = System.Windows.Forms.DockStyle.Fill;
			this.receiptSplit.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
			this.receiptSplit.Name = "receiptSplit";
			this.receiptSplit.Panel1.Controls.Add(this.detailsSplit);
			this.receiptSplit.Panel2.Controls.Add(this.receiptText);
			this.receiptSplit.Panel2.Controls.Add(this.receiptError);
			this.receiptSplit.Size = new System.Drawing.Size(616, 576);
			this.receiptSplit.SplitterDistance = 346;
			this.receiptSplit.TabIndex = 0;
			// 
			// detailsSplit
			// 
			this.detailsSplit.Dock = System.Windows.Forms.DockStyle.Fill;
			this.detailsSplit.Name = "detailsSplit";
			this.detailsSplit.Orientation = System.Windows.Forms.Orientation.Horizontal;
			this.detailsSplit.Panel1.Controls.Add(this.details);
			this.detailsSplit.Panel2.Controls.Add(this.dataTabs);
			this.detailsSplit.Size = new System.Drawing.Size(346, 576);
			this.detailsSplit.SplitterDistance = 200;
			this.detailsSplit.TabIndex = 0;
			// 
			// details
			// 
			this.details.Dock = System.Windows.Forms.DockStyle.Fill;
			this.details.HelpVisible = false;
			this.details.Name = "details";
			this.details.TabIndex = 0;
			this.details.ToolbarVisible = false;
			// 
			// dataTabs
			// 
			this.dataTabs.Controls.Add(this.ItemsTab);
			this.dataTabs.Controls.Add(this.DataTab);
			this.dataTabs.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataTabs.Name = "dataTabs";
			this.dataTabs.SelectedIndex = 0;
			this.dataTabs.TabIndex = 0;
			// 
			// ItemsTab
			// 
			this.ItemsTab.Controls.Add(this.itemsGrid);
			this.ItemsTab.Name = "ItemsTab";
			this.ItemsTab.TabIndex = 0;
			this.ItemsTab.Text = "Items";
			this.ItemsTab.UseVisualStyleBackColor = true;
			// 
			// itemsGrid
			// 
			InitializeGrid(this.itemsGrid, "itemsGrid", 0);
			// 
			// DataTab
			// 
			this.DataTab.Controls.Add(this.dataGrid);
			this.DataTab.Name = "DataTab";
			this.DataTab.TabIndex = 1;
			this.DataTab.Text = "Data";
			this.DataTab.UseVisualStyleBackColor = true;
			// 
			// dataGrid
			// 
			InitializeGrid(this.dataGrid, "dataGrid", 0);
			// 
			// receiptText
			// 
			this.receiptText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.receiptText.Font = new System.Drawing.Font("Courier New", 9F);
			this.receiptText.Multiline = true;
			this.receiptText.Name = "receiptText";
			this.receiptText.ReadOnly = true;
			this.receiptText.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.receiptText.TabIndex = 1;
			this.receiptText.WordWrap = false;
			// 
			// receiptError
			// 
			this.receiptError.Dock = System.Windows.Forms.DockStyle.Top;
			this.receiptError.ForeColor = System.Drawing.Color.Red;
			this.receiptError.Name = "receiptError";
			this.receiptError.Size = new System.Drawing.Size(266, 40);
			this.receiptError.TabIndex = 0;
			this.receiptError.Visible = false;
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1000, 600);
			this.Controls.Add(this.mainSplit);
			this.Controls.Add(this.menu);
			this.MainMenuStrip = this.menu;
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Journal Analyser";
			this.Shown += new System.EventHandler(this.MainForm_Shown);
			this.menu.ResumeLayout(false);
			this.menu.PerformLayout();
			this.mainSplit.Panel1.ResumeLayout(false);
			this.mainSplit.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.mainSplit).EndInit();
			this.mainSplit.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.documentList).EndInit();
			this.receiptSplit.Panel1.ResumeLayout(false);
			this.receiptSplit.Panel2.ResumeLayout(false);
			this.receiptSplit.Panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.receiptSplit).EndInit();
			this.receiptSplit.ResumeLayout(false);
			this.detailsSplit.Panel1.ResumeLayout(false);
			this.detailsSplit.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.detailsSplit).EndInit();
			this.detailsSplit.ResumeLayout(false);
			this.dataTabs.ResumeLayout(false);
			this.ItemsTab.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.itemsGrid).EndInit();
			this.DataTab.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.dataGrid).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}

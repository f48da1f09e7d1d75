using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Telbetec.About;
using Telbetec.FCU_Production;
using Telbetec.JournalAnalyserHU.JrnData;
using Telbetec.Translations;
using Telbetec.Utils;

namespace Telbetec.JournalAnalyserHU
{
	internal partial class MainForm : Form
	{
		/// <summary>
		/// Configuration key of the folder opened last.
		/// </summary>
		private const string LastFolderKey = "LastFolder";

		/// <summary>
		/// Paths of journal files or folders given on the command line.
		/// </summary>
		private readonly string[] paths;

		/// <summary>
		/// The documents of the journals opened last, in the order of the list.
		/// </summary>
		private IList<IJrnItemsList> documents;

		/// <summary>
		/// The search asked last, and the document and item row where it matched last.
		/// </summary>
		private SearchDlg search;
		private int foundDocument;
		private int foundPosition;

		public MainForm(string[] paths)
		{
			this.InitializeComponent();
			this.paths = paths;
			this.Text = MyLang.ApplicationName;
			Translate(this);
			SetColumns(this.documentList, typeof(IJrnItemsList));
			SetColumns(this.itemsGrid, typeof(IReceiptItem));
			SetColumns(this.dataGrid, typeof(INamedValue));
		}

		/// <summary>
		/// The folder opened last, kept in the program's configuration file.
		/// </summary>
		internal static string LastFolder
		{
			get
			{
				return MyCfg.ExistPrgCfg ? MyCfg.PrgCfg.GetPath(LastFolderKey, MyCfg.ePathMode.MyDocPath, MyCfg.ePathMode.MyDocPath) : null;
			}
			set
			{
				var cfg = RWCfg.EditConfigurationFile();
				cfg.SetPath(LastFolderKey, value);
				_ = cfg.Save();
			}
		}

		/// <summary>
		/// Passes every control and menu item below parent through MyLang.Translate under its name.
		/// </summary>
		internal static void Translate(Control parent)
		{
			foreach (Control control in parent.Controls)
			{
				// Inner parts, such as a split container's panels, have no name to translate, and
				// the language file refuses an empty key.
				if (!string.IsNullOrEmpty(control.Name))
				{
					MyLang.Translate(control, control.Name);
				}
				Translate(control);
				if (control is ToolStrip strip)
				{
					Translate(strip.Items);
				}
			}
		}

		private static void Translate(ToolStripItemCollection items)
		{
			foreach (ToolStripItem item in items)
			{
				if (!string.IsNullOrEmpty(item.Name))
				{
					MyLang.Translate(item, item.Name);
				}
				if (item is ToolStripMenuItem menu)
				{
					Translate(menu.DropDownItems);
				}
			}
		}

		/// <summary>
		/// One column for each browsable property of the row type, headed by its display name. List
		/// properties, such as the document's Data, get no column.
		/// </summary>
		private static void SetColumns(DataGridView grid, Type rowType)
		{
			foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(rowType))
			{
				if (property.IsBrowsable && !typeof(IList).IsAssignableFrom(property.PropertyType))
				{
					_ = grid.Columns.Add(new DataGridViewTextBoxColumn
					{
						Name = property.Name,
						HeaderText = property.DisplayName,
						ValueType = property.PropertyType,
						Tag = property,
					});
				}
			}
		}

		/// <summary>
		/// Fills the grid with one row for each object, read through the columns' properties.
		/// </summary>
		private static void Fill(DataGridView grid, IEnumerable objects)
		{
			var rows = new List<DataGridViewRow>();
			foreach (var value in objects)
			{
				var row = new DataGridViewRow();
				var cells = new object[grid.Columns.Count];
				for (var i = 0; i < cells.Length; i++)
				{
					cells[i] = ((PropertyDescriptor)grid.Columns[i].Tag).GetValue(value);
				}
				row.CreateCells(grid, cells);
				rows.Add(row);
			}
			grid.Rows.Clear();
			grid.Rows.AddRange(rows.ToArray());
		}

		/// <summary>
		/// Loads the journal files, and every *.xml file of the folders, into a new JournalData and
		/// lists its documents. A file that cannot be loaded is reported, and the others still load.
		/// </summary>
		internal void LoadJournals(string[] paths)
		{
			var files = new List<string>();
			foreach (var path in paths)
			{
				if (Directory.Exists(path))
				{
					files.AddRange(Directory.GetFiles(path, "*.xml"));
				}
				else
				{
					files.Add(path);
				}
			}
			var journal = new JournalData();
			var progress = new ProgressDlg(this);
			foreach (var file in files)
			{
				if (progress.Aborted)
				{
					break;
				}
				progress.Start(true, string.Format(MyLang.Progress, Path.GetFileName(file)), files.Count);
				try
				{
					journal.LoadFile(file);
				}
				catch (Exception ex)
				{
					progress.Result(string.Format("{0}: {1}", Path.GetFileName(file), ex.Message), true);
				}
				progress.Next();
			}
			progress.Finished();
			this.documents = journal.GetList();
			Fill(this.documentList, this.documents);
			this.exportMenu.Enabled = true;
			this.searchMenu.Enabled = true;
			// A new search starts at the date range of the journals loaded by now.
			this.search?.Dispose();
			this.search = null;
		}

		/// <summary>
		/// Writes the document list as the window shows it: a header line, then one line for each
		/// row, the fields separated by tabs. The date column gives two fields, date and time.
		/// </summary>
		internal void Export(string fileName)
		{
			using (var writer = new StreamWriter(fileName, false, Encoding.UTF8))
			{
				var fields = new List<string>();
				foreach (DataGridViewColumn column in this.documentList.Columns)
				{
					if (column.ValueType == typeof(DateTime))
					{
						fields.Add(MyLang.Date);
						fields.Add(MyLang.Time);
					}
					else
					{
						fields.Add(column.HeaderText);
					}
				}
				writer.WriteLine(string.Join("\t", fields));
				foreach (DataGridViewRow row in this.documentList.Rows)
				{
					fields.Clear();
					foreach (DataGridViewCell cell in row.Cells)
					{
						if (cell.Value is DateTime date)
						{
							fields.Add(date.ToShortDateString());
							fields.Add(date.ToLongTimeString());
						}
						else
						{
							fields.Add(Convert.ToString(cell.Value));
						}
					}
					writer.WriteLine(string.Join("\t", fields));
				}
			}
		}

		/// <summary>
		/// Asks for a search and runs it from the selected document on, unless it is empty.
		/// </summary>
		internal void Search()
		{
			if (this.search == null)
			{
				this.search = new SearchDlg();
			}
			if ((this.search.ShowDialog(this) == DialogResult.OK) && !this.search.EmptyValue)
			{
				this.foundDocument = this.documentList.CurrentRow?.Index ?? 0;
				this.foundPosition = -1;
				this.FindNext();
			}
		}

		/// <summary>
		/// Selects the next match of the search: a further item row of the document found last, or
		/// the first match of a following document.
		/// </summary>
		internal void FindNext()
		{
			if ((this.search == null) || this.search.EmptyValue)
			{
				return;
			}
			var start = this.foundPosition + 1;
			for (var index = this.foundDocument; index < this.documents.Count; index++, start = 0)
			{
				// Only the document found last is already known to match the search.
				if ((start == 0) && !this.documents[index].Contains(this.search))
				{
					continue;
				}
				var position = this.documents[index].GetPosition(this.search, start);
				if (position < 0)
				{
					continue;
				}
				this.foundDocument = index;
				this.foundPosition = position;
				this.documentList.CurrentCell = this.documentList.Rows[index].Cells[0];
				if (position < this.itemsGrid.Rows.Count)
				{
					this.itemsGrid.CurrentCell = this.itemsGrid.Rows[position].Cells[0];
					this.dataTabs.SelectedTab = this.ItemsTab;
				}
				return;
			}
			_ = MessageBox.Show(this, MyLang.ValueNotFound, MyLang.SearchDlg, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		private void MainForm_Shown(object sender, EventArgs e)
		{
			if ((this.paths != null) && (this.paths.Length > 0))
			{
				_ = new CrossThreadInvoker(TimeSpan.FromMilliseconds(100), this, new MethodInvoker(() => this.LoadJournals(this.paths)));
			}
		}

		private void OpenFiles_Click(object sender, EventArgs e)
		{
			using (var dialog = new OpenFileDialog())
			{
				dialog.Multiselect = true;
				dialog.Filter = string.Format("{0} (*.xml)|*.xml", MyLang.JournalFiles);
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					this.LoadJournals(dialog.FileNames);
				}
			}
		}

		private void OpenFolder_Click(object sender, EventArgs e)
		{
			using (var dialog = new FolderBrowserDialog())
			{
				dialog.Description = MyLang.SelectFolder;
				dialog.SelectedPath = LastFolder;
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					LastFolder = dialog.SelectedPath;
					this.LoadJournals(new[] { dialog.SelectedPath });
				}
			}
		}

		/// <summary>
		/// Shows the current document's details, its item rows and named values, and its receipt
		/// text.
		/// </summary>
		private void DocumentList_CurrentCellChanged(object sender, EventArgs e)
		{
			var row = this.documentList.CurrentRow;
			if ((row == null) || (this.documents == null) || (row.Index >= this.documents.Count))
			{
				return;
			}
			var document = this.documents[row.Index];
			this.details.SelectedObject = document.GetDetails();
			var items = new List<object>();
			var values = new List<object>();
			var data = document.Data;
			if (data != null)
			{
				foreach (var value in data)
				{
					if (value is IReceiptItem)
					{
						items.Add(value);
					}
					else if (value is INamedValue)
					{
						values.Add(value);
					}
				}
			}
			Fill(this.itemsGrid, items);
			Fill(this.dataGrid, values);
			string receipt;
			string error = null;
			try
			{
				receipt = document.GetReceipt();
			}
			catch (Exception ex)
			{
				// A GetReceiptException carries the part of the receipt rebuilt before the failure.
				receipt = (ex as GetReceiptException)?.ReceiptText;
				error = ex.Message;
			}
			this.receiptText.Lines = (receipt ?? string.Empty).Replace("\r", string.Empty).Split('\n');
			this.receiptError.Text = error;
			this.receiptError.Visible = error != null;
		}

		private void Export_Click(object sender, EventArgs e)
		{
			using (var dialog = new SaveFileDialog())
			{
				dialog.Filter = string.Format("{0} (*.txt)|*.txt", MyLang.ExportFilter);
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					this.Export(dialog.FileName);
				}
			}
		}

		private void SearchDlg_Click(object sender, EventArgs e) => this.Search();

		private void FindNext_Click(object sender, EventArgs e) => this.FindNext();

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

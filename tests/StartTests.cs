/*
 * Checks that the main window and the about dialog take their texts from MyLang, with the caption
 * coming from the language file written by ProgramFolder.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Windows.Forms;
using Telbetec.About;
using Telbetec.Translations;
using Xunit;

namespace Telbetec.JournalAnalyserHU.Tests
{
	public class StartTests : ProgramFolder
	{
		[Fact]
		public void MainWindowIsTitledWithTheApplicationNameFromTheLanguageFile()
		{
			using (var form = new MainForm(new string[0]))
			{
				Assert.Equal(MainCaption, MyLang.ApplicationName);
				Assert.Equal(MainCaption, form.Text);
			}
		}

		[Fact]
		public void AboutDialogLoadsItsLogoAndMyLangTextsBesideADynamicAssembly()
		{
			// A dynamic assembly has no file location. Defining one before the about dialog is
			// built checks that the dialog still finds its logo and texts.
			AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("Dynamic"), AssemblyBuilderAccess.Run);
			using (var about = new AboutDlg())
			{
				about.Show();
				Assert.NotNull(((PictureBox)about.Controls["logo"]).Image);
				Assert.Equal(MyLang.ApplicationName, about.Controls["applicationName"].Text.Replace('\n', ' '));
				Assert.StartsWith(MyLang.Version + ": ", about.Controls["version"].Text);
				Assert.Contains("[runtime: " + Environment.Version + "]", about.Controls["framework"].Text);
				Assert.Equal(MyLang.Contact, about.Controls["contact"].Text);
			}
		}
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Telbetec.JournalAnalyserHU.JrnData;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Telbetec.JournalAnalyserHU.Tests
{
	/// <summary>
	/// Base of every test class. Its static constructor runs before the program's first use of
	/// MyLang or MyCfg and points the %apppath% and %appname% tokens at a new temporary folder
	/// (AdvEnviroment.ExpandPath expands environment variables first), so the language and
	/// configuration files that the program reads beside its executable are the ones written here.
	/// </summary>
	public abstract class ProgramFolder
	{
		internal const string MainCaption = "Naplo elemzo";
		internal const string OpenFilesText = "Fajlok megnyitasa...";
		internal const string ItemsTabText = "Tetelek";
		internal const string GetReceiptExceptionText = "A nyugta szovege nem allithato helyre.";
		internal const string SurchargeVoidText = "Felar sztorno";

		internal static readonly string Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

		/// <summary>
		/// The sample journals, copied beside the tests: seven documents of schema 1.0 and nine of
		/// schema 2.0.
		/// </summary>
		internal static readonly string Samples = Path.Combine(Path.GetDirectoryName(typeof(ProgramFolder).Assembly.Location), "samples");
		internal static readonly string SampleV1 = Path.Combine(Samples, "A12345678_20261130_20261130080000_1.xml");
		internal static readonly string SampleV2 = Path.Combine(Samples, "A12345678_20261201_20261201080000_1.xml");

		static ProgramFolder()
		{
			Directory.CreateDirectory(Folder);
			Environment.SetEnvironmentVariable("apppath", Folder);
			Environment.SetEnvironmentVariable("appname", "JournalAnalyserHU");
			File.WriteAllLines(Path.Combine(Folder, "JournalAnalyserHU.lang"), new[]
			{
				"; interface texts of the tests",
				"MainCaption=" + MainCaption,
				"openFilesMenu=" + OpenFilesText,
				"ItemsTab=" + ItemsTabText,
				"GetReceiptException=" + GetReceiptExceptionText,
				"SurchargeVoid=" + SurchargeVoidText,
			});
			File.WriteAllText(Path.Combine(Folder, "JournalAnalyserHU.cfg"), "; settings of the tests\n");
		}

		/// <summary>
		/// Writes a new file with the given text and returns its path.
		/// </summary>
		internal static string WriteFile(string name, string text)
		{
			var path = Path.Combine(Folder, Path.GetRandomFileName());
			Directory.CreateDirectory(path);
			path = Path.Combine(path, name);
			File.WriteAllText(path, text);
			return path;
		}

		/// <summary>
		/// Writes a journal of the schema version ("1.0" or "2.0") holding the rows.
		/// </summary>
		internal static string Journal(string version, string rows)
		{
			return WriteFile("journal.xml", string.Format("<ROWS xmlns=\"urn:example:journal/{0}\">{1}</ROWS>", version, rows));
		}

		internal static IList<IJrnItemsList> Load(params string[] files)
		{
			var journal = new JournalData();
			foreach (var file in files)
			{
				journal.LoadFile(file);
			}
			return journal.GetList();
		}

		internal static string[] Lines(string text)
		{
			return text.Replace("\r", string.Empty).Split('\n');
		}

		/// <summary>
		/// Processes the window messages until the condition holds, for ten seconds at most.
		/// </summary>
		internal static void WaitFor(Func<bool> condition)
		{
			var end = DateTime.Now.AddSeconds(10);
			while (!condition() && (DateTime.Now < end))
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
			Assert.True(condition());
		}

		internal static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true)[0];
		}
	}
}

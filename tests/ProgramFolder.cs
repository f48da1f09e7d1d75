using System;
using System.IO;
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

		internal static readonly string Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

		static ProgramFolder()
		{
			Directory.CreateDirectory(Folder);
			Environment.SetEnvironmentVariable("apppath", Folder);
			Environment.SetEnvironmentVariable("appname", "JournalAnalyserHU");
			File.WriteAllLines(Path.Combine(Folder, "JournalAnalyserHU.lang"), new[]
			{
				"; interface texts of the tests",
				"MainCaption=" + MainCaption,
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
	}
}

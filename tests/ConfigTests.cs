/*
 * Checks the two configuration readers against files written into the test folder. MyCfg covers
 * reading, lookups and path expansion, and RWCfg covers changing values and writing them back.
 */
using System.IO;
using Telbetec.Utils;
using Xunit;

namespace Telbetec.JournalAnalyserHU.Tests
{
	public class ConfigTests : ProgramFolder
	{
		[Fact]
		public void MyCfgSkipsCommentsIgnoresKeyCaseAndExpandsPaths()
		{
			// Lines that start with ";" or "#" must not become keys. "%cfgfile%" and "%cfg%" must
			// both resolve to the file's own folder, which the asserts below compare against.
			var path = WriteFile("a.cfg", "; Hidden=1\n#Other=2\na=3\nFolder=%cfgfile%/journals\nShortcut=%cfg%/journals\nRelative=journals\nName= spaced \n");
			var cfg = new MyCfg(path);
			Assert.False(cfg.Contains("; Hidden"));
			Assert.False(cfg.Contains("#Other"));
			Assert.Equal("3", cfg["A"]);
			Assert.Equal(" spaced ", cfg["NAME"]);
			Assert.Null(cfg["missing"]);
			var journals = Path.Combine(Path.GetDirectoryName(path), "journals");
			Assert.Equal(journals, cfg.GetPath("folder"));
			Assert.Equal(journals, cfg.GetPath("shortcut"));
			Assert.Equal(journals, cfg.GetPath("relative", MyCfg.ePathMode.CfgPath));
			Assert.Equal(Path.GetTempPath(), cfg.GetPath("missing", MyCfg.ePathMode.Default, MyCfg.ePathMode.TempPath));
		}

		[Fact]
		public void RWCfgSavesChangedAndNewValuesAndKeepsComments()
		{
			var path = WriteFile("b.cfg", "; comment\nName=old\nOther=1\n");
			using (var cfg = new RWCfg(path))
			{
				cfg["name"] = "new";
				cfg["Added"] = "x";
				Assert.True(cfg.Changed);
				// The expected count of 4 matches the four lines the file ends up with: the
				// comment, the two existing settings and the added one.
				Assert.Equal(4, cfg.Save());
			}
			Assert.Equal(new[] { "; comment", "Name=new", "Other=1", "Added=x" }, File.ReadAllLines(path));
			Assert.Equal("new", new MyCfg(path)["NAME"]);
		}
	}
}

/*
 * Extends the read-only configuration into an editable one that keeps every line it reads, so Save
 * rewrites the file in its original order, copying comments and unparsed lines verbatim and
 * rewriting only the key=value lines. Load collects lines through the ProcessLine override. The
 * indexer setter and SetPath update the dictionary and append lines for new keys; Save, or Dispose
 * when something changed, writes them back through SplitLine and FormatLine. The static helpers
 * replace PrgCfg with an editable instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Telbetec.Utils.Sys;

namespace Telbetec.Utils
{
    [DebuggerDisplay("RWCfg: Values = {config.Count}, Lines = {lines.Count}")]
    internal sealed class RWCfg : MyCfg, IRWCfg
    {
        private const bool defaultAddNewValues = true;
        /// <summary>
        /// Holds every raw line read, plus lines appended for new keys; it is null until Load runs,
        /// which Save reports as -1.
        /// </summary>
        private List<string> lines;

        /// <summary>
        /// The default constructor targets the common application data file, and Load creates it
        /// empty if it is missing.
        /// </summary>
        public static RWCfg CreateNewPrgCfg()
        {
            if (PrgCfg != null)
            {
                throw new ArgumentException("Config already exists. Can not create new configuration file!");
            }
            return (RWCfg)(PrgCfg = new RWCfg());
        }

        public static RWCfg EditConfigurationFile()
        {
            if (PrgCfg == null)
            {
                return CreateNewPrgCfg();
            }
            if (PrgCfg is RWCfg)
            {
                return PrgCfg as RWCfg;
            }

            MyCfg oldCfg = PrgCfg;
            try
            {
                // PrgCfg is cleared first because the base constructor refuses a file equal to
                // PrgCfg's; on failure the read-only instance is put back.
                PrgCfg = null;
                RWCfg newCfg = new RWCfg(GetFileName(oldCfg));
                PrgCfg = newCfg;
                return newCfg;
            }
            catch
            {
                PrgCfg = oldCfg;
                throw;
            }
        }

        private FileStream NewWriteFile()
        {
            if (string.IsNullOrEmpty(this.fileName))
            {
                throw new ArgumentNullException("fileName");
            }

            string directory = Path.GetDirectoryName(this.fileName);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            // FileMode.Create truncates an existing file, after any missing folders have been
            // created.
            return new FileStream(this.fileName, FileMode.Create, FileAccess.Write, FileShare.Read);
        }

        public RWCfg()
        {
            AddNewValues = defaultAddNewValues;
        }

        public RWCfg(string fileName)
            : base(fileName)
        {
            AddNewValues = defaultAddNewValues;
        }

        /// <summary>
        /// Null counts as valid. Keys may not contain tab, space, '=', '[' or ']'; both keys and
        /// values reject any other character below 32. So "a b" fails as a key but passes as a
        /// value, a tab passes in a value, and "x\ny" fails for both.
        /// </summary>
        private static bool IsValid(string data, bool key)
        {
            if (data == null)
            {
                return true;
            }
            foreach (char c in data)
            {
                switch (c)
                {
                    case '\t':
                    case ' ':
                    case '=':
                    case '[':
                    case ']':
                        if (key)
                        {
                            return false;
                        }
                        break;
                    default:
                        if (c < 32)
                        {
                            return false;
                        }
                        break;
                }
            }
            return true;
        }

        public bool AddNewValues { get; set; }

        public bool Changed { get; private set; }

        /// <summary>
        /// A null value is formatted as empty, giving "key=".
        /// </summary>
        private string FormatLine(string key, string value)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException("key");
            }

            if (!IsValid(key, true))
            {
                throw new ArgumentException("Invalid key value!");
            }
            if (!IsValid(value, false))
            {
                throw new ArgumentException("Invalid value data!");
            }

            return string.Format("{0}={1}", key, value);
        }

        protected override void ProcessLine(string line)
        {
            // The base call runs first, so a duplicate key throws before its line is kept; the
            // load fails either way.
            base.ProcessLine(line);
            lines.Add(line);
        }

        string IMySubst.this[string key]
        {
            get { return base[key]; }
        }

        public new string this[string key]
        {
            get
            {
                return base[key];
            }
            set
            {
                if (string.IsNullOrEmpty(key))
                {
                    throw new ArgumentNullException("key");
                }

                if (!IsValid(key, true))
                {
                    throw new ArgumentException("Invalid key value!");
                }
                if (!IsValid(value, false))
                {
                    throw new ArgumentException("Invalid value data!");
                }

                string lowerKey = key.ToLower();
                // A new key is appended as a formatted line with its original casing. An existing
                // key changes only in the dictionary; its line picks up the value at Save.
                if (!config.ContainsKey(lowerKey))
                {
                    if (AddNewValues)
                    {
                        lines.Add(FormatLine(key, value));
                        config.Add(lowerKey, value);
                        Changed = true;
                    }
                    else
                    {
                        throw new KeyNotFoundException();
                    }
                }
                else
                {
                    // Changed is set only for a different value, so assigning the same value
                    // leaves Save with nothing to do.
                    if (config[lowerKey] != value)
                    {
                        Changed = true;
                    }
                    config[lowerKey] = value;
                }
            }
        }

        protected override int Load()
        {

            try
            {
                // The list is reset before the base load, so a Reload does not duplicate lines.
                lines = new List<string>();
                return base.Load();
            }
            catch (FileNotFoundException)
            { }
            catch (DirectoryNotFoundException)
            { }

            // A missing file or folder is not an error here: an empty file is created and 0
            // returned, with config left as the empty dictionary the base created. Other
            // exceptions reach Reload and LastError.
            using (Stream stream = this.NewWriteFile())
            {
                stream.Close();
            }
            return 0;
        }

        public void SetPath(string key, string path)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException("key");
            }

            if (!string.IsNullOrEmpty(path))
            {
                InitPath();
                // InitPath runs first so this file's %cfg% token is registered when the path is
                // compressed.
                path = AdvEnviroment.CompressPath(path);
            }
            this[key] = path;
        }

        public void SetPath(string key, string path, ePathMode relativePathMode)
        {
            SetPath(key, path, false, new ePathMode[] { relativePathMode });
        }

        /// <summary>
        /// The modes are tried in order, and the first whose folder, with a trailing backslash,
        /// prefixes the path (ignoring case) is stripped.
        /// </summary>
        public void SetPath(string key, string path, bool addDescript, params ePathMode[] relativePathMode)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException("key");
            }

            if (!string.IsNullOrEmpty(path))
            {
                foreach (var pathMode in relativePathMode)
                {
                    string relative = GetFolderFor(pathMode);

                    if (!string.IsNullOrEmpty(relative))
                    {
                        if (!relative.EndsWith("\\"))
                        {
                            relative += "\\";
                        }
                        if (path.StartsWith(relative, StringComparison.CurrentCultureIgnoreCase))
                        {
                            path = path.Remove(0, relative.Length);
                            if (addDescript)
                            {
                                path = Path.Combine(GetFolderShortcut(pathMode), path);
                            }
                            break;
                        }
                    }
                    // After the first mode, addDescript is forced on, so only the first mode can
                    // give a bare relative path. With cfgPath C:\cfg, modes CfgPath then
                    // ExcutablePath and the executable in C:\app, C:\cfg\y.dat becomes "y.dat",
                    // while C:\app\x.dat becomes "%apppath%\x.dat".
                    addDescript = true;
                }
            }
            this[key] = path;
        }

        /// <summary>
        /// Returns -2 when nothing changed, -1 when nothing was loaded, 0 when there are no lines,
        /// otherwise the number of lines written.
        /// </summary>
        public int Save()
        {
            if (!Changed)
            {
                return -2;
            }
            if (lines == null)
            {
                return -1;
            }

            if (lines.Count < 1)
            {
                return 0;
            }

            string key, data;
            using (StreamWriter writer = new StreamWriter(NewWriteFile()))
			{
				try
				{
					foreach (string line in lines)
					{
						if (SplitLine(line, out key, out data))
						{
							// A parsed line keeps its key's original casing but takes its current
							// value from the dictionary.
							writer.WriteLine(FormatLine(key, config[key.ToLower()]));
						}
						else
						{
							writer.WriteLine(line);
						}
					}
				}
				finally
				{
					writer.Close();
				}
            }
            Changed = false;
            return lines.Count;
        }

        /// <summary>
        /// Saves only when something changed; any exception from Save reaches the caller.
        /// </summary>
        public void Dispose()
        {
            if (Changed)
            {
                Save();
            }
        }
    }
}

/*
 * Reads a key=value configuration file into a dictionary whose keys are stored lowercased, so
 * lookups ignore case, and resolves stored paths against well-known folders. The static
 * constructor builds the program-wide PrgCfg before any other use. Construction expands tokens in
 * the file name through AdvEnviroment, then Reload calls Load, which feeds every line through
 * ProcessLine and SplitLine; these are virtual hooks for subclasses. Path lookups register this
 * instance's folder tokens in AdvEnviroment just before expanding a value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Telbetec.Utils.Sys;
namespace Telbetec.Utils
{
    [DebuggerDisplay("MyCfg: Values = {config.Count}")]
    internal class MyCfg : IMyCfg
    {
        /// <summary>
        /// The first candidate sits next to the executable; the MyCfg(string) constructor registers
        /// %apppath% and %appname% through SInitPath before expanding it. If that file cannot be
        /// read, the default constructor tries the common application data file, and if that also
        /// fails PrgCfg stays null. PrgCfg is still null while these run, so the root-file check in
        /// the constructor never triggers here.
        /// </summary>
        static MyCfg()
        {
            try
            { PrgCfg = new MyCfg("%apppath%\\%appname%.cfg"); }
            catch
            {
                try { PrgCfg = new MyCfg(); }
                catch { PrgCfg = null; }
            }
        }
        public static MyCfg PrgCfg { get; protected set; }
        public static bool ExistPrgCfg { get { return PrgCfg != null; } }
        protected static string GetFileName(MyCfg oldCfg)
        {
            return oldCfg.fileName;
        }
        /// <summary>
        /// For an executable named Tool.exe this gives CommonApplicationData\Tool\Tool.cfg.
        /// </summary>
        protected static string GetDefaultFile()
        {
            string prgName = GetAppName();
            return Path.Combine(Path.Combine(GetFolder(ePathMode.Default), prgName), prgName) + ".cfg";
        }
        protected static string GetAppName()
        {
            return Path.GetFileNameWithoutExtension(Application.ExecutablePath);
        }
        protected readonly string fileName, cfgPath;
        protected Dictionary<string, string> config;
        public enum ePathMode
        {
            Null,
            Default,
            CfgPath,
            ExcutablePath,
            UserAppDataPath,
            CommonAppDataPath,
            MyDocPath,
            MyPicPath,
            TempPath,
            TempFile
        }
        /// <summary>
        /// Default and CommonAppDataPath both give the common application data folder. CfgPath and
        /// Null give null because the file's own folder is per instance; GetFolderFor covers
        /// CfgPath. TempFile yields a new random name on every call.
        /// </summary>
        protected static string GetFolder(ePathMode type)
        {
            switch (type)
            {
                case ePathMode.ExcutablePath: return Path.GetDirectoryName(Application.ExecutablePath);
                case ePathMode.Default:
                case ePathMode.CommonAppDataPath: return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                case ePathMode.UserAppDataPath: return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                case ePathMode.MyDocPath: return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                case ePathMode.MyPicPath: return Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                case ePathMode.TempPath: return Path.GetTempPath();
                case ePathMode.TempFile: return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                default: return null;
            }
        }
        /// <summary>
        /// Each mode maps to the token that RWCfg.SetPath prefixes to a stored path; SInitPath and
        /// InitPath register %apppath% and %cfg%. Null gives null.
        /// </summary>
        protected static string GetFolderShortcut(ePathMode type)
        {
            switch (type)
            {
                case ePathMode.CfgPath: return "%cfg%";
                case ePathMode.ExcutablePath: return "%apppath%";
                case ePathMode.Default:
                case ePathMode.CommonAppDataPath: return "%CommonApplicationData%";
                case ePathMode.UserAppDataPath: return "%ApplicationData%";
                case ePathMode.MyDocPath: return "%MyDocuments%";
                case ePathMode.MyPicPath: return "%MyPictures%";
                case ePathMode.TempPath: return "%temp%";
                case ePathMode.TempFile: return "%tempfile%";
                default: return null;
            }
        }
        public MyCfg()
            : this(GetDefaultFile())
        { }
        public MyCfg(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName");
            }

            SInitPath();

            // GetFullPath resolves a name that is still relative after expansion against the
            // current directory.
            this.fileName = Path.GetFullPath(AdvEnviroment.ExpandPath(fileName));
            // The comparison ignores case on the full path. It stops a second instance over
            // PrgCfg's file, so that file is reopened only through RWCfg.EditConfigurationFile,
            // which clears PrgCfg first.
            if (PrgCfg != null && string.Compare(this.fileName, PrgCfg.fileName, true) == 0)
            {
                throw new ArgumentException("Can not open root configuration file in this mode!");
            }
            cfgPath = Path.GetDirectoryName(this.fileName);

            LastError = null;
            this.Reload();

            // Reload stores failures instead of throwing; rethrowing here makes construction fail,
            // which the static constructor's fallback depends on.
            if (LastError != null)
            {
                throw LastError;
            }
        }

        public static void SInitPath()
        {
            AdvEnviroment.SetPathExpand("%apppath%", GetFolder(ePathMode.ExcutablePath));
            AdvEnviroment.SetPathExpand("%appname%", GetAppName());
        }
        protected void InitPath()
        {
            SInitPath();
            // Registered per call because cfgPath differs between instances and the expansion
            // table is shared. The CfgPath token that SetPath writes expands to the same folder.
            AdvEnviroment.SetPathExpand("%cfgfile%", this.cfgPath);
            AdvEnviroment.SetPathExpand(GetFolderShortcut(ePathMode.CfgPath), this.cfgPath);
        }

        protected virtual FileStream NewReadFile()
        {
            if (string.IsNullOrEmpty(this.fileName))
            {
                throw new ArgumentNullException("fileName");
            }
            // FileShare.ReadWrite lets the file be read while another handle has it open for
            // writing.
            return new FileStream(this.fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }

        /// <summary>
        /// Returns the number of entries, or -1 with the exception kept in LastError. Load has
        /// already replaced config with an empty dictionary, so after a failure lookups see no
        /// values.
        /// </summary>
        public int Reload()
        {
            try
            {
                return Load();
            }
            catch (Exception ex)
            {
                LastError = ex;
                return -1;
            }
        }

        protected virtual int Load()
        {
            LastError = null;
            config = new Dictionary<string, string>();
            using (StreamReader reader = new StreamReader(NewReadFile(), Encoding.Default))
			{
				try
				{
					// Peek returns -1 at end of stream, which ends the loop.
					while (reader.Peek() >= 0)
					{
						ProcessLine(reader.ReadLine());
					}
				}
				finally
				{
					reader.Close();
				}
            }
            return config.Count;
        }

        protected virtual void ProcessLine(string line)
        {
            string key, data;
            if (SplitLine(line, out key, out data))
            {
                // Dictionary.Add throws on a duplicate, so "Port=1" followed by "port=2" makes the
                // whole load fail, and Reload returns -1.
                config.Add(key.ToLower(), data);
            }
        }

        protected virtual bool SplitLine(string input, out string key, out string data)
        {
            if (!string.IsNullOrEmpty(input))
            {
                // Only the first character marks a comment: "  ;x=1" is not skipped and yields the
                // key "  ;x".
                if (!(input.StartsWith(";") || input.StartsWith("#")))
                {
                    int index = input.IndexOf('=');
                    // The equals sign must not come first, so a key has at least one character;
                    // with "a=1" index is 1 and the key is "a".
                    // Surrounding spaces are kept in key and value.
                    if (index > 0)
                    {
                        key = input.Substring(0, index);
                        data = input.Substring(index + 1);
                        return true;
                    }
                }
            }
            key = data = null;
            return false;
        }

        /// <summary>
        /// A missing key returns null rather than throwing.
        /// </summary>
        public virtual string this[string key]
        {
            get
            {
                if (string.IsNullOrEmpty(key))
                {
                    throw new ArgumentNullException("key");
                }

                key = key.ToLower();
                if (config.ContainsKey(key))
                {
                    return config[key];
                }
                else
                {
                    return null;
                }
            }
        }

        public virtual Exception LastError { get; protected set; }

        public virtual string GetPath(string key)
        {
            return GetPath(key, ePathMode.Default, ePathMode.Default);
        }
        public virtual string GetPath(string key, ePathMode relativePath)
        {
            return GetPath(key, relativePath, ePathMode.Default);
        }
        /// <summary>
        /// With the value "logs\app.log" and relativePath Default, the result is
        /// CommonApplicationData\logs\app.log; a value such as "%cfg%\data" expands to a rooted
        /// path and is returned as expanded.
        /// </summary>
        public virtual string GetPath(string key, ePathMode relativePath, ePathMode unknownPath)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException("key");
            }

            key = key.ToLower();
            if (config.ContainsKey(key))
            {
                string path = config[key];
                if (!string.IsNullOrEmpty(path))
                {
                    // Registering the tokens here makes %cfg% point at this instance's folder,
                    // even when another instance registered it last.
                    InitPath();
                    path = AdvEnviroment.ExpandPath(path);
                    // A relative value is joined to the folder for relativePath, CfgPath to the
                    // file's own folder; Null gives no folder here.
                    return Path.IsPathRooted(path) ? path : Path.Combine(GetFolderFor(relativePath), path);
                }
            }

            // Missing or empty values fall back to the unknownPath folder; CfgPath maps to the
            // file's own folder here too.
            return GetFolderFor(unknownPath);
        }

        /// <summary>
        /// The folder for a path mode, with CfgPath mapped to this file's own folder.
        /// </summary>
        protected string GetFolderFor(ePathMode type)
        {
            return type == ePathMode.CfgPath ? cfgPath : GetFolder(type);
        }

        /// <summary>
        /// Matches the indexer's case-insensitive lookup by lowercasing the key the same way.
        /// </summary>
        public virtual bool Contains(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException("key");
            }

            return config.ContainsKey(key.ToLower());
        }

        #region IEnumerable<KeyValuePair<string,string>>

        /// <summary>
        /// Enumeration yields the lowercased keys with their values as read or last set.
        /// </summary>
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return config.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return config.GetEnumerator();
        }

        #endregion IEnumerable<KeyValuePair<string,string>>
    }
}

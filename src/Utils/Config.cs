using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Collections;
using Telbetec.Utils;
using Telbetec.Utils.Text;

namespace Telbetec.Utils
{
  /// <summary>
  /// Access to configuration file or configuration data source
  /// </summary>
  internal interface IMyCfg : IMySubst, IMyValues, IEnumerable<KeyValuePair<string, string>>
  {
    /// <summary>
    /// Reload all values from their source, are depends to implemetation and to source, also clear unresolved substitutions
    /// </summary>
    /// <returns>If the function succeeds, return 0, otherwise -1 is returned</returns>
    int Reload();

    /// <summary>
    /// Last error during loading configuration data
    /// </summary>
    Exception LastError { get; }
  }

  /// <summary>
  /// Access to configuration file or configuration data source with additional read/write methods
  /// </summary>
  internal interface IRWCfg : IMyCfg, IDisposable
  {
    /// <summary>
    /// Save changed data in configuration, not updated values remains unchanged
    /// </summary>
    /// <returns>If the function succeeds, return 0, otherwise -1 is returned</returns>
    int Save();

    /// <summary>
    /// Runtime data has been changed
    /// </summary>
    bool Changed { get; }

    /// <summary>
    /// Add new values that are not exists in current copy of the config
    /// </summary>
    bool AddNewValues { get; set; }
    /// <summary>
    /// Get or set value of key
    /// </summary>
    /// <param name="key">name of key</param>
    /// <returns>value</returns>
    new string this[string key] { get; set; }
  }

  /// <summary>
  /// Read-only named values that can be listed
  /// </summary>
  internal interface IMyValues : IMySubst, IEnumerable<KeyValuePair<string, string>>
  {
  }

  /// <summary>
  /// Text parser - support try *[KEY] as value of [KEY]
  /// </summary>
  internal interface IMySubst
  {
    /// <summary>
    /// Get value of key, use try if value has try substitution {try *[KEY]}
    /// </summary>
    string this[string key] { get; }

    /// <summary>
    /// Check if key exists in dictionary
    /// </summary>
    /// <param name="key">key</param>
    /// <returns>true if contains</returns>
    bool Contains(string key);
  }
}

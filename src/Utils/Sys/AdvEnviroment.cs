using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Telbetec.Utils.Sys
{
  /// <summary>
  /// Extended environment functions
  /// </summary>
  internal static class AdvEnviroment
  {
    /// <summary>
    /// Default and custom paths fixes dictionary
    /// </summary>
    private static Dictionary<string, string> customPathFix;

    /// <summary>
    /// Set explicit path expands
    /// </summary>
    /// <param name="shortcut">shortcut</param>
    /// <param name="fullPath">path to expand</param>
    public static void SetPathExpand(string shortcut, string fullPath)
    {
      if (string.IsNullOrEmpty(value: shortcut))
        throw new ArgumentNullException(paramName: "shortcut");
      if (customPathFix == null)
        customPathFix = new Dictionary<string, string>();
      // An empty fullPath removes an existing shortcut and never adds a new one; a repeated
      // shortcut overwrites the old path.
      if (customPathFix.ContainsKey(key: shortcut))
      {
        if (string.IsNullOrEmpty(value: fullPath))
        {
          customPathFix.Remove(key: shortcut);
          return;
        }
        customPathFix[key: shortcut] = fullPath;
        return;
      }
      if (!string.IsNullOrEmpty(value: fullPath))
        customPathFix.Add(key: shortcut, value: fullPath);
    }

    /// <summary>
    /// Expand system common path shortcut 
    /// </summary>
    /// <param name="path">path</param>
    /// <returns>path</returns>
    public static string ExpandPath(string path)
    {
      if (string.IsNullOrEmpty(value: path))
        return path;
      path = Environment.ExpandEnvironmentVariables(name: path);
      // Environment variables are expanded first, so a real variable named like a folder token
      // wins over the folder lookup; without a remaining '%' nothing else can match.
      if (!path.Contains(value: "%"))
        return path;
      // Alias tokens run before the enum loop, so these friendlier names resolve to the Personal
      // folder ahead of the generic "%personal%" form.
      ReplacePath(path: ref path, replaceName: "%mydoc%", folderType: Environment.SpecialFolder.Personal);
      ReplacePath(path: ref path, replaceName: "%mydocs%", folderType: Environment.SpecialFolder.Personal);
      ReplacePath(path: ref path, replaceName: "%document%", folderType: Environment.SpecialFolder.Personal);
      ReplacePath(path: ref path, replaceName: "%documents%", folderType: Environment.SpecialFolder.Personal);
      ReplacePath(path: ref path, replaceName: "%mydocument%", folderType: Environment.SpecialFolder.Personal);
      ReplacePath(path: ref path, replaceName: "%mydocuments%", folderType: Environment.SpecialFolder.Personal);
      // Each folder replaces only its first occurrence; the loop stops early once no '%' remains,
      // so a path with one token costs at most one pass.
      foreach (Environment.SpecialFolder folder in Enum.GetValues(enumType: typeof(Environment.SpecialFolder)))
      {
        if (!path.Contains(value: "%"))
          return path;
        ReplacePath(path: ref path, folderType: folder);
      }
      if (customPathFix == null)
        return path;
      foreach (var fix in customPathFix)
      {
        if (!path.Contains(value: "%"))
          return path;
        ReplacePath(path: ref path, replaceFrom: fix.Key, replaceTo: fix.Value);
      }
      return path;
    }

    /// <summary>
    /// Compress common path of the path
    /// </summary>
    /// <param name="path">path</param>
    /// <returns>compressed path</returns>
    public static string CompressPath(string path)
    {
      if (string.IsNullOrEmpty(value: path))
        return path;
      // The first folder prefix that matches wins, in enum order, and only one folder token is
      // ever inserted. Example: "C:\Users\a\Documents\x.jrn" becomes "%Personal%\x.jrn" when
      // Personal matches before any shorter prefix.
      foreach (Environment.SpecialFolder folder in Enum.GetValues(enumType: typeof(Environment.SpecialFolder)))
      {
        string folderPath = Environment.GetFolderPath(folder: folder);
        if (string.IsNullOrEmpty(value: folderPath))
          continue;
        folderPath = folderPath.ToLower();
        if (path.StartsWith(value: folderPath, comparisonType: StringComparison.CurrentCultureIgnoreCase))
          return path.Remove(startIndex: 0, count: folderPath.Length).Insert(startIndex: 0,
            value: string.Format(format: "%{0}%", arg0: folder));
      }
      foreach (DictionaryEntry entry in Environment.GetEnvironmentVariables())
      {
        string key = entry.Key as string;
        string val = entry.Value as string;
        // Values shorter than 15 characters are skipped so that short values such as a drive
        // letter or a number are not turned into variable tokens inside ordinary paths.
        if (string.IsNullOrEmpty(value: key) || string.IsNullOrEmpty(value: val) || val.Length < 15)
          continue;
        // Only the first occurrence of each value is replaced, and later variables see the text
        // already changed by earlier ones.
        ReplacePath(path: ref path, replaceFrom: val, replaceTo: string.Format(format: "%{0}%", arg0: key));
      }
      if (customPathFix == null)
        return path;
      // Custom fixes are applied in reverse (full path back to shortcut), so ExpandPath can
      // restore them if the shortcut keeps its '%' marks.
      foreach (var fix in customPathFix)
        ReplacePath(path: ref path, replaceFrom: fix.Value, replaceTo: fix.Key);
      return path;
    }

    /// <summary>
    /// Replace platform indepened common path (%myDoc%, etc)
    /// </summary>
    /// <param name="path">path to replace</param>
    /// <param name="folderType">folder type</param>
    /// <returns>true if the replacement was done</returns>
    private static bool ReplacePath(ref string path, Environment.SpecialFolder folderType)
    {
      // Built as "%personal%" style from the enum name; matching ignores case, so CompressPath's
      // "%Personal%" expands back.
      string replaceName = string.Format(format: "%{0}%", arg0: folderType).ToLower();
      return ReplacePath(path: ref path, replaceName: replaceName, folderType: folderType);
    }

    /// <summary>
    /// Replace platform indepened common path (%myDoc%, etc)
    /// </summary>
    /// <param name="path">path to replace</param>
    /// <param name="replaceName">Text to replace with path</param>
    /// <param name="folderType">folder type</param>
    /// <returns>true if the replacement was done</returns>
    private static bool ReplacePath(ref string path, string replaceName, Environment.SpecialFolder folderType)
    {
      // Skipping paths without '%' avoids a culture-aware search when no token can be present.
      if (string.IsNullOrEmpty(value: path) || string.IsNullOrEmpty(value: replaceName) || !path.Contains(value: "%"))
        return false;
      // The search ignores case, so "%MyDoc%" matches the lowercase token; the replaced length is
      // the token's length, which equals the matched text here.
      int replaceAt = path.IndexOf(value: replaceName, comparisonType: StringComparison.CurrentCultureIgnoreCase);
      if (replaceAt < 0)
        return false;
      path = path.Remove(startIndex: replaceAt, count: replaceName.Length).Insert(startIndex: replaceAt,
        value: Environment.GetFolderPath(folder: folderType));
      return true;
    }

    /// <summary>
    /// Replace platform indepened common path (%myDoc%, etc)
    /// </summary>
    /// <param name="path">path to replace</param>
    /// <param name="replaceFrom">Text to replace</param>
    /// <param name="replaceTo">text to replace with</param>
    /// <returns>true if the replacement was done</returns>
    private static bool ReplacePath(ref string path, string replaceFrom, string replaceTo)
    {
      if (string.IsNullOrEmpty(value: path) || string.IsNullOrEmpty(value: replaceFrom))
        return false;
      int replaceAt = path.IndexOf(value: replaceFrom, comparisonType: StringComparison.CurrentCultureIgnoreCase);
      if (replaceAt < 0)
        return false;
      path = path.Remove(startIndex: replaceAt, count: replaceFrom.Length).Insert(startIndex: replaceAt, value: replaceTo);
      return true;
    }
  }
}

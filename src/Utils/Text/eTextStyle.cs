using System;

namespace Telbetec.Utils.Text
{
  /// <summary>
  /// Text style
  /// </summary>
  [Flags]
  internal enum eTextStyle
  {
    /// <summary>
    /// no special sttyle
    /// </summary>
    None = 0,
    /// <summary>
    /// bold text
    /// </summary>
    Bold = 1,
    /// <summary>
    /// italic text
    /// </summary>
    Italic = 2,
    /// <summary>
    /// underlined text
    /// </summary>
    Underline = 4,
    /// <summary>
    /// striked text
    /// </summary>
    Strikeout = 8,
    /// <summary>
    /// clear styles (alignments)
    /// </summary>
    Clear = 16
  }
}

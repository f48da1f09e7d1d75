using Telbetec.Translations;

namespace Telbetec.JournalAnalyserHU.JrnData
{
  /// <summary>
  /// Journal item type
  /// </summary>
  internal enum eJrnItemType
  {
    /// <summary>
    /// Receipt item 
    /// </summary>
    Receipt = 0,
    /// <summary>
    /// Sale report item
    /// </summary>
    Report,
    /// <summary>
    /// Cash In item
    /// </summary>
    CashIn,
    /// <summary>
    /// Cash out item
    /// </summary>
    CashOut,
    /// <summary>
    /// Cash exchange item
    /// </summary>
    CashExchange,
    /// <summary>
    /// Open day
    /// </summary>
    OpenDay, 
    /// <summary>
    /// Drawer open
    /// </summary>
    DrwRep,
    /// <summary>
    /// Recognized error (printer out of paper, etc)
    /// </summary>
    Error,
    /// <summary>
    /// Unknown item
    /// </summary>
    Other
  }
}

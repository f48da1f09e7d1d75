using System;

namespace Telbetec.JournalAnalyserHU
{
  /// <summary>
  /// Search request interface
  /// </summary>
  internal interface ISearchRequest
  {
    /// <summary>
    /// Indicate the search value is empty - do not search
    /// </summary>
    Boolean EmptyValue { get; }
    /// <summary>
    /// Search name
    /// </summary>
    String ItemName{ get; }
    /// <summary>
    /// Serarch amount
    /// </summary>
    String Amount { get; }
    /// <summary>
    /// Check if date and time is in currently set range of date time
    /// </summary>
    /// <param name="dateTime">date/time to check</param>
    /// <returns>True if date/time is in currently set range</returns>
    Boolean IsInDateLimit(DateTime dateTime);
  }
}

using System;
using System.Collections;
using System.ComponentModel;
using System.Text;
using Telbetec.Translations;

namespace Telbetec.JournalAnalyserHU.JrnData
{
  /// <summary>
  /// Журналный элемент для использования в компонентах
  /// </summary>
  internal interface IJrnItemsList
  {
    /// <summary>
    /// row index
    /// </summary>
    [DisplayTranslationName(name: "DataItemID"), Browsable(browsable: false)]
    Int32 ItemID{ get; }
    /// <summary>
    /// journal date
    /// </summary>
    [DisplayTranslationName(name: "Date")]
    DateTime Date { get; }
    /// <summary>
    /// type name from translations
    /// </summary>
    [DisplayTranslationName(name: "DataType")]
    String TypeName { get; }
    /// <summary>
    /// type of journal item
    /// </summary>
    [DisplayTranslationName(name: "DataType"), Browsable(browsable: false)]
    eJrnItemType Type { get; }
    /// <summary>
    /// Value indicate that data was interrupted bewarn Z day flags
    /// </summary>
    [DisplayTranslationName(name: "DataInterrupted"), Browsable(browsable: false)]
    Boolean Interrupted { get; }
    /// <summary>
    /// Amount of data
    /// </summary>
    [DisplayTranslationName(name: "DataAmount")]
    String Amount { get; }
    /// <summary>
    /// notes
    /// </summary>
    [DisplayTranslationName(name: "DataNote")]
    String Note { get; }
    /// <summary>
    /// value list
    /// </summary>
    [DisplayTranslationName(name: "Data")]
    IList Data{ get; }

    /// <summary>
    /// Search request
    /// </summary>
    /// <param name="searchValue">value to search</param>
    /// <returns>If the function succeeds, return true, otherwise false is returned</returns>
    Boolean Contains(ISearchRequest searchValue);

    /// <summary>
    /// Search in the list
    /// </summary>
    /// <param name="searchValue">value to search</param>
    /// <returns>If the function succeeds, return index, otherwise -1 is returned</returns>
    Int32 GetPosition(ISearchRequest searchValue);

    /// <summary>
    /// Search in the list, starting at specified position
    /// </summary>
    /// <param name="searchValue">value to search</param>
    /// <param name="startPosition">start position</param>
    /// <returns>If the function succeeds, return index, otherwise -1 is returned</returns>
    Int32 GetPosition(ISearchRequest searchValue, Int32 startPosition);

    /// <summary>
    /// Details for list
    /// </summary>
    /// <returns>If the function succeeds, return details, otherwise journal item returns</returns>
    Object GetDetails();

    /// <summary>
    /// Get bufferef receipt string for interactive receipt window
    /// </summary>
    /// <returns>receipt string</returns>
    String GetReceipt();
  }

  /// <summary>
  /// Name value pair generic 
  /// </summary>
  internal interface INamedValue
  {
    /// <summary>
    /// Report 
    /// </summary>
    [DisplayTranslationName(name: "ReportName")]
    String Name { get; }
    /// <summary>
    /// Valules 
    /// </summary>
    [DisplayTranslationName(name: "ReportValue")]
    String Value { get; }

  }

  /// <summary>
  /// Receipt details
  /// </summary>
  internal interface IReceiptDetails : IReportDetails
  {
    /// <summary>
    /// Receipt ID
    /// </summary>
    [DisplayTranslationName(name: "ReceiptId")]
    String ReceiptId { get; }

}
  /// <summary>
  /// Receipt item generic interface
  /// </summary>
  internal interface IReceiptItem
  {
    /// <summary>
    /// operation
    /// </summary>
    [DisplayTranslationName(name: "ItemOperation")]
    String Operation { get; }
    /// <summary>
    /// Item name
    /// </summary>
    [DisplayTranslationName(name: "ItemName")]
    String ItemName { get; }
    /// <summary>
    /// price
    /// </summary>
    [DisplayTranslationName(name: "ItemUnitPrice")]
    String UnitPrice { get; }
    /// <summary>
    /// quantity
    /// </summary>
    [DisplayTranslationName(name: "ItemQuantity")]
    String Quantity { get; }
    /// <summary>
    /// Unit of measure name
    /// </summary>
    [DisplayTranslationName(name: "ItemUnitName")]
    String UnitName { get; }
    /// <summary>
    /// Total value
    /// </summary>
    [DisplayTranslationName(name: "ItemTotalValue")]
    String TotalValue { get; }
    /// <summary>
    /// Group number
    /// </summary>
    [DisplayTranslationName(name: "TurnoverGroup")]
    String TurnoverGroup { get; }
    /// <summary>
    /// Check subtotal is addition
    /// </summary>
    /// <returns>true is myst be added to receipt</returns>
    Boolean IsPriceAdjust();
    /// <summary>
    /// Check subtotal is addition
    /// </summary>
    /// <param name="firstAfterSubtotal">first adjust after the subtotal</param>
    /// <returns>true is myst be substracted from subtotal</returns>
    Boolean SetSubtotalPriceAdjust(Boolean firstAfterSubtotal);

    /// <summary>
    /// Create receipt line(a) and return receipt string
    /// </summary>
    /// <param name="receipt">cuttent receipt</param>
    void AppendReceiptLines(StringBuilder receipt);
  }

  /// <summary>
  /// Simple report details
  /// </summary>
  internal interface IReportDetails : ISimpleDetails
  {
    /// <summary>
    /// Report ID currently in type of report
    /// </summary>
    [DisplayTranslationName(name: "ReportId")]
    String ReportId { get; }
  }

  /// <summary>
  /// Simple datails generic interface
  /// </summary>
  internal interface ISimpleDetails
  {
    /// <summary>
    /// File name
    /// </summary>
    [DisplayTranslationName(name: "FileName")]
    String FileName { get; }
    /// <summary>
    /// File position
    /// </summary>
    [DisplayTranslationName(name: "FilePosition")]
    String FilePosition { get; }
    /// <summary>
    /// journal line position
    /// </summary>
    [DisplayTranslationName(name: "JournalPosition")]
    String JournalPosition { get; }

  }
}

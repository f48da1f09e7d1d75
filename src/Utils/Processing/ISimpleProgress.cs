using System;

namespace Telbetec.Utils.Processing
{
  /// <summary>
  /// Simple processing class, for UI thread only
  /// </summary>
  internal interface ISimpleProgress
  {
    /// <summary>
    /// Start processing with unknown lengh
    /// </summary>
    /// <param name="alowAbort">allow abort</param>
    /// <param name="message">message to diaplay</param>
    void Start(bool alowAbort, string message);
    
    /// <summary>
    /// Start processing with known max count
    /// </summary>
    /// <param name="alowAbort">allow abort</param>
    /// <param name="message">message to diaplay</param>
    /// <param name="maxCount">maximal progress</param>
    void Start(bool alowAbort, string message, int maxCount);

    /// <summary>
    /// Report processing position
    /// </summary>
    /// <param name="position">current position</param>
    void Report(int position);
    
    /// <summary>
    /// Increase progress position by 1
    /// </summary>
    void Next();

    /// <summary>
    /// Set error to display during processing end
    /// </summary>
    /// <param name="ex">exception to display</param>
    void SetError(Exception ex);
    
    /// <summary>
    /// Set message to display during processing end
    /// </summary>
    /// <param name="message">message</param>
    /// <param name="error">ia an error message</param>
    void Result(string message, bool error);

    /// <summary>
    /// Finish processing, reset all data
    /// </summary>
    void Finished();

    /// <summary>
    /// Get value if the user or the application aborted processing 
    /// </summary>
    Boolean Aborted { get; }
    
    /// <summary>
    /// Clear aborted state - call befor new processing
    /// </summary>
    void ClearAbort();
  }
}

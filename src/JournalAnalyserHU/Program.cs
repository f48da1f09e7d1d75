/*
 * Launches the main window with the command-line arguments. Also defines the exception raised when
 * rebuilding a receipt's text fails, which carries whatever text was built up to that point.
 */
using System;
using System.Windows.Forms;

using Telbetec.Translations;

namespace Telbetec.JournalAnalyserHU
{
    static class Program
    {
        /// <summary>
        /// The arguments are paths of journal files or folders to open.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.Run(new MainForm(args));
        }
    }

    /// <summary>
    /// Its message is MyLang.GetReceiptException, so a language file can change the wording.
    /// </summary>
    internal class GetReceiptException : ApplicationException
    {
        public GetReceiptException(Exception innerException, System.Text.StringBuilder incompleteReceipt)
            : base(MyLang.GetReceiptException, innerException)
        {
            // A null builder gives a null ReceiptText instead of throwing.
            ReceiptText = (incompleteReceipt == null ? null : incompleteReceipt.ToString()); 
        }

        public GetReceiptException(Exception innerException, string incompleteReceipt)
            : base(MyLang.GetReceiptException, innerException)
        {
            ReceiptText = incompleteReceipt;
        }

        public string ReceiptText { get; }
    }
}

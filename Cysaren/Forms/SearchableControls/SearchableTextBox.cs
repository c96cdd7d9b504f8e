using System.Windows.Forms;

namespace Cysaren.Forms.SearchableControls
{
    /// <summary>
    /// A multi-line text box for lists of entries, one a line.
    /// </summary>
    public class SearchableTextBox : TextBox
    {
        public SearchableTextBox()
        {
            Multiline = true;
            ScrollBars = ScrollBars.Vertical;
        }

        /// <summary>
        /// The selection start to go back to, such as where a search in the text began.
        /// </summary>
        public int OriginalSelectionStart { get; set; }
    }
}

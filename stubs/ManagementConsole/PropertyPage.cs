// Stand-in for MMC 3.0: the pages of a node's property sheet (the Properties verb).
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace Microsoft.ManagementConsole
{
    public class PropertyPageCollection : Collection<PropertyPage>
    {
    }

    /// <summary>A page of the property sheet: a title and a control; the sheet's buttons call its On… methods.</summary>
    public class PropertyPage
    {
        public string Title { get; set; }
        public Control Control { get; set; }

        protected internal virtual void OnInitialize()
        {
        }

        protected internal virtual bool OnApply()
        {
            return true;
        }

        protected internal virtual bool OnOK()
        {
            return true;
        }

        protected internal virtual bool QueryCancel()
        {
            return true;
        }

        protected internal virtual void OnCancel()
        {
        }

        protected internal virtual void OnDestroy()
        {
        }
    }
}

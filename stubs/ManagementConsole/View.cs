// Stand-in for MMC 3.0: the views of a scope node; a form view hosts a WinForms control in the result pane.
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Microsoft.ManagementConsole.Advanced;

namespace Microsoft.ManagementConsole
{
    /// <summary>The view shown when the node is selected; DefaultIndex picks it.</summary>
    public class ViewDescriptionCollection : Collection<FormViewDescription>
    {
        public int DefaultIndex { get; set; }
    }

    /// <summary>A form view: ViewType (a FormView) hosting a control of ControlType.</summary>
    public class FormViewDescription
    {
        public string DisplayName { get; set; }
        public Type ViewType { get; set; }
        public Type ControlType { get; set; }
    }

    /// <summary>A control hosted in a form view gets its view before the view initializes.</summary>
    public interface IFormViewControl
    {
        void Initialize(FormView view);
    }

    /// <summary>A view of the result pane, belonging to one scope node.</summary>
    public class View
    {
        public ScopeNode ScopeNode { get; internal set; }

        /// <summary>Selects the node in the scope tree, which shows its view.</summary>
        public void SelectScopeNode(ScopeNode scopeNode)
        {
            ConsoleWindow.Current.Select(scopeNode);
        }

        protected internal virtual void OnInitialize(AsyncStatus status)
        {
        }
    }

    public class FormView : View
    {
        public Control Control { get; internal set; }
    }
}

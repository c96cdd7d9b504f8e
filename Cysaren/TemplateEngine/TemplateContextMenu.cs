using System.ComponentModel;
using System.Windows.Forms;

namespace Cysaren.TemplateEngine
{
    /// <summary>
    /// The context menu of a text box that holds a template: each variable of its context, with its
    /// value as an example, inserted at the caret when clicked.
    /// </summary>
    public class TemplateContextMenu : ContextMenuStrip
    {
        public TemplateVariableContext TemplateVariableContext { get; set; }

        protected override void OnOpening(CancelEventArgs e)
        {
            Items.Clear();
            if (TemplateVariableContext != null)
            {
                foreach (var variable in TemplateVariableContext.Variables)
                {
                    string text = "%" + variable.Key + "%";
                    Items.Add(text + "   (" + variable.Value + ")", null, delegate
                    {
                        TextBoxBase textBox = SourceControl as TextBoxBase;
                        if (textBox != null)
                            textBox.SelectedText = text;
                    });
                }
            }
            e.Cancel = Items.Count == 0;
            base.OnOpening(e);
        }
    }
}

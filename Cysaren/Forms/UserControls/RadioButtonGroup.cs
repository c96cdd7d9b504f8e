using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Cysaren.Forms.UserControls
{
    /// <summary>
    /// A group of the radio buttons it holds (also inside nested panels). The selected button's
    /// index is its place among RadioButtons, or its Tag as a number when UseRadioButtonTagAsIndex is set.
    /// </summary>
    public class RadioButtonGroup : SingleLineGroupBox
    {
        /// <summary>
        /// Raised when the user checks another button of the group.
        /// </summary>
        public event EventHandler SelectedRadioButtonIndexChanged;

        public bool UseRadioButtonTagAsIndex { get; set; }

        public RadioButton[] RadioButtons
        {
            get { return FindRadioButtons(this).ToArray(); }
        }

        public RadioButton SelectedRadioButton
        {
            get { return RadioButtons.FirstOrDefault(r => r.Checked); }
        }

        /// <summary>
        /// The index of the checked button, -1 when none is; setting an index no button has unchecks all.
        /// </summary>
        public int SelectedRadioButtonIndex
        {
            get
            {
                RadioButton selected = SelectedRadioButton;
                return selected == null ? -1 : IndexOf(selected);
            }
            set
            {
                foreach (RadioButton radioButton in RadioButtons)
                    radioButton.Checked = IndexOf(radioButton) == value;
            }
        }

        /// <summary>
        /// The buttons are watched from the moment the group is shown, so the checks that the
        /// designer code and the page make while building do not count as a change.
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            foreach (RadioButton radioButton in RadioButtons)
                radioButton.CheckedChanged += RadioButton_CheckedChanged;
        }

        private void RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (((RadioButton)sender).Checked && SelectedRadioButtonIndexChanged != null)
                SelectedRadioButtonIndexChanged(this, EventArgs.Empty);
        }

        private int IndexOf(RadioButton pRadioButton)
        {
            return UseRadioButtonTagAsIndex ? Convert.ToInt32(pRadioButton.Tag) : Array.IndexOf(RadioButtons, pRadioButton);
        }

        private static IEnumerable<RadioButton> FindRadioButtons(Control pParent)
        {
            foreach (Control control in pParent.Controls)
            {
                if (control is RadioButton)
                    yield return (RadioButton)control;
                foreach (RadioButton radioButton in FindRadioButtons(control))
                    yield return radioButton;
            }
        }
    }
}

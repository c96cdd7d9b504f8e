using System.Drawing;

namespace Cysaren.ComponentModel
{
    /// <summary>
    /// What a grid shows in a cell beside its value: an icon and its tooltip.
    /// </summary>
    public class DataGridCellInfo
    {
        public Image Icon { get; set; }

        public string ToolTip { get; set; }
    }
}

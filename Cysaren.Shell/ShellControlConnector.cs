using System.Collections.Generic;
using System.ComponentModel;

namespace Cysaren.Shell
{
	/// <summary>Keeps several shell controls on the same folder: a change in one is passed to the others.</summary>
	public class ShellControlConnector : Component
	{
		private readonly List<IShellControl> m_Controls = new List<IShellControl>();

		public void RegisterShellControl(IShellControl p_Control)
		{
			if (!m_Controls.Contains(p_Control))
				m_Controls.Add(p_Control);
		}

		public void DeregisterShellControl(IShellControl p_Control)
		{
			m_Controls.Remove(p_Control);
		}

		/// <summary>Tells the other controls that the sender shows another folder.</summary>
		public void PathChanged(IShellControl p_Sender, ItemIdList p_ItemIdList)
		{
			foreach (var control in m_Controls.ToArray())
				if (control != p_Sender)
					control.FolderChanged(p_ItemIdList);
		}

		/// <summary>Tells the other controls that the sender selected another file (null: none).</summary>
		public void SelectedFileChanged(IShellControl p_Sender, ItemIdList p_ItemIdList)
		{
			foreach (var control in m_Controls.ToArray())
				if (control != p_Sender)
					control.SelectedFileChange(p_ItemIdList);
		}
	}
}

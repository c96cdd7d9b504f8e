using System;
using System.Windows.Forms;

namespace Cysaren.Shell
{
	/// <summary>The hidden window to which the shell sends the change notices of a ShellChangeNotifier.</summary>
	internal class ChangeNotifyWindow : Control
	{
		private readonly ShellChangeNotifier m_Notifier;

		public ChangeNotifyWindow(ShellChangeNotifier p_Notifier)
		{
			m_Notifier = p_Notifier;
			Visible = false;
			CreateHandle();
		}

		protected override void WndProc(ref Message m)
		{
			if (m.Msg == ShellChangeNotifier.ShellNotifyMessageId)
				m_Notifier.DoBroadcastMessage(ref m);
			else
				base.WndProc(ref m);
		}
	}

	/// <summary>A change the shell reported, with the paths of the objects involved.</summary>
	public class ChangeNotificationEventArgs : EventArgs
	{
		public ChangeNotificationEventArgs(NotificationEvents p_Event, string p_Path1, string p_Path2)
		{
			Event = p_Event;
			Path1 = p_Path1;
			Path2 = p_Path2;
		}

		/// <summary>The kind of change.</summary>
		public NotificationEvents Event { get; private set; }
		/// <summary>The changed object (the old name of a renamed one).</summary>
		public string Path1 { get; private set; }
		/// <summary>The new name of a renamed object, else empty.</summary>
		public string Path2 { get; private set; }
	}

	/// <summary>A change the shell reported, with the absolute item id lists of the objects involved.</summary>
	public class ChangeNotificationPidlEventArgs : EventArgs
	{
		public ChangeNotificationPidlEventArgs(NotificationEvents p_Event, ItemIdList p_Pidl1, ItemIdList p_Pidl2)
		{
			Event = p_Event;
			Pidl1 = p_Pidl1;
			Pidl2 = p_Pidl2;
		}

		public NotificationEvents Event { get; private set; }
		public ItemIdList Pidl1 { get; private set; }
		public ItemIdList Pidl2 { get; private set; }
	}
}

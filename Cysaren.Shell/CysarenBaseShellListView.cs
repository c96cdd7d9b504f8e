/*
 * A Windows Forms list view base for shell controls that keeps the sort column and order,
 * per-column widths and an initialization flag, and can be linked to a ShellControlConnector.
 * ISupportInitialize drives setup: BeginInit clears the flag, and EndInit sets it, checks that
 * checkboxes have a connector, applies system styles and font, runs FullRefresh unless
 * NoFillOnStartup is set, draws the header sort arrows and raises Initialized. SortColumn,
 * Sorting, Sort and UpdateColumnBitmaps share the sort state, and subclasses supply the column
 * setup, refresh, navigation and folder-change behaviour.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Cysaren.Language;


#endregion

namespace Cysaren.Shell
{
	[ToolboxItem(false)]
	public class CysarenBaseShellListView : SystemListView, ISupportInitialize, ISupportInitializeNotification, IShellControl, DropTargetHost.DropTargetListItem
	{
		#region Private Members

		private ShellControlConnector mShellControlConnector;

		private ShellListBaseItem m_DropItem;

		protected bool m_Initialized;

		private bool mNoFillOnStartup;
		private bool mIsDropTarget;
		/// <summary>
		/// A SortColumn of -1 means no column is sorted, which is also what the SortColumn setter
		/// treats as sorting disabled.
		/// </summary>
		private int m_SortColumn = -1, mNumColumns;

		/// <summary>
		/// The constructor fills every entry with CysarenHiddenColumnWidth, so any column never
		/// given a width reads as hidden.
		/// </summary>
		protected int[] m_currentColumnWidths = new int[MAX_COLUMNS + 1];

		protected SHCOLUMNID[] m_UsedShColumnIds = new SHCOLUMNID[MAX_COLUMNS];

		public static int CysarenHiddenColumnWidth = -3;
		public static int CysarenRecentlyAddedColumn = -2;

		/// <summary>
		/// Both arrays above are sized from this value when each instance is created, so changing
		/// it later does not resize arrays that already exist.
		/// </summary>
		public static int MAX_COLUMNS = 255;

		private bool _ShellContextMenu;

		internal ShellBrowser shellBrowser = new ShellBrowser();
		private EventHandler InitializedDelegate;

		#endregion

		public CysarenBaseShellListView()
		{
			for (int i = 0; i < m_currentColumnWidths.Length; i++)
			{
				m_currentColumnWidths[i] = CysarenHiddenColumnWidth;
			}
		}

		#region Public Properties

		/// <summary>
		/// Connects this control to a ShellControlConnector component, which allows to synchronize
		/// several shell controls.
		/// </summary>
		[DefaultValue(null),
		 Description("Connects this control to a ShellControlConnector component, which allows to synchronize several shell controls."),
		 Category("ShellBrowser")]
		public ShellControlConnector ShellControlConnector
		{
			get
			{
				shellBrowser.IsNetworkBrowsingAllowed(DesignMode);
				return mShellControlConnector;
			}
			set
			{
				// The connector stays unchanged when IsNetworkBrowsingAllowed(DesignMode) returns
				// true; otherwise the old connector deregisters this control before the new one
				// registers it.
				if (shellBrowser.IsNetworkBrowsingAllowed(DesignMode))
				{
					return;
				}
				if (mShellControlConnector != null)
				{
					mShellControlConnector.DeregisterShellControl(this);
				}
				mShellControlConnector = value;
				if (mShellControlConnector != null)
				{
					mShellControlConnector.RegisterShellControl(this);
				}
			}
		}

		public SHCOLUMNID[] UsedSHColumnIDs
		{
			get { return m_UsedShColumnIds; }
		}

		protected ShellListBaseItem DropItem
		{
			get { return m_DropItem; }
			set { m_DropItem = value; }
		}

		protected int[] CurrentColumnWidths
		{
			get { return m_currentColumnWidths; }
			set { m_currentColumnWidths = value; }
		}

		protected ShellBrowser ShellBrowser
		{
			get { return shellBrowser; }
			set { shellBrowser = value; }
		}

		[Description(
			"If set to true, the control will not fill automatically after it was created. The FullRefresh method must be called explicitly Since filling shell control with the appropriate items is a costly operation, this property can be useful to prevent unnecessary refreshes of the control."),
		 Category("ShellBrowser"),
		 DefaultValue(false)]
		public bool NoFillOnStartup
		{
			get { return mNoFillOnStartup; }
			set { mNoFillOnStartup = value; }
		}

		/// <summary>
		/// Indicates whether the component should accept drop operations.
		/// </summary>
		public bool IsDropTarget
		{
			get
			{
				return mIsDropTarget;
			}
			set
			{
				mIsDropTarget = value;
			}
		}

		/// <summary>
		/// This property is true if the component is completely initialized.
		/// </summary>
		[Description("This property is true if the component is completely initialized."),
		 Category("ShellBrowser")]
		public bool IsInitialized
		{
			get { return m_Initialized; }
		}

		[Browsable(false)]
		public bool IsInitializing
		{
			get { return !m_Initialized; }
		}


		void ISupportInitialize.BeginInit()
		{
			m_Initialized = false;
		}

		/// <summary>
		/// Because this hides the base property with new, the header arrows are redrawn only when
		/// the value really changes and is set through this type.
		/// </summary>
		public new SortOrder Sorting
		{
			get { return base.Sorting; }
			set
			{
				if (base.Sorting == value)
				{
					return;
				}
				base.Sorting = value;
				UpdateColumnBitmaps();
			}
		}

		/// <summary>
		/// The column according to which the listed objects are sorted.
		/// If this is set to a negative value, sorting is disabled, this is useful to
		/// insert large amounts of items, e.g. during a search.
		/// </summary>
		[Description("The column according to which the listed objects are sorted.If this is set to a negative value, sorting is disabled, this is useful toinsert large amounts of items, e.g. during a search."),
		 DefaultValue(-1),
		 Category("ShellBrowser")]
		public virtual int SortColumn
		{
			get { return m_SortColumn; }
			// The range check applies only once the control is initialized, so values set before
			// EndInit are accepted even when the columns do not exist yet.
			set
			{
				if ((value >= Columns.Count) && IsInitialized)
				{
					throw new ArgumentOutOfRangeException(CodeHelper.String.ite_SortColExceedsAvailCols);
				}
				// Choosing the current column again flips the order: Ascending becomes Descending,
				// and Descending or None becomes Ascending. For example, if column 2 is Ascending,
				// choosing 2 gives Descending, while choosing 3 keeps Descending and moves the
				// arrow to column 3.
				if (m_SortColumn == value)
				{
					if (Sorting == SortOrder.Ascending)
					{
						Sorting = SortOrder.Descending;
					}
					else
					{
						Sorting = SortOrder.Ascending;
					}
				}
				else
				{
					m_SortColumn = value;
					UpdateColumnBitmaps();
				}
				// After sorting, the first selected item is scrolled into view, and each shell
				// item refreshes its ghosted state and overlay image. A negative column sets
				// Sorting to None instead.
				if (m_SortColumn >= 0)
				{
					Sort();
					if (SelectedItems.Count > 0)
					{
						SelectedItems[0].EnsureVisible();
					}
					ShellListBaseItem listItem;
					foreach (ListViewItem item in Items)
					{
						listItem = item as ShellListBaseItem;
						if (listItem != null)
						{
							listItem.RefreshGhostedState();
							listItem.RefreshOverlayImageIndex();
						}
					}
				}
				else
				{
					Sorting = SortOrder.None;
				}
			}
		}

		[Browsable(false)]
		protected internal int NumColumns
		{
			get { return mNumColumns; }
			set
			{
				mNumColumns = value;
				// The value needs to be reset now to avoid an exception later
				if (SortColumn >= mNumColumns)
				{
					SortColumn = 0;
				}
			}
		}

		[DefaultValue(true),
		 Category("ShellBrowser"),
		 Description("Indicates whether the Windows ShellContextMenu should be shown or not.")]
		public bool ShellContextMenu
		{
			get { return _ShellContextMenu; }
			set { _ShellContextMenu = value; }
		}

		#endregion

		#region Public Methods

		protected void RefreshColumns()
		{
			InitColumns();
			// Each item is cast to ShellListItem and rebuilds its column texts after InitColumns
			// has set up the columns.
			for (int i = 0; i < Items.Count; i++)
			{
				(Items[i] as ShellListItem).CompleteColumns(true);
			}
		}

		protected virtual void InitColumns()
		{
		}

		public virtual void SmartRefresh()
		{
		}

		public virtual void FullRefresh()
		{
		}

		public virtual bool GoUp()
		{
			return false;
		}

		protected override void OnColumnClick(ColumnClickEventArgs e)
		{
			// Setting SortColumn before calling the base method lets ColumnClick handlers see the
			// new sort state.
			SortColumn = e.Column;
			base.OnColumnClick(e);
		}


		protected void UpdateColumnBitmaps()
		{
			if (Columns == null)
			{
				return;
			}
			for (int i = 0; i < Columns.Count; i++)
			{
				// Only the sort column shows an arrow, for the current Sorting, and every other
				// column is cleared to None.
				SetColumnBitmap(i,
												(i == SortColumn) ? (Sorting) : SortOrder.None);
			}
		}

		public void Sort()
		{
			// A negative sort column skips the base Sort, so the item order stays as inserted
			// while sorting is disabled.
			if (SortColumn < 0)
			{
				return;
			}
			base.Sort();
		}

		#endregion

		#region Initialization Stuff

		void ISupportInitialize.EndInit()
		{
			// The flag is set first, so IsInitialized and the SortColumn range check are already
			// in force while FullRefresh and the Initialized handlers run.
			m_Initialized = true;
			if ((ShellControlConnector == null) && CheckBoxes)
			{
				// CheckBoxes is turned off before the exception so the control is not left with
				// checkboxes, and none of the later setup steps run.
				CheckBoxes = false;
				throw new ArgumentOutOfRangeException("CheckBoxes",
					CodeHelper.String.ite_ShellConnectorRequiredForCheckBoxes);
			}
			if (UseSystemStyles)
			{
				EnableSystemStyles();
			}
			if (UseSystemFont)
			{
				Font = SystemFonts.IconTitleFont;
			}
			if (!NoFillOnStartup)
			{
				FullRefresh();
			}
			UpdateColumnBitmaps();
			if (InitializedDelegate != null)
			{
				InitializedDelegate(this, new System.EventArgs());
			}
		}

		#endregion

		#region Actions (via ShellBrowser connection)

		[Description("Gets called if the selected file should change.")]
		public virtual void SelectedFileChange(ItemIdList p_ItemIdList)
		{
		}

		[Description("Gets called if the active folder should change.")]
		public virtual void FolderChanged(ItemIdList p_ItemIdList)
		{
		}

		#endregion

		[Description("This event is fired after the initialization of the component.")]
		public event EventHandler Initialized
		{
			// Synchronized locks on the instance, so concurrent subscribe and unsubscribe calls
			// cannot lose an update to the combined delegate.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				InitializedDelegate =
					(EventHandler)Delegate.Combine(InitializedDelegate, value);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				InitializedDelegate =
					(EventHandler)Delegate.Remove(InitializedDelegate, value);
			}
		}
	}
}

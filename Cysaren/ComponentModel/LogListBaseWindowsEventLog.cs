using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using Cysaren.Data;

namespace Cysaren.ComponentModel
{
    /// <summary>
    /// The entries of the Windows event log of T as a sortable list for a grid, newest first, read
    /// in the background: Begin tells the count, Step the entries read, Finished the end.
    /// </summary>
    public class LogListBaseWindowsEventLog<T> : BindingList<T> where T : LogObjectBaseWindowsEventLog<T>, new()
    {
        public delegate void GetIconEventHandler(T pItem, out DataGridCellInfo pCellInfo);

        private const int cStepEntries = 100;
        private static LogListBaseWindowsEventLog<T> m_Instance;
        private PropertyDescriptor m_SortProperty;
        private ListSortDirection m_SortDirection;
        private EventLogEx m_EventLog;

        public event EventHandler InitBgThreadBegin;
        public event EventHandler InitBgThreadStep;
        public event EventHandler InitBgThreadFinished;
        public event EventHandler Sorting;
        public event EventHandler Sorted;

        /// <summary>
        /// Gives the icon of an entry (IconImage) when the entries are read.
        /// </summary>
        public event GetIconEventHandler GetIcon;

        /// <summary>
        /// The one list of the program, read when first used.
        /// </summary>
        public static LogListBaseWindowsEventLog<T> Instance
        {
            get
            {
                lock (typeof(LogListBaseWindowsEventLog<T>))
                {
                    if (m_Instance == null)
                    {
                        m_Instance = new LogListBaseWindowsEventLog<T>();
                        m_Instance.Refresh();
                    }
                    return m_Instance;
                }
            }
        }

        /// <summary>
        /// The index a search starts from and the one it found.
        /// </summary>
        public int SearchFromAndResultIndex { get; set; }

        public EventLogEx EventLog
        {
            get { return m_EventLog ?? (m_EventLog = new EventLogEx(LogObjectBaseWindowsEventLog<T>.WindowsEventLog.Log)); }
        }

        /// <summary>
        /// Reads the entries again in the background; they replace the list on the thread that called
        /// this (the console's), once all are read.
        /// </summary>
        public void Refresh()
        {
            SynchronizationContext context = SynchronizationContext.Current;
            Thread thread = new Thread(delegate ()
            {
                List<T> items = Read();
                if (context != null)
                    context.Post(delegate { Fill(items); }, null);
                else
                    Fill(items);
            });
            thread.IsBackground = true;
            thread.Start();
        }

        private List<T> Read()
        {
            EventLogEntryCollection entries = EventLog.Entries;
            int count = entries.Count;
            Raise(InitBgThreadBegin, new IntEventArgs(count));
            List<T> items = new List<T>(count);
            for (int i = count - 1; i >= 0; i--)
            {
                items.Add(LogObjectAdapterWindowsEventLog.FromEventLogEntry<T>(entries[i]));
                if (items.Count % cStepEntries == 0)
                    Raise(InitBgThreadStep, new IntEventArgs(items.Count));
            }
            return items;
        }

        private void Fill(List<T> pItems)
        {
            RaiseListChangedEvents = false;
            ClearItems();
            foreach (T item in pItems)
            {
                if (GetIcon != null)
                {
                    DataGridCellInfo cellInfo;
                    GetIcon(item, out cellInfo);
                    item.IconImage = cellInfo.Icon;
                }
                Add(item);
            }
            if (m_SortProperty != null)
                Sort(m_SortProperty, m_SortDirection);
            RaiseListChangedEvents = true;
            ResetBindings();
            Raise(InitBgThreadFinished, new IntEventArgs(pItems.Count));
        }

        private void Raise(EventHandler pEvent, EventArgs pArgs)
        {
            if (pEvent != null)
                pEvent(this, pArgs);
        }

        private void Sort(PropertyDescriptor pProperty, ListSortDirection pDirection)
        {
            List<T> items = (List<T>)Items;
            Comparer comparer = Comparer.Default;
            int sign = pDirection == ListSortDirection.Ascending ? 1 : -1;
            items.Sort((x, y) => sign * comparer.Compare(SortValue(pProperty, x), SortValue(pProperty, y)));
        }

        /// <summary>
        /// The value of pProperty of pItem, as text unless it compares itself (an icon).
        /// </summary>
        private static object SortValue(PropertyDescriptor pProperty, T pItem)
        {
            object value = pProperty.GetValue(pItem);
            return value == null || value is IComparable ? value : value.ToString();
        }

        protected override bool SupportsSortingCore
        {
            get { return true; }
        }

        protected override bool IsSortedCore
        {
            get { return m_SortProperty != null; }
        }

        protected override PropertyDescriptor SortPropertyCore
        {
            get { return m_SortProperty; }
        }

        protected override ListSortDirection SortDirectionCore
        {
            get { return m_SortDirection; }
        }

        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            Raise(Sorting, EventArgs.Empty);
            m_SortProperty = prop;
            m_SortDirection = direction;
            Sort(prop, direction);
            Raise(Sorted, EventArgs.Empty);
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        protected override void RemoveSortCore()
        {
            m_SortProperty = null;
        }
    }
}

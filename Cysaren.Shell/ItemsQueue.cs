using System;
using System.Collections.Generic;

namespace Cysaren.Shell
{
  internal partial class ItemsQueue<T> where T : class
  {
    protected readonly List<T> m_List = new List<T>();

    /// <summary>
    /// Adds an  item to the list
    /// </summary>
    /// <param name="item">new item</param>
    public void Add(T item)
    {
      lock (m_List)
      {
        m_List.Add(item);
      }
    }

    /// <summary>
    /// Removes an item from the list
    /// </summary>
    /// <param name="item"></param>
    /// <returns>successful removal or not</returns>
    public bool Remove(T item)
    {
      bool ret;
      lock (m_List)
      {
        ret = m_List.Remove(item);
      }
      return ret;
    }

    /// <summary>
    /// Clears the list up
    /// </summary>
    /// <returns>number of items removed</returns>
    public int Clear()
    {
      int itemCount;

      lock (m_List)
      {
        itemCount = m_List.Count;
        m_List.Clear();
      }
      return itemCount;
    }

    /// <summary>
    /// Atomically dequeues the first item in the list (FIFO)
    /// </summary>
    /// <returns>first queued item; null if empty</returns>
    public T DequeueFirst()
    {
      T ret;

      lock (m_List)
      {
        if (m_List.Count == 0)
          return null;

        ret = m_List[0];
        m_List.RemoveAt(0);
      }
      return ret;
    }

    /// <summary>
    /// Atomically dequeues the last item in the list (LIFO)
    /// </summary>
    /// <returns>last queued item; null if empty</returns>
    public T DequeueLast()
    {
      T ret;

      lock (m_List)
      {
        int lastItemIndex;

        lastItemIndex = m_List.Count - 1;
        if (lastItemIndex < 0)
          return null;

        ret = m_List[lastItemIndex];
        m_List.RemoveAt(lastItemIndex);
      }

      return ret;
    }

    /// <summary>
    /// Number of currently queued items
    /// </summary>
    public int Count
    {
      get
      {
        int count;
        lock (m_List)
        {
          count = m_List.Count;
        }
        return count;
      }
    }

    /// <summary>
    /// Removes all items inside the list that comply to the given predicate method
    /// </summary>
    /// <param name="determineRemoveItem">
    /// the predicate method
    /// </param>
    /// <returns>the number of items successfully removed</returns>
    public int RemoveItems(DetermineRemoveItem determineRemoveItem)
    {
      if (determineRemoveItem == null)
      {
        throw new ArgumentNullException();
      }

      int itemsRemoved = 0;
      lock (m_List)
      {
        for (int i = 0; i < m_List.Count; )
        {
          T listItem = m_List[i];
          if (determineRemoveItem(listItem))
          {
            m_List.RemoveAt(i);
            ++itemsRemoved;
          }
          else
          {
            ++i;
          }
        }
      }
      return itemsRemoved;
    }
  }
}

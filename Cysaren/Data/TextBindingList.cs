using System;
using System.ComponentModel;

namespace Cysaren.Data
{
    /// <summary>
    /// A bindable list of text lines. OnBeforeRemove tells about each line before it leaves the list.
    /// </summary>
    public class TextBindingList : BindingList<string>
    {
        public event EventHandler<EventArgs<string>> OnBeforeRemove;

        protected override void RemoveItem(int pIndex)
        {
            EventHandler<EventArgs<string>> handler = OnBeforeRemove;
            if (handler != null)
                handler(this, new EventArgs<string>(this[pIndex]));
            base.RemoveItem(pIndex);
        }
    }
}

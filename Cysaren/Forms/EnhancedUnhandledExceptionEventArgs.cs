using System;

namespace Cysaren.Forms
{
    /// <summary>
    /// Tells about an exception nothing caught; a handler that deals with it sets Handled.
    /// </summary>
    public class EnhancedUnhandledExceptionEventArgs : EventArgs
    {
        public EnhancedUnhandledExceptionEventArgs(object pExceptionObject)
        {
            ExceptionObject = pExceptionObject;
        }

        public object ExceptionObject { get; private set; }

        public bool Handled { get; set; }
    }
}

namespace Cysaren.Data
{
    /// <summary>
    /// Event data that carries the object the event is about.
    /// </summary>
    public class EventArgs<T> : System.EventArgs
    {
        public EventArgs(T pReferencedObject)
        {
            ReferencedObject = pReferencedObject;
        }

        public T ReferencedObject { get; private set; }
    }
}

namespace Cysaren.Data
{
    /// <summary>
    /// Event data that carries an object of any type.
    /// </summary>
    public class ObjectEventArgs : EventArgs<object>
    {
        public ObjectEventArgs(object pReferencedObject)
            : base(pReferencedObject)
        {
        }
    }
}

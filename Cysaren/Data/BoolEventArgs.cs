namespace Cysaren.Data
{
    /// <summary>
    /// Event data that carries the new state of a switch.
    /// </summary>
    public class BoolEventArgs : EventArgs<bool>
    {
        public BoolEventArgs(bool pValue)
            : base(pValue)
        {
        }

        public bool Value
        {
            get { return ReferencedObject; }
        }
    }
}

namespace Cysaren.Data
{
    /// <summary>
    /// Event data that carries a number, such as a count or an index.
    /// </summary>
    public class IntEventArgs : EventArgs<int>
    {
        public IntEventArgs(int pValue)
            : base(pValue)
        {
        }

        public int Value
        {
            get { return ReferencedObject; }
        }
    }
}

namespace Cysaren.Forms
{
    /// <summary>
    /// What a worker thread reports to a progress display; every member may be called from any thread.
    /// </summary>
    public interface IProgressCallback
    {
        /// <summary>
        /// Starts the progress at pMinimum, running up to pMaximum.
        /// </summary>
        void Begin(int pMinimum, int pMaximum);

        void Increment(int pValue);

        void SetText(string pText);

        /// <summary>
        /// Shows pText, added below the texts before when pAppend is set, else in their place.
        /// </summary>
        void SetText(string pText, bool pAppend);

        /// <summary>
        /// Hands an object of the worker's own (such as a running count) to the display.
        /// </summary>
        void SetCustomObject(object pCustomObject);

        /// <summary>
        /// Set once the user asked to stop; the worker then ends and calls Finish.
        /// </summary>
        bool IsAborting { get; }

        /// <summary>
        /// Marks that an error occurred, so the texts stay shown after Finish.
        /// </summary>
        void ErrorOccured();

        /// <summary>
        /// The work is over.
        /// </summary>
        void Finish();
    }
}

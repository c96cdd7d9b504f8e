using Cysaren.Data;

namespace Cysaren.ExchangeServerToolbox
{
    public sealed partial class Settings
    {
        /// <summary>
        /// Signals that a page changed a rule collection (pSender) or a rule (pArgs): there are
        /// changes to save or discard.
        /// </summary>
        public void Changed(object pSender, ObjectEventArgs pArgs)
        {
            SaveUndoEnable = true;
        }
    }
}

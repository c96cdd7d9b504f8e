/*
 * Holds the snap-in GUID as one shared string constant.
 */
namespace Cysaren.ExchangeServerToolbox.MMC3
{
    public static class MMCConstants
    {
        public const string cSnapInGUID = "{6A105D57-8A31-41da-8D74-762B146A8C25}";
    }
}

// Stand-in for Redemption's RedemptionLoader: creates RDO objects without COM registration.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Redemption
{
    /// <summary>
    /// Creates sessions from the Redemption library at DllLocation32Bit/64Bit; this assembly is
    /// that library, so a set location must name an existing file.
    /// </summary>
    public static class RedemptionLoader
    {
        public static string DllLocation32Bit { get; set; }

        public static string DllLocation64Bit { get; set; }

        public static RDOSession new_RDOSession()
        {
            string location = Environment.Is64BitProcess ? DllLocation64Bit : DllLocation32Bit;
            if (!string.IsNullOrEmpty(location) && !File.Exists(location))
            {
                throw new COMException("Could not load " + location, unchecked((int)0x8007007E));
            }
            return new RDOSession();
        }
    }
}

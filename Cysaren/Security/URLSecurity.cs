using Microsoft.Win32;

namespace Cysaren.Security
{
    /// <summary>
    /// The security zones of the web browser (Internet Explorer's zone map).
    /// </summary>
    public static class URLSecurity
    {
        /// <summary>
        /// The maker's web sites (the placeholder domain of the product's links).
        /// </summary>
        private static readonly string[] sCysarenSoftwareSites = { "example.com" };

        private const int cTrustedSitesZone = 2;

        /// <summary>
        /// Puts the maker's sites into the trusted sites zone of the current user, for http and https.
        /// </summary>
        public static void AddCysarenSoftwareSites()
        {
            foreach (string site in sCysarenSoftwareSites)
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Internet Settings\ZoneMap\Domains\" + site))
                {
                    key.SetValue("http", cTrustedSitesZone);
                    key.SetValue("https", cTrustedSitesZone);
                }
            }
        }
    }
}

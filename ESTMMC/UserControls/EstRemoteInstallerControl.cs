using Cysaren.Forms.UserControls;

namespace Cysaren.ExchangeServerToolbox.UserControls
{
    /// <summary>
    /// The remote installer of the product's Outlook add-in, as the setup shows it.
    /// </summary>
    public class EstRemoteInstallerControl : RemoteInstallerControl
    {
    }
}

namespace Cysaren.ServiceProcess
{
    /// <summary>
    /// What Service.HandleServiceExeParams did with the service program's command line.
    /// </summary>
    public enum ServiceInstallResult
    {
        /// <summary>Neither /install nor /uninstall: the program runs as the service.</summary>
        NoInstallParameter,
        InstallSuccess,
        /// <summary>The program holds no service to install.</summary>
        InstallFailure,
        /// <summary>The install failed and was undone.</summary>
        InstallRollback,
        UnInstallSuccess,
        UnInstallFailure
    }
}

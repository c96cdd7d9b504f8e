namespace Cysaren.ServiceModel
{
    /// <summary>
    /// What the running program serves.
    /// </summary>
    public static class ApplicationControl
    {
        /// <summary>
        /// Where the running product's WCF services live.
        /// </summary>
        public static WCFServiceHosts ServiceHost { get; set; }

        /// <summary>
        /// A new channel to the helper program (ServiceHost.RemoteEndPointExe) serving IApplicationControl.
        /// </summary>
        public static IApplicationControl InstanceWCF
        {
            get { return ServiceHost.CreateChannel<IApplicationControl>(); }
        }
    }
}

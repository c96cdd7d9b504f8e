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
    }
}

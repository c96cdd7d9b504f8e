namespace Cysaren.IO.Path
{
    /// <summary>
    /// The framework's namespace of path helpers, which the programs alias as Path; a namespace, so
    /// that Path stays System.IO.Path where System.IO and Cysaren.IO are both used. No part calls a
    /// type of it.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}

using System.ServiceModel;

namespace Cysaren.ServiceModel
{
    /// <summary>
    /// What a helper program of the product serves at ApplicationControl.ServiceHost: calls into an
    /// assembly in its process, and its end.
    /// </summary>
    [ServiceContract]
    public interface IApplicationControl : ITestChannel
    {
        /// <summary>
        /// Calls the public static method pMethodName without arguments of the type pTypeName in the
        /// assembly at pAssemblyPath.
        /// </summary>
        [OperationContract]
        void InvokeMethod(string pAssemblyPath, string pTypeName, string pMethodName);

        /// <summary>
        /// Ends the helper program.
        /// </summary>
        [OperationContract]
        void ShutdownApplication();
    }
}

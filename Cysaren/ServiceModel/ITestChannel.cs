using System.ServiceModel;

namespace Cysaren.ServiceModel
{
    /// <summary>
    /// Lets a client check that a service answers before it uses it.
    /// </summary>
    [ServiceContract]
    public interface ITestChannel
    {
        [OperationContract]
        void TestChannel();
    }
}

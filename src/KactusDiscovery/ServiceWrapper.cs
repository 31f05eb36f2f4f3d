namespace KactusDiscovery
{
    using System.ServiceModel;

    /// <summary>
    /// Opens a channel of contract T to the application server at net.tcp://valueA/valueB, valueA
    /// being the server's host and port and valueB the service's name; NetTcpBinding, because the
    /// contract requires a session.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            var factory = new ChannelFactory<T>(new NetTcpBinding(), "net.tcp://" + valueA + "/" + valueB);
            Channel = factory.CreateChannel();
        }
    }
}

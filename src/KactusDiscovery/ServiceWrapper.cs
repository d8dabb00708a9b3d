using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Abre el canal de cliente WCF hacia el servidor de aplicaciones Kactus.
    /// </summary>
    public class ServiceWrapper<T>
    {
        /// <summary>
        /// valueA: servidor y puerto (host:puerto); valueB: nombre del servicio.
        /// </summary>
        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.Transport),
                                                              new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
            Channel = factory.CreateChannel();
        }

        public T Channel { get; private set; }
    }
}

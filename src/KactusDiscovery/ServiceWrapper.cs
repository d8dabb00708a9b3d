using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Abre el canal de cliente WCF hacia el servidor de aplicaciones Kactus.
    /// </summary>
    public class ServiceWrapper<T>
    {
        /// <summary>
        /// servidor: host:puerto; servicio: nombre del servicio.
        /// </summary>
        public ServiceWrapper(string servidor, string servicio)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.Transport),
                                                              new EndpointAddress("net.tcp://" + servidor + "/" + servicio));
            Channel = factory.CreateChannel();
        }

        public T Channel { get; private set; }
    }
}

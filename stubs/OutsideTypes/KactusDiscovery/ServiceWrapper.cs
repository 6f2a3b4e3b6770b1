// Stand-in for the service-discovery wrapper that finds the application server and opens a WCF
// channel to it. This one looks nothing up: the address comes from the two values as
// Set_Appserver describes them.
namespace KactusDiscovery
{
    using System;
    using System.ServiceModel;

    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        /// <summary>
        /// valueA names the server with its static port, host:port; a valueB that is not blank is
        /// taken as the whole endpoint address instead.
        /// </summary>
        public ServiceWrapper(String valueA, String valueB)
        {
            String address = String.IsNullOrWhiteSpace(valueB) ? "net.tcp://" + valueA + "/" : valueB;
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address);
            KnownTypesBehavior.Apply(factory.Endpoint);
            Channel = factory.CreateChannel();
        }
    }
}

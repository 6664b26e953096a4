using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        private T channel;

        public ServiceWrapper(string server, string port)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            EndpointAddress address = new EndpointAddress("net.tcp://" + server + ":" + port + "/" + typeof(T).Name);
            this.channel = new ChannelFactory<T>(binding, address).CreateChannel();
        }

        public T Channel
        {
            get { return this.channel; }
        }
    }
}

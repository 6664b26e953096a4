// Stand-in for the Kactus application server: hosts IGatewayWcfService on net.tcp so that the adapter can run.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;
using KactusGateway.ServiceReference;

namespace KactusServer
{
    public class Program
    {
        public static void Main(string[] args)
        {
            string port = args.Length > 0 ? args[0] : "8090";
            ServiceHost host = new ServiceHost(typeof(KactusService));
            ServiceEndpoint endpoint = host.AddServiceEndpoint(typeof(IGatewayWcfService), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + port + "/IGatewayWcfService");
            foreach (OperationDescription operation in endpoint.Contract.Operations)
            {
                // Mono ignores [ServiceKnownType(typeof(object[]))] on synchronous operations.
                operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operation.Behaviors.Add(new ObjectArraySerializerBehavior(operation));
            }
            host.Description.Behaviors.Add(new FaultReplyBehavior());
            host.Open();
            Console.WriteLine("KactusServer listening on " + endpoint.Address);
            Thread.Sleep(Timeout.Infinite);
        }
    }

    public class ObjectArraySerializerBehavior : DataContractSerializerOperationBehavior
    {
        public ObjectArraySerializerBehavior(OperationDescription operation) : base(operation)
        {
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            List<Type> types = new List<Type>(knownTypes);
            types.Add(typeof(object[]));
            return new DataContractSerializer(type, name, ns, types);
        }
    }

    // Mono's own fault reply has no fault code nor RelatesTo, and the WCF client drops it: this one reaches the client.
    public class FaultReplyBehavior : IServiceBehavior, IErrorHandler
    {
        public void ApplyDispatchBehavior(ServiceDescription description, ServiceHostBase host)
        {
            foreach (ChannelDispatcher dispatcher in host.ChannelDispatchers)
            {
                dispatcher.ErrorHandlers.Add(this);
            }
        }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            fault = Message.CreateMessage(version, new FaultCode("Sender"), error.Message, null);
            fault.Headers.RelatesTo = OperationContext.Current.IncomingMessageHeaders.MessageId;
        }

        public bool HandleError(Exception error)
        {
            return true;
        }

        public void AddBindingParameters(ServiceDescription description, ServiceHostBase host, Collection<ServiceEndpoint> endpoints, BindingParameterCollection parameters)
        {
        }

        public void Validate(ServiceDescription description, ServiceHostBase host)
        {
        }
    }
}

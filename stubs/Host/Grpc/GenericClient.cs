// Replacement for the generic gRPC client: calls "service/method" on the given channel, with
// protobuf marshallers for the message types.
using System.Collections.Generic;
using System.Threading;
using Google.Protobuf;
using Grpc.Core;
using GenericGrpcStandard.Interfaces;

namespace GenericGrpcStandard.Interfaces
{
    public interface IGenericClient
    {
        TResponse Invoke<TRequest, TResponse>(Channel channel, string service, string method, TRequest request)
            where TRequest : class, IMessage<TRequest>, new()
            where TResponse : class, IMessage<TResponse>, new();

        IEnumerable<TResponse> InvokeStreamed<TRequest, TResponse>(Channel channel, string service, string method, TRequest request)
            where TRequest : class, IMessage<TRequest>, new()
            where TResponse : class, IMessage<TResponse>, new();
    }
}

namespace GenericGrpcStandard.Client
{
    public class GenericClient : IGenericClient
    {
        /// <summary>A unary call: one request, one answer.</summary>
        public TResponse Invoke<TRequest, TResponse>(Channel channel, string service, string method, TRequest request)
            where TRequest : class, IMessage<TRequest>, new()
            where TResponse : class, IMessage<TResponse>, new()
        {
            return new DefaultCallInvoker(channel).BlockingUnaryCall(CreateMethod<TRequest, TResponse>(MethodType.Unary, service, method), null, new CallOptions(), request);
        }

        /// <summary>A server-streaming call: every answer the server streams, in order.</summary>
        public IEnumerable<TResponse> InvokeStreamed<TRequest, TResponse>(Channel channel, string service, string method, TRequest request)
            where TRequest : class, IMessage<TRequest>, new()
            where TResponse : class, IMessage<TResponse>, new()
        {
            var responses = new List<TResponse>();
            using (var call = new DefaultCallInvoker(channel).AsyncServerStreamingCall(CreateMethod<TRequest, TResponse>(MethodType.ServerStreaming, service, method), null, new CallOptions(), request))
            {
                while (call.ResponseStream.MoveNext(CancellationToken.None).GetAwaiter().GetResult())
                {
                    responses.Add(call.ResponseStream.Current);
                }
            }

            return responses;
        }

        public static Method<TRequest, TResponse> CreateMethod<TRequest, TResponse>(MethodType type, string service, string method)
            where TRequest : class, IMessage<TRequest>, new()
            where TResponse : class, IMessage<TResponse>, new()
        {
            return new Method<TRequest, TResponse>(type, service, method, CreateMarshaller<TRequest>(), CreateMarshaller<TResponse>());
        }

        private static Marshaller<T> CreateMarshaller<T>() where T : class, IMessage<T>, new()
        {
            var parser = new MessageParser<T>(() => new T());
            return Marshallers.Create(message => message.ToByteArray(), parser.ParseFrom);
        }
    }
}

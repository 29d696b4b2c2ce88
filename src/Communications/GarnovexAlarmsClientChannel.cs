using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using CredentialsManager.Framework.Credentials;
using CredentialsManager.Framework.Registry;
using Grpc.Core;

namespace Garnovex.Alarms.Types.Communications
{
    /// <summary>
    /// Process-wide singleton holding the gRPC channel. Lazy&lt;T&gt; makes creation thread-safe
    /// and runs it at most once, so any failure or path choice made on first access is kept for the
    /// rest of the process.
    /// </summary>
    public class GarnovexAlarmsClientChannel
    {
        private static readonly Lazy<GarnovexAlarmsClientChannel> _instance = new Lazy<GarnovexAlarmsClientChannel>(() => new GarnovexAlarmsClientChannel());
        public Channel ClientChannel { get; set; }

        public static GarnovexAlarmsClientChannel Instance => _instance.Value;

        private GarnovexAlarmsClientChannel()
        {
			string certLocation;
			// The application domain's base directory is the application's root, with or without a
			// request; should it be null or a bad path, an empty certificate location is passed on.
			try
            {
				certLocation = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Certificates");
            }
			catch (ArgumentNullException)
            {
				certLocation = string.Empty;
            }
			catch (ArgumentException)
            {
				certLocation = string.Empty;
            }
			catch (NullReferenceException)
            {
				certLocation = string.Empty;
            }

            // 134217728 bytes is 128 × 1024 × 1024, which lets large waveform responses through;
            // both directions share the limit.
            var channelOptions = new List<ChannelOption>
            {
		        new ChannelOption("grpc.initial_reconnect_backoff_ms", 100), // Gives 100ms between attempts to connect if initial attempt fails
		        new ChannelOption("grpc.max_receive_message_length", 134217728),  // Max message size is 128MB
		        new ChannelOption("grpc.max_send_message_length", 134217728)
	        };

            var registryReader = new RegistryReader();
            var thumbprint = registryReader.GetThumbprint();

            var credentialRouter = new CredentialManagerRouter(certLocation, thumbprint);
            var readCredentials = credentialRouter.GetChannelCredentials();


            // Without credentials from the router, the channel falls back to an unencrypted
            // connection to the same address.
            if (readCredentials != null)
            {
                // The address comes from the "GarnovexWebService" app setting, with localhost:23200
                // used when that setting is absent.
                ClientChannel = new Channel(ConfigurationManager.AppSettings["GarnovexWebService"] ?? "localhost:23200",
                    readCredentials,
                    channelOptions);
            }
            else
            {
                ClientChannel = new Channel(ConfigurationManager.AppSettings["GarnovexWebService"] ?? "localhost:23200",
                    ChannelCredentials.Insecure,
                    channelOptions);
            }
        }
    }
}

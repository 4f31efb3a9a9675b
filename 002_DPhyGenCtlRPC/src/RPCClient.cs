/*
 * Client side of a .NET Remoting link over TCP: Connect registers a uniquely named channel, gets a
 * proxy for the DPhyGenCtlServer object at the given host and port, and registers with command
 * 100001 to obtain a client ID. RPCCommand then forwards command codes and byte arguments under
 * that ID. Any transport failure tears down the channel.
 */
using System;
using System.Runtime.Remoting;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;


namespace DPhyGenCtlRPC {
	public class RPCClient
	{
		private float m_version = 1.0f;
		public RPCClient() { }

		public float GetVersion() { return m_version; }
		/// <summary>
		/// Returns 0 on success, the server's negative code if registration is refused, or -1 on an
		/// exception.
		/// </summary>
		public int Connect(string hostName, int port)
		{
			int clientID = 0;
			if (m_hostName != null)
				Disconnect();

			// An empty name or "localhost" is replaced by DPHYGEN_RPC_HOST when that variable is
			// set, otherwise by this machine's DNS host name.
			if (hostName.Trim() == "" || hostName == "localhost") {
				string rpcHost = Environment.GetEnvironmentVariable("DPHYGEN_RPC_HOST");
				hostName = string.IsNullOrEmpty(rpcHost) ? Dns.GetHostName() : rpcHost;
			}

			try {

				Dictionary<string, string> properties = new Dictionary<string, string>();
				// The static counter keeps channel names unique across reconnects, because
				// registering a second channel under an already registered name fails.
				properties.Add("name", "DPhyGenCtlTCPChan" + (m_chanID ++) );
				m_tcpChannel = new TcpChannel(properties, new BinaryClientFormatterSinkProvider(), new BinaryServerFormatterSinkProvider());
				ChannelServices.RegisterChannel(m_tcpChannel, false);
				string objUri = "tcp://" + hostName + ":" + port + "/DPhyGenCtlServer";
				m_server = (RPCServerInterface) Activator.GetObject(typeof(DPhyGenCtlRPC.RPCServerInterface), objUri);

				// Sends the previous ID, which is 0 on the first connect.
				clientID = m_server.RPCCmd(m_clientID, 100001);

				if (clientID < 0)
					return clientID;

				m_clientID = clientID;
				m_hostName = hostName;

				return 0;

			} catch (System.Exception ex) {
				ex.ToString();
				System.Console.WriteLine( ex.ToString() );
				Disconnect(false);
				return -1;
			}
		}

		public void Disconnect()
		{
			Disconnect(true);
		}

		/// <summary>
		/// With detach false the server is not told, which suits a link that has already failed.
		/// </summary>
		public void Disconnect(bool detach)
		{
			try {
				if (detach)
					m_server.RPCCmd(m_clientID, 100002);

				if (m_tcpChannel != null) {
					m_tcpChannel.StopListening(null);
					ChannelServices.UnregisterChannel(m_tcpChannel);
				}
			} catch {
			}

			m_tcpChannel = null;
			m_hostName = null;
			m_server = null;
		}

		public int RPCCommand(int cmd)
		{
			return RPCCommand(cmd, null);
		}

		public int RPCCommand(int cmd, byte[] args)
		{
			byte[] resp = null;
			return RPCCommand(cmd, args, ref resp);
		}

		public int RPCCommand(int cmd, byte[] args, ref byte[] resp)
		{
			int status = 0;

			// -100004 means not connected, and -100000 below means the call threw and the
			// connection was dropped.
			if (m_server == null)
				return -100004;
		
			try {
				status = m_server.RPCCmd(m_clientID, cmd, args, ref resp);
			} catch {
				Disconnect(false);
				return -100000;
			}

			return status;
		}

		private static int m_chanID = 0;
		public string m_hostName;
		private int m_clientID;
		private TcpChannel m_tcpChannel;
		private RPCServerInterface m_server;

	}
}

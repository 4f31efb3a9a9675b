/*
 * Opens a TCP remoting channel on the given port and registers RPCServerInterface as a SingleCall
 * object, so each incoming call gets a fresh interface object that forwards to the static
 * Callback. Callback admits one attached client at a time and routes every other command to a
 * single static callback. The callback, client ID and registration flag are static, so all
 * RPCServer instances share them.
 */
using System.Collections.Generic;

using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Reflection;
using System.Windows.Forms;

namespace DPhyGenCtlRPC
{
    public class RPCServer
    {
        // Supplies support for networking (and manages our client ID).
        private static RPCCallback m_callback = null;
        private static int m_clientID = 0;
        private static int m_nextClientID = 1;
        private static bool m_uriRegistered = false;    // Mono refuses a second registration of the URI

        private System.Runtime.Remoting.Channels.Tcp.TcpChannel m_tcpChannel;

        private bool m_ready;
        public bool Ready
        {
            get { return m_ready; }
            private set { m_ready = value; }
        }



        #region Server
        // RPC SERVER SECTION

        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand)]
        public RPCServer(int port, RPCCallback callback)
        {
            try
            {
                string boathouseName = "DPhyGenCtlServer";   // the URI RPCClient asks for
                System.Collections.IDictionary properties = new System.Collections.Hashtable();

                properties["port"] = port.ToString();
                properties["name"] = "tcp" + port.ToString();
                string bindTo = System.Environment.GetEnvironmentVariable("DPHYGEN_RPC_HOST");
                if (!string.IsNullOrEmpty(bindTo)) properties["bindTo"] = bindTo;   // e.g. 127.0.0.1: loopback only

                m_tcpChannel = new TcpChannel(properties, null, null);
                ChannelServices.RegisterChannel(m_tcpChannel, false);

                // Only the first instance in the process registers the service type; later
                // instances open their own channel but reuse that registration.
                if (!m_uriRegistered)
                    RemotingConfiguration.RegisterWellKnownServiceType(typeof(RPCServerInterface), boathouseName, WellKnownObjectMode.SingleCall);
                m_uriRegistered = true;

                this.SetCallback(callback);

                this.Ready = true;
            }
            catch
            {
                // Any failure while opening the channel or registering leaves Ready false,
                // possibly before the callback was set, so callers check Ready.
                this.Ready = false;
            }
        }

        public void Dispose()
        {
            if (m_tcpChannel != null)
            {
                m_tcpChannel.StopListening(null);
                ChannelServices.UnregisterChannel(m_tcpChannel);
                m_tcpChannel = null;
            }

            // These fields are static, so disposing any instance drops the callback and client for
            // all instances. m_nextClientID keeps counting, so client IDs are never reused.
            m_callback = null;
            m_clientID = 0;
        }


        // This is a static function used by all RPCServerInterface instances, acting
        // as a single entry point into user-defined functionality. 
        public static int Callback(int clientID, int cmd, byte[] args, ref byte[] resp)
        {
            if (m_callback == null)
            {
                return RPCBaseErrs.NO_CALLBACK;
            }
                
            // ATTACH is always accepted and replaces any current client: the first ATTACH returns
            // 1, a second returns 2, and client 1 then gets SERVER_BUSY. The callback's own return
            // value for ATTACH is discarded.
            if (cmd == RPCBaseCmds.ATTACH)
            {
                m_clientID = m_nextClientID++;
                m_callback(cmd, args, ref resp);
                return m_clientID;
            }
            if (m_clientID == 0)
            {
                // With no client attached, every other command returns 0 without reaching the
                // callback.
                return 0;
            }
            if ( clientID != m_clientID )
            {
                return RPCBaseErrs.SERVER_BUSY; // ERROR
            }
            // DETACH frees the slot without calling the callback.
            if (cmd == RPCBaseCmds.DETACH)
            {
                m_clientID = 0;
                return 0;
            }
            return m_callback(cmd, args, ref resp);
        }

        public void SetCallback(RPCCallback callback)
        {
           m_callback = callback;
        }
        #endregion

    }
}

using System;

namespace DPhyGenCtlRPC
{
    /// <summary>
    /// A fresh instance per call that holds no state and forwards everything to RPCServer.Callback.
    /// </summary>
    public class RPCServerInterface : MarshalByRefObject
    {
        /// <summary>
        /// This overload and the next discard any reply bytes.
        /// </summary>
        public int RPCCmd(int clientID, int cmd)
        {
            byte[] resp = null;
            return RPCServer.Callback(clientID, cmd, null, ref resp);
        }

        public int RPCCmd(int clientID, int cmd, byte[] args)
        {
            byte[] resp = null;
            return RPCServer.Callback(clientID, cmd, args, ref resp);
        }

        public int RPCCmd(int clientID, int cmd, byte[] args, ref byte[] resp)
        {
            return RPCServer.Callback(clientID, cmd, args, ref resp);
        }



    }

    public class RPCBaseCmds
    {
        public const int ATTACH = 100001;
        public const int DETACH = 100002;
        public const int ENABLE_SLAVE_MODE = 100003;
        public const int SLAVE_EXIT = 100004;
    }

    /// <summary>
    /// The errors lie at -100000 and below, apart from positive client IDs and the 0 that Callback
    /// returns.
    /// </summary>
    public class RPCBaseErrs
    {
        public const int RPC_FAILED = -100000;          // RPC FAILED (Used for pre-condition messages).
        public const int RPC_NOT_LICENSED = -100001;    // RPC Not Licensed
        public const int SERVER_BUSY = -100002;          // Server is already talking to a client.
        public const int NO_CALLBACK = -100003;          // Server has no callback defined.
        public const int NO_SERVER_CONNECTION = -100004;        // Server is not connected or established 
    }



}

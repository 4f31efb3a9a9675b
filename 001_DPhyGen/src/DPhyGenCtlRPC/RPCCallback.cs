/*
 * Callback given a command and argument bytes; it can replace resp and returns an int.
 */
namespace DPhyGenCtlRPC
{
    public delegate int RPCCallback(int cmd, byte[] args, ref byte[] resp);
}

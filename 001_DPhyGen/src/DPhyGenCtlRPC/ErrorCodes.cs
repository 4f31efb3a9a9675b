namespace PGCommLib
{
    /// <summary>
    /// Return codes of the RPC client calls (RPCScript, DPhyGenCtlRPCClient). Values below zero are
    /// errors; other codes come back unchanged from the server.
    /// </summary>
    public enum ErrorCodes
    {
        OPERATION_SUCCESSFUL = 0,
        FAIL = -1,
        PARAM_VAL_OUT_OF_RANGE = -108,
    }
}

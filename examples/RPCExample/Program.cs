using System;
using DPhyGenCtlRPC;

// Drives a running DPhyGenCtl over RPC (RPC enabled by Connect > Enable RPC..., or by its port as the
// program's second command-line argument).
// Usage: mono RPCExample.exe <port> [host]   (host defaults to 127.0.0.1)
static class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.WriteLine("usage: RPCExample <port> [host]");
            return 1;
        }
        int port = int.Parse(args[0]);
        string host = (args.Length > 1) ? args[1] : "127.0.0.1";
        string errMsg = "", statusMsg = "";

        DPhyGenCtlRPCClient client = new DPhyGenCtlRPCClient();
        if (client.Connect(host, port) < 0)
        {
            Console.WriteLine("Can't connect to DPhyGenCtl at {0}:{1}", host, port);
            return 1;
        }

        float guiVersion = 0;
        int rc = client.RPCQuery(RPCCmds.GET_GUI_VERSION, ref guiVersion, ref errMsg, ref statusMsg);
        Report("GET_GUI_VERSION", rc, errMsg, statusMsg);
        Console.WriteLine("  GUI version {0}", guiVersion);

        rc = client.RPCCmdF(RPCCmds.SET_HS_BIT_RATE, 1.5e9f, ref errMsg, ref statusMsg);
        Report("SET_HS_BIT_RATE 1.5 Gb/s", rc, errMsg, statusMsg);

        // DCS short write "set display on", LP mode, virtual channel 0, added to the command list.
        rc = client.AddMIPICmd("Display on", RPCDefs.DCS_SHORT_WRITE, RPCDefs.SET_DISPLAY_ON, false, RPCDefs.DT_LP, 0,
                               0, 0, 0, "", null, ref errMsg, ref statusMsg);
        Report("ADD_MIPI_COMMAND", rc, errMsg, statusMsg);

        client.Disconnect();
        return 0;
    }

    static void Report(string what, int rc, string errMsg, string statusMsg)
    {
        Console.WriteLine("{0}: rc={1} error=\"{2}\" status=\"{3}\"", what, rc, errMsg, statusMsg);
    }
}

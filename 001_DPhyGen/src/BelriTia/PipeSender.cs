/*
 * Connects to a named pipe opened by PipeReceiver and writes serialized objects to it, one
 * blocking send at a time. ConnectToReceiver moves the state from IDLE to CONNECTED. SendMsg only
 * runs in CONNECTED and returns there after the receiver has read the bytes. Any failure calls
 * PipeCleanUp, which resets the state to IDLE, so the caller must connect again before sending.
 */
using System;
using System.IO.Pipes;
using System.Runtime.Serialization.Formatters.Binary;

namespace BelriTia
{
    public class PipeSender
    {
        public const int IDLE = 0;
        public const int CONNECTING = 10;
        public const int CONNECTED = 11;
        public const int WAIT_RECEIVER_GET_MESSAGE = 12;

        public int m_state = IDLE;
        public NamedPipeClientStream m_pipeSender = null;
        public string m_pipeName = "";

        public BinaryFormatter m_formatter = new BinaryFormatter();

        public PipeSender()
        {
        }

        public PipeSender(string pipeBaseName, bool isServer,
            int msTimeOut)
        {
            // These suffixes are the reverse of PipeReceiver's, so each side's sender targets the
            // other side's receiver name.
            string pipeName = pipeBaseName + (isServer ? "Sender" : "Receiver");

            //Create
            ConnectToReceiver(pipeName, msTimeOut);
        }

        public void PipeCleanUp()
        {
            m_pipeName = "";

            try
            {
                if (m_pipeSender != null)
                {
                    m_pipeSender.Close();
                    m_pipeSender.Dispose();
                    m_pipeSender = null;
                }
            }
            catch (Exception)
            {
            }

            m_state = IDLE;
        }

        public bool IsConnected()
        {
            if (m_pipeSender == null)
                return false;
            return m_pipeSender.IsConnected;
        }

        public int ConnectToReceiver(string pipeName, int timeOut)
        {
            //Server may need to call this only once
            //Client will need to call this 1+ times
            if (m_state != IDLE)
                return ERR.RErr(-1, "PipeMgr.ConnectToReceiver error: pipe busy");

            try
            {
                m_state      = CONNECTING;
                m_pipeName   = pipeName;

                m_pipeSender = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut, PipeOptions.Asynchronous);
                // Connect throws if no receiver accepts within timeOut milliseconds. The catch
                // then resets the state to IDLE so that a client can retry.
                m_pipeSender.Connect(timeOut);
                m_state = CONNECTED;
            }
            catch (Exception E)
            {
                PipeCleanUp();
                return ERR.RErr(-1, "PipeMgr.ConnectToReceiver error: " + E.ToString());
            }
            return 0;
        }

        public int SendMsg(object obj)
        {
            if (m_state != CONNECTED)
                return ERR.RErr(-1, "PipeMgr.SendMsg error: not connected to receiver.");

            try
            {
                m_formatter.Serialize(m_pipeSender, obj);
                m_pipeSender.Flush();
                m_state = WAIT_RECEIVER_GET_MESSAGE;
                // WaitForPipeDrain blocks until the receiver has read every byte written.
                // Returning 0 therefore means the message left the pipe buffer, not that the
                // receiver's callback has finished.
                m_pipeSender.WaitForPipeDrain();
                m_state = CONNECTED;
            }
            catch (Exception E)
            {
                Console.WriteLine(E.ToString());
                PipeCleanUp();
                return ERR.RErr(-1, "PipeMgr.SendMsg: error sending message");
            }
            return 0;
        }
    }
}

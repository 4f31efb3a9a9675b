/*
 * Pairs a sender and a receiver object under one base name to give two-way messaging. Connect
 * tears down any old pair, creates both, and polls until both report connected or the timeout
 * passes. SendTaskMsg sends a message and then waits until SetTaskDone(true) is called, typically
 * from the receive callback. The wait also ends when the link drops, m_abort is set or the timeout
 * passes. Errors are returned as negative codes through ERR.
 */
using System.IO.Pipes;
using System.Runtime.Serialization.Formatters.Binary;


namespace BelriTia
{
    public class PipeMgr
    {
        /// <summary>
        /// Volatile because SendTaskMsg polls these flags while other code sets them.
        /// </summary>
        public volatile bool m_taskDone = false;
        public volatile bool m_abort = false;

        PipeSender   m_pipeSender;
        PipeReceiver m_pipeReceiver;

        public PipeMgr()
        {
            //only used by client
        }


        public PipeMgr(string pipeBaseName, bool isServer, Util.CallbackO CB, int msConnectTimeOut)
        {
            Connect(pipeBaseName, isServer, CB, msConnectTimeOut);
        }

        ~PipeMgr()
        {
            Disconnect();
        }


        public int Connect(string pipeBaseName, bool isServer, Util.CallbackO CB, int msTimeOut)
        {
            // Cleared first because the receiver and sender constructors report failure only
            // through ERR.m_errorCode.
            ERR.m_errorCode = 0;
            Disconnect();
            m_pipeReceiver = new PipeReceiver(pipeBaseName, isServer, CB);
            if (ERR.m_errorCode < 0)
                return ERR.m_errorCode;

            m_pipeSender = new PipeSender(pipeBaseName, isServer, 10000);
            if (ERR.m_errorCode < 0)
                return ERR.m_errorCode;

            // A timeout of zero or less waits indefinitely, since MyTimeout then never expires.
            MyTimeout to = new MyTimeout(msTimeOut);
            while (true)
            {
                if (IsConnected())
                    break;
                if (to.Expired())
                    return ERR.RErr(-115,
                        "PipeMgr: Connect timed out");
                Util.Sleep(1);
            }
            return 0;
        }

        public void Disconnect() { 
            //only need to clean up pipeReceiver for client.
            if (m_pipeReceiver != null) m_pipeReceiver.PipeCleanUp();
            //both Pipe server and client need to cleanup pipeSender
            if (m_pipeSender != null) m_pipeSender.PipeCleanUp();
        }

        public bool IsConnected() { 
            if (m_pipeSender == null || m_pipeReceiver == null)
                return false;
            return m_pipeSender.IsConnected() && m_pipeReceiver.IsConnected();
        }


        public int SendMsg(object obj)
        {
            if (!IsConnected())
                return ERR.RErr(-1, "PipeMgr.SendMsg: no client connection");

            return m_pipeSender.SendMsg(obj);
        }

        public int SendTaskMsg(object obj, int msTimeOut)
        {
            // Both flags are cleared before sending so that a completion or abort left from an
            // earlier task cannot end this wait.
            m_taskDone = false;
            m_abort = false;
            int err = SendMsg(obj);
            if (err < 0)
                return err;

            MyTimeout to = new MyTimeout(msTimeOut);

            //wait for handler side to set done
            while (!m_taskDone)
            {
                if (!IsConnected())
                    return ERR.RErr(-1, "SendTaskMsg: communication channel closed unexpectedly");
                if (to.Expired())
                    return ERR.RErr(-115, "SendTaskMsg: timeout waiting for server to complete");
                if (m_abort)
                    return ERR.RErr(-114, "SendTaskMsg: aborted");
                Util.SleepDoEvents(1);
            }

            return 0;
        }

        public void SetTaskDone(bool done)
        {
            m_taskDone = done;
        }
    }
}

/*
 * Listens on a single-instance named pipe, deserializes each incoming message and hands it to a
 * callback. Listen creates the server stream and starts an asynchronous wait, then returns before
 * any client connects. WaitForConnectionCallback then runs on the completion thread, finishes the
 * connection and loops deserialize-then-callback until m_state is IDLE. Any exception in that loop
 * is printed and followed by PipeCleanUp, which returns the state to IDLE so that Listen may be
 * called again.
 */
using System;
using System.IO.Pipes;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace BelriTia
{
    public class PipeReceiver
    {
        public const int IDLE = 0;
        public const int INITIALIZING = 1;
        public const int WAIT_CONNECT = 2;
        public const int WAIT_MESSAGE = 3;
        public const int WAIT_CALLBACK = 4;

        public int m_state = IDLE;
        public Util.CallbackO m_receiverCB = null;
        public NamedPipeServerStream m_pipeReceiver = null;
        public string m_pipeName = "";

        // Messages are strings and primitive values: the binder refuses any other type before it is created.
        public BinaryFormatter m_formatter = new BinaryFormatter { Binder = new MsgTypeBinder() };

        class MsgTypeBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Type.GetType with throwOnError false yields null for a name it cannot resolve,
                // so an unknown type and a disallowed one both end in the SerializationException
                // below. For example, System.Int32 passes but a user class is refused, and that
                // exception ends the receive loop, which then cleans up.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !(type.IsPrimitive || type == typeof(string)))
                    throw new SerializationException("PipeReceiver: message type not allowed: " + typeName);
                return type;
            }
        }

        public PipeReceiver()
        {
        }

        public PipeReceiver(string pipeBaseName, bool isServer, Util.CallbackO receiveCB)
        {
            // The server side listens on the base name plus "Receiver" and the client side on the
            // base name plus "Sender". PipeSender picks the opposite suffix, so with base "Phy"
            // the server's receiver and the client's sender meet on "PhyReceiver".
            string pipeName = pipeBaseName + (isServer ? "Receiver" : "Sender");

            //Create
            Listen(pipeName, receiveCB);
        }

        public void PipeCleanUp()
        {
            m_pipeName = "";

            try
            {
                if (m_pipeReceiver != null)
                {
                    m_pipeReceiver.Close();
                    m_pipeReceiver.Dispose();
                    m_pipeReceiver = null;
                }
            }
            catch (Exception)
            {
            }

            // Resetting to IDLE is what lets Listen run again, and it also ends the receive loop
            // if cleanup happens while a message is being handled.
            m_state = IDLE;
        }

        public bool IsConnected()
        {
            if (m_pipeReceiver == null)
                return false;
            return m_pipeReceiver.IsConnected;
        }

        public void SetCallback(Util.CallbackO receiverCB)
        {
            this.m_receiverCB = receiverCB;
        }

        //Client or Server should call this only once
        //It will return after creating pipe and calling BeginWaitForConnection().
        //So, Client will block in MsgQ.Dequeue, and Server can do whatever it wants.
        public int Listen(string pipeName, Util.CallbackO receiverCB)
        {
            if (m_state != IDLE)
                return ERR.RErr(-1, "PipeServer.ListenForClient error: pipe busy");

            try
            {
                m_state      = INITIALIZING;
                m_receiverCB = receiverCB;  //may be null
                m_pipeName   = pipeName;
                // A maxNumberOfServerInstances of 1 lets only one client connect to this pipe name
                // at a time.
                m_pipeReceiver = new NamedPipeServerStream(pipeName,
                    PipeDirection.InOut, 1, PipeTransmissionMode.Message, PipeOptions.Asynchronous);
                m_pipeReceiver.BeginWaitForConnection(WaitForConnectionCallback, m_pipeReceiver);
            }
            catch (Exception E)
            {
                PipeCleanUp();
                return ERR.RErr(-1, "PipeServer.ListenForClient error: " + E.ToString());
            }
            return 0;
        }

        void WaitForConnectionCallback(IAsyncResult iar)
        {
            try
            {
                m_state = WAIT_CONNECT;
                m_pipeReceiver.EndWaitForConnection(iar);

                //loop listening for messages
                do
                {
                    m_state = WAIT_MESSAGE;
                    // Deserialize blocks until a whole message arrives. When the sender
                    // disconnects it throws, which drops into the catch and cleans up.
                    object msg = m_formatter.Deserialize(m_pipeReceiver);

                    m_state = WAIT_CALLBACK;
                    m_receiverCB(msg);
                } while (m_state != IDLE);
            }
            catch (Exception E)
            {
                Console.WriteLine(E.ToString());
                PipeCleanUp();
            }
        }
    }
}

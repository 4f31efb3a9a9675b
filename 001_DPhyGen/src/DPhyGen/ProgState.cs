namespace DPhyGen
{
    /// <summary>
    /// State of a firmware program/verify thread, shared with the dialog that polls it (lock the
    /// object to access). statusCode 2 (permission denied) and 3 (finished or error) end the
    /// operation; abort asks the thread to stop.
    /// </summary>
    public class ProgState
    {
        public bool abort;
        public int statusCode;
        public string statusString;

        public ProgState()
        {
            Init();
        }

        public void Init()
        {
            lock (this)
            {
                abort = false;
                statusCode = 0;
                statusString = "";
            }
        }
    }
}

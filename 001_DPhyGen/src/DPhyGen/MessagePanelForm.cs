namespace DPhyGen
{
    /// <summary>
    /// Holds the kinds of message DSIToPG passes to its notify callback. The values are the flags
    /// DPhyGenForm.UpdateStatus acts on: 1 = disable the controls and enable Stop PG, 2 = refresh
    /// the PG status panel, 4 = process pending window messages.
    /// </summary>
    public class MessagePanelForm
    {
        public enum MessageType
        {
            mtInfo = 0,         // text only ("Running PG...", errors)
            mtStatus = 4,       // a step that takes a while (build, download, write PG file)
            mtProgress = 5,     // video compile progress; Stop PG can abort it
            mtWaiting = 7,      // PG running or waiting for an event
        }
    }
}

// Stand-in for the outside Jace expression library: only what DPhyGen calls, written from its callers.

namespace Jace.Execution
{
    /// <summary>
    /// Execution mode asked for by DPhyData. The stand-in always builds closures, whatever the mode.
    /// </summary>
    public enum ExecutionMode
    {
        Compiled
    }
}

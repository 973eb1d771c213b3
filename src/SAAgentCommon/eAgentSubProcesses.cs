namespace FenbeRex.SAAgentCommon
{
    /// <summary>
    /// Processes of the agent that a forced stop kills; each member's name is the process name.
    /// </summary>
    public enum eAgentSubProcesses
    {
        SRAgentR,
        SecurityAgent,
        FenberexWorker
    }
}

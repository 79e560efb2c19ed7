namespace BriviNix.VisualScripting
{
    /// <summary>
    /// Travels along the execution flow of a script's graph. scritpGUID names the running script,
    /// the key under which OverScriptManager keeps that script's own variables.
    /// </summary>
    public class OverExecutionFlowData
    {
        public string scritpGUID;
    }
}

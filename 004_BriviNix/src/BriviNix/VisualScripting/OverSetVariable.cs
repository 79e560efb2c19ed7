using BlueGraph;

namespace BriviNix.VisualScripting
{
    /// <summary>
    /// Base of the set-variable nodes. The flow enters through the "_execIn" port and goes on to the
    /// node connected to the "_execOut" port. isGlobal picks the store of the variable (the global
    /// data of OverScriptManager or the data of the running script) and guid the variable in it.
    /// </summary>
    public abstract class OverSetVariable : Node, IExecutableOverNode
    {
        public const string ExecInPort = "_execIn";
        public const string ExecOutPort = "_execOut";

        [Input(ExecInPort, Multiple = true)] public OverExecutionFlowData execIn;
        [Output(ExecOutPort, Multiple = false)] protected OverExecutionFlowData execOut;

        public bool isGlobal;
        public string guid;

        /// <summary>The value written at the last run.</summary>
        public abstract object Value { get; }

        /// <summary>The kind of variable this node writes.</summary>
        public abstract OverVariableType Type { get; }

        /// <summary>
        /// Runs the node and returns the next one: the node connected to "_execOut", or null when
        /// the flow ends here.
        /// </summary>
        public virtual IExecutableOverNode Execute(OverExecutionFlowData data)
        {
            var port = GetPort(ExecOutPort);
            return port.ConnectedPorts.Count > 0 ? port.ConnectedPorts[0].Node as IExecutableOverNode : null;
        }

        /// <summary>
        /// Set-variable nodes keep no flow state: they read the flow data when they run.
        /// </summary>
        public virtual void PropagateFlowData(OverExecutionFlowData data)
        {
        }

        public override object OnRequestValue(Port port)
        {
            return OnRequestNodeValue(port);
        }

        /// <summary>
        /// Answers an output port of the node; the flow port carries no value.
        /// </summary>
        public virtual object OnRequestNodeValue(Port port)
        {
            return null;
        }
    }
}

// Stand-in for the BlueGraph package's Port: a named, typed end of a node that connects to ports of other nodes.
using System;
using System.Collections.Generic;

namespace BlueGraph
{
    public enum PortDirection
    {
        Input,
        Output
    }

    /// <summary>
    /// One port of a node. An input port reads its value from the output port it is connected to;
    /// an output port answers through its node's <see cref="Node.OnRequestValue"/>.
    /// </summary>
    public class Port
    {
        private readonly List<Port> connections = new List<Port>();

        public Port(Node node, string name, Type type, PortDirection direction, bool multiple)
        {
            Node = node;
            Name = name;
            Type = type;
            Direction = direction;
            Multiple = multiple;
        }

        public Node Node { get; }

        public string Name { get; }

        public Type Type { get; }

        public PortDirection Direction { get; }

        /// <summary>Whether the port keeps more than one connection.</summary>
        public bool Multiple { get; }

        public IReadOnlyList<Port> ConnectedPorts => connections;

        /// <summary>
        /// Connects this port to a port of the other direction. A port that takes a single
        /// connection drops the one it had.
        /// </summary>
        public void Connect(Port other)
        {
            if (other == null || other.Direction == Direction)
                throw new ArgumentException($"Port `{Name}` can only connect to a port of the other direction");
            if (connections.Contains(other))
                return;

            if (!Multiple)
                DisconnectAll();
            if (!other.Multiple)
                other.DisconnectAll();

            connections.Add(other);
            other.connections.Add(this);
        }

        public void Disconnect(Port other)
        {
            connections.Remove(other);
            other.connections.Remove(this);
        }

        private void DisconnectAll()
        {
            foreach (var port in connections.ToArray())
                Disconnect(port);
        }

        /// <summary>
        /// The value of the first connected output port as its node answers it, converted to T;
        /// the given default when nothing is connected.
        /// </summary>
        public T GetValue<T>(T defaultValue = default)
        {
            if (connections.Count == 0)
                return defaultValue;

            var output = connections[0];
            var value = output.Node.OnRequestValue(output);
            if (value == null)
                return default;
            if (value is T typed)
                return typed;
            return (T)Convert.ChangeType(value, typeof(T));
        }
    }
}

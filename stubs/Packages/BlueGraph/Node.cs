// Stand-in for the BlueGraph package's Node: a graph node whose ports are built from its [Input]/[Output] declarations.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace BlueGraph
{
    /// <summary>
    /// A node of a graph. Its ports come from the [Output] attributes on its class and the
    /// [Input]/[Output] attributes on its fields (base classes included).
    /// </summary>
    [Serializable]
    public abstract class Node
    {
        private static readonly Dictionary<Type, List<(string name, Type type, PortDirection direction, bool multiple)>> declaredPorts =
            new Dictionary<Type, List<(string, Type, PortDirection, bool)>>();

        private readonly Dictionary<string, Port> ports = new Dictionary<string, Port>();

        protected Node()
        {
            foreach (var (name, type, direction, multiple) in DeclaredPorts(GetType()))
                ports[name] = new Port(this, name, type, direction, multiple);
        }

        public IReadOnlyDictionary<string, Port> Ports => ports;

        /// <summary>The port of that name, or null.</summary>
        public Port GetPort(string name)
        {
            ports.TryGetValue(name, out var port);
            return port;
        }

        /// <summary>
        /// The value arriving on the named input port from the output port connected to it, or
        /// <paramref name="defaultValue"/> when nothing is connected.
        /// </summary>
        public T GetInputValue<T>(string portName, T defaultValue = default)
        {
            var port = GetPort(portName);
            if (port == null || port.Direction != PortDirection.Input)
                throw new ArgumentException($"Unknown input port name `{portName}` on node {GetType().Name}");
            return port.GetValue(defaultValue);
        }

        /// <summary>Answers the value of one of this node's output ports.</summary>
        public abstract object OnRequestValue(Port port);

        private static List<(string, Type, PortDirection, bool)> DeclaredPorts(Type nodeType)
        {
            lock (declaredPorts)
            {
                if (declaredPorts.TryGetValue(nodeType, out var list))
                    return list;

                list = new List<(string, Type, PortDirection, bool)>();
                var names = new HashSet<string>();
                foreach (OutputAttribute output in nodeType.GetCustomAttributes(typeof(OutputAttribute), true))
                {
                    if (names.Add(output.Name))
                        list.Add((output.Name, output.Type ?? typeof(object), PortDirection.Output, output.Multiple));
                }

                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (var type = nodeType; type != null && type != typeof(Node); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(flags))
                    {
                        var input = field.GetCustomAttribute<InputAttribute>();
                        if (input != null && names.Add(input.Name ?? field.Name))
                            list.Add((input.Name ?? field.Name, field.FieldType, PortDirection.Input, input.Multiple));

                        var output = field.GetCustomAttribute<OutputAttribute>();
                        if (output != null && names.Add(output.Name ?? field.Name))
                            list.Add((output.Name ?? field.Name, output.Type ?? field.FieldType, PortDirection.Output, output.Multiple));
                    }
                }

                declaredPorts[nodeType] = list;
                return list;
            }
        }
    }
}

// Stand-in for the BlueGraph package's port and search attributes ([Input], [Output], [Tags]).
using System;

namespace BlueGraph
{
    /// <summary>Declares an input port named after the field (or the given name), typed by the field.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class InputAttribute : Attribute
    {
        public string Name { get; set; }

        /// <summary>Whether the port takes more than one connection.</summary>
        public bool Multiple { get; set; }

        public InputAttribute(string name = null)
        {
            Name = name;
        }
    }

    /// <summary>
    /// Declares an output port, on the node class (typed by <see cref="Type"/>) or on a field
    /// (typed by the field unless <see cref="Type"/> is set).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field, AllowMultiple = true)]
    public class OutputAttribute : Attribute
    {
        public string Name { get; set; }

        public Type Type { get; set; }

        /// <summary>Whether the port feeds more than one input; true unless set otherwise.</summary>
        public bool Multiple { get; set; } = true;

        public OutputAttribute(string name = null, Type type = null)
        {
            Name = name;
            Type = type;
        }
    }

    /// <summary>Search tags of a node class.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TagsAttribute : Attribute
    {
        public string[] Tags { get; }

        public TagsAttribute(params string[] tags)
        {
            Tags = tags;
        }
    }
}

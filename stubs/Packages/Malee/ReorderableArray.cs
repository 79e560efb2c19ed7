// Stand-in for Malee's ReorderableList package: ReorderableArray<T>, a serializable list that its
// inspector draws as a reorderable list.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Malee
{
    /// <summary>A list the inspector can reorder; derive a concrete [Serializable] class from it.</summary>
    [Serializable]
    public abstract class ReorderableArray<T> : IList<T>
    {
        [SerializeField]
        private List<T> array = new List<T>();

        public T this[int index]
        {
            get { return array[index]; }
            set { array[index] = value; }
        }

        public int Count { get { return array.Count; } }

        public bool IsReadOnly { get { return false; } }

        public void Add(T item) { array.Add(item); }

        public void Insert(int index, T item) { array.Insert(index, item); }

        public bool Remove(T item) { return array.Remove(item); }

        public void RemoveAt(int index) { array.RemoveAt(index); }

        public void Clear() { array.Clear(); }

        public bool Contains(T item) { return array.Contains(item); }

        public int IndexOf(T item) { return array.IndexOf(item); }

        public void CopyTo(T[] target, int arrayIndex) { array.CopyTo(target, arrayIndex); }

        public IEnumerator<T> GetEnumerator() { return array.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return array.GetEnumerator(); }
    }
}

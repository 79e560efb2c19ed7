/*
 * A List<T> used as a last-in, first-out stack: Push appends, and Pop and Peek read the last
 * index, so no items shift. Inserting, reversing and sorting are hidden with methods that throw,
 * but Add stays available and also adds to the top.
 */
using System;
using System.Collections.Generic;

namespace LorlaRo.Common
{
    public class StackList<T> : List<T>
    {
        public new void AddRange(IEnumerable<T> collection) => throw new NotSupportedException();

        public new void Insert(int index, T item) => throw new NotSupportedException();

        public new void InsertRange(int index, IEnumerable<T> collection) => throw new NotSupportedException();

        public new void Reverse() => throw new NotSupportedException();

        public new void Reverse(int index, int count) => throw new NotSupportedException();


        public new void Sort() => throw new NotSupportedException();

        public new void Sort(Comparison<T> comparison) => throw new NotSupportedException();

        public new void Sort(IComparer<T> comparer) => throw new NotSupportedException();

        public new void Sort(int index, int count, IComparer<T> comparer) => throw new NotSupportedException();




        public void Push(T item) => base.Add(item);

        public T Pop()
        {
            // Pop and Peek throw ArgumentOutOfRangeException on an empty stack because the index
            // becomes -1.
            T item = this[this.Count-1];
            RemoveAt(this.Count - 1);
            return item;
        }

        public T Peek() => this[this.Count-1];
    }
}

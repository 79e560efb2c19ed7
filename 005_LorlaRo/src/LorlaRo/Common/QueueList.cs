/*
 * A List<T> used as a first-in, first-out queue: Enqueue appends at the end and Dequeue and Peek
 * read index 0. The adding, inserting, reversing and sorting methods are hidden with new and
 * throw, but calls made through a List<T> reference still reach the base methods.
 */
using System.Collections.Generic;

namespace LorlaRo.Common
{
    public class QueueList<T> : List<T>
    {
        public QueueList() { }

        public QueueList(IEnumerable<T> collection) : base(collection) { }


        public new void Add(T item) => throw new System.NotSupportedException();

        public new void AddRange(IEnumerable<T> collection) => throw new System.NotSupportedException();

        public new void Insert(int index, T item) => throw new System.NotSupportedException();

        public new void InsertRange(int index, IEnumerable<T> collection) => throw new System.NotSupportedException();

        public new void Reverse() => throw new System.NotSupportedException();

        public new void Reverse(int index, int count) => throw new System.NotSupportedException();


        public new void Sort() => throw new System.NotSupportedException();

        public new void Sort(System.Comparison<T> comparison) => throw new System.NotSupportedException();

        public new void Sort(IComparer<T> comparer) => throw new System.NotSupportedException();

        public new void Sort(int index, int count, IComparer<T> comparer) => throw new System.NotSupportedException();




        /// <summary>
        /// Goes to base.Add because this class's own Add throws.
        /// </summary>
        public void Enqueue(T item) => base.Add(item);

        public T Dequeue()
        {
            // Dequeue and Peek throw ArgumentOutOfRangeException on an empty queue, and
            // RemoveAt(0) shifts every remaining item on each dequeue.
            T item = this[0];
            RemoveAt(0);
            return item;
        }

        public T Peek() => this[0];
    }
}

using System.Collections.Generic;

namespace Global
{
    /// <summary>
    /// A double-ended queue: items are added and removed at either end and indexed from the front,
    /// so [0] is the front and [Count - 1] the back.
    /// </summary>
    public class Deque<T>
    {
        private readonly List<T> items;

        public Deque()
        {
            items = new List<T>();
        }

        /// <summary>
        /// A copy with the same items in the same order; later changes to either leave the other
        /// alone.
        /// </summary>
        public Deque(Deque<T> other)
        {
            items = new List<T>(other.items);
        }

        public int Count { get { return items.Count; } }

        public T this[int index] { get { return items[index]; } }

        public void AddToBack(T item)
        {
            items.Add(item);
        }

        public void AddToFront(T item)
        {
            items.Insert(0, item);
        }

        public T RemoveFromFront()
        {
            T item = items[0];
            items.RemoveAt(0);
            return item;
        }

        public T RemoveFromBack()
        {
            T item = items[items.Count - 1];
            items.RemoveAt(items.Count - 1);
            return item;
        }

        public void Clear()
        {
            items.Clear();
        }
    }
}

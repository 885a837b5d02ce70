using System.Collections.Generic;

namespace Global
{
    /// <summary>
    /// A fixed number of slots filled in turn; once all are used, each Add overwrites the oldest
    /// entry.
    /// </summary>
    public class CircularBuffer<T>
    {
        private readonly T[] slots;
        private int next;

        public CircularBuffer(int capacity)
        {
            slots = new T[capacity];
        }

        public void Add(T item)
        {
            slots[next] = item;
            next = (next + 1) % slots.Length;
        }

        /// <summary>
        /// Every slot, the unfilled ones included (they hold the default value, null for objects).
        /// </summary>
        public IEnumerable<T> GetAll()
        {
            foreach (T item in slots)
            {
                yield return item;
            }
        }
    }
}

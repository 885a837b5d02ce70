/*
 * Turns any sequence into an IReadOnlyCollection<T> with a known Count, copying it only when there
 * is no other way. ReifyCollection returns the source itself if it already implements
 * IReadOnlyCollection<T>. Generic or non-generic ICollection sources are wrapped, and the wrappers
 * pass Count and enumeration through to the live source, so later changes to it show through. Any
 * other sequence is enumerated once into a new List<T>.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Global
{
    internal static class CollectionHelpers
    {
        /// <summary>
        /// Count and enumeration read the wrapped collection on every call, so the wrapper reflects
        /// later changes to that collection.
        /// </summary>
        private sealed class CollectionWrapper<T> : IReadOnlyCollection<T>
        {
            private readonly ICollection<T> _collection;

            public CollectionWrapper(ICollection<T> collection)
            {
                if (collection == null)
                {
                    throw new ArgumentNullException(nameof(collection));
                }
                _collection = collection;
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return _collection.GetEnumerator();
            }

            public int Count { get { return _collection.Count; } }

            public IEnumerator<T> GetEnumerator()
            {
                return _collection.GetEnumerator();
            }
        }

        /// <summary>
        /// Used when the source carries only the non-generic ICollection Count. Elements are still
        /// typed as T, but only when enumerated.
        /// </summary>
        private sealed class NongenericCollectionWrapper<T> : IReadOnlyCollection<T>
        {
            private readonly ICollection _collection;

            public NongenericCollectionWrapper(ICollection collection)
            {
                if (collection == null)
                {
                    throw new ArgumentNullException(nameof(collection));
                }
                _collection = collection;
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return _collection.GetEnumerator();
            }

            public int Count { get { return _collection.Count; } }

            public IEnumerator<T> GetEnumerator()
            {
                // foreach with an explicit T casts each element, so an element that is not a T
                // throws InvalidCastException here, during enumeration, not when the wrapper is
                // built.
                foreach (T t in (IEnumerable)_collection)
                {
                    yield return t;
                }
            }
        }

        /// <remarks>
        ///Does NOT dispose of the original collection.
        /// </remarks>
        public static IReadOnlyCollection<T> ReifyCollection<T>(IEnumerable<T> source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            // The read-only check comes first, so List<T> and arrays come back unwrapped. Only
            // collections lacking that interface fall through to the wrappers.
            IReadOnlyCollection<T> roc = source as IReadOnlyCollection<T>;
            if (roc != null)
            {
                return roc;
            }
            ICollection<T> gc = source as ICollection<T>;
            if (gc != null)
            {
                return new CollectionWrapper<T>(gc);
            }
            ICollection nc = source as ICollection;
            if (nc != null)
            {
                return new NongenericCollectionWrapper<T>(nc);
            }

            // Anchor this enumerable.
            return new List<T>(source);
        }
    }
}

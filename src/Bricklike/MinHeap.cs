/*
 * Binary min-heap stored in a List: node i has children at 2i+1 and 2i+2 and a parent at (i−1)/2.
 * Add appends and sifts up; ExtractFirst moves the last item to the root and sifts down. Equal
 * items come out in no guaranteed order.
 */
using System;
using System.Collections.Generic;

namespace Bricklike
{
    // Binary heap that hands out its least item first, by CompareTo
    public class MinHeap<T> where T : IComparable<T>
    {
        private List<T> mItems;

        // The capacity is where the heap starts, not a limit
        public MinHeap(int capacity)
        {
            mItems = new List<T>(capacity);
        }

        public int Count
        {
            get { return mItems.Count; }
        }

        public void Add(T item)
        {
            mItems.Add(item);
            int i = mItems.Count - 1;
            // Example: the list [1,5,3] plus 2 at index 3. Its parent at 1 holds 5, so they swap.
            // The new parent at 0 holds 1, so it stops at [1,2,3,5].
            while (i > 0 && mItems[i].CompareTo(mItems[(i - 1) / 2]) < 0)
            {
                Swap(i, (i - 1) / 2);
                i = (i - 1) / 2;
            }
        }

        public T ExtractFirst()
        {
            // On an empty heap the List indexer throws ArgumentOutOfRangeException. A single item
            // is moved onto itself, removed and returned.
            T first = mItems[0];
            mItems[0] = mItems[mItems.Count - 1];
            mItems.RemoveAt(mItems.Count - 1);

            int i = 0;
            while (true)
            {
                int least = i;
                int left = 2 * i + 1;
                int right = left + 1;
                if (left < mItems.Count && mItems[left].CompareTo(mItems[least]) < 0)
                    least = left;
                if (right < mItems.Count && mItems[right].CompareTo(mItems[least]) < 0)
                    least = right;
                if (least == i)
                    return first;
                Swap(i, least);
                i = least;
            }
        }

        private void Swap(int a, int b)
        {
            T temp = mItems[a];
            mItems[a] = mItems[b];
            mItems[b] = temp;
        }
    }
}

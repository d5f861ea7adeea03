using System;

namespace NORTALOR.CONTROLLERS
{
    /// <summary>
    /// The last few items pushed, newest first: [0] is the newest and [1] the one before. Once
    /// full, each push drops the oldest item.
    /// </summary>
    public class History<T>
    {
        private readonly T[] items;
        private int newest = -1;
        private int count;

        public History(int in_Capacity)
        {
            items = new T[in_Capacity];
        }

        public int Count
        {
            get { return count; }
        }

        public void push(T in_Item)
        {
            newest = (newest + 1) % items.Length;
            items[newest] = in_Item;
            if (count < items.Length)
            {
                count++;
            }
        }

        public T this[int in_Index]
        {
            get
            {
                if (in_Index < 0 || in_Index >= count)
                {
                    throw new ArgumentOutOfRangeException("in_Index");
                }
                return items[(newest - in_Index + items.Length) % items.Length];
            }
        }
    }
}

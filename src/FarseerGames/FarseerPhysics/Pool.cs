namespace FarseerGames.FarseerPhysics
{
    using System;
    using System.Collections.Generic;

    public class Pool<T> : Stack<T>
    where T : new()
    {
        public Pool() { 
            return;
        }

        public Pool(Int32 size) { 
            for(Int32 i=0; i<size;i+=1) { 
                T t = new T();
                this.Push(t);
            }
            return;
        }

        /// <summary>
        /// Never fails when empty; it builds a new T instead.
        /// </summary>
        public T Fetch() { 
            if(this.Count>0) { 
                T t2=this.Pop();
                return t2;
            }

            T t = new T();
            return t;
        }

        /// <summary>
        /// Nothing stops the same item being inserted twice, and then Fetch hands it out twice.
        /// </summary>
        public void Insert(T item) { 
            this.Push(item);
        }

    }
}

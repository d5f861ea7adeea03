/*
 * Keeps reusable objects on a stack. Fetch pops one if any are left and otherwise builds a new
 * one, and Insert pushes one back for reuse.
 */
namespace FarseerGames.FarseerPhysics
{
    using System.Collections.Generic;

    public class Pool<T> : Stack<T>
    where T : new()
    {
        public Pool() { 
        }

        public Pool(int size) { 
            for(int i=0; i<size;i+=1) { 
                this.Push(new T());
            }
        }

        public T Fetch() { 
            if(this.Count>0) { 
                return this.Pop();
            }

            return new T();
        }

        public void Insert(T item) { 
            this.Push(item);
        }

    }
}

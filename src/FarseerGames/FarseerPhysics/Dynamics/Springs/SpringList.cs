using System.Collections.Generic;

namespace FarseerGames.FarseerPhysics.Dynamics.Springs
{
    /// <summary>
    /// This class wraps a List. The list has been wrapped to allow for events
    /// that fire when contents changed
    /// </summary>
    public class SpringList : List<Spring>
    {
        public delegate void ContentsChangedEventHandler(Spring spring);
        List<Spring> _markedForRemovalList = new List<Spring>();

        /// <summary>
        /// Fires when spring is added to list.
        /// </summary>
        public ContentsChangedEventHandler Added;

        /// <summary>
        /// Fires when spring is removed from list
        /// </summary>
        public ContentsChangedEventHandler Removed;

        /// <summary>
        /// Adds a spring to the list.
        /// </summary>
        /// <param name="spring">The spring to add.</param>
        public new void Add(Spring spring)
        {
            // Hiding List.Add with new means callers holding a List<Spring> reference skip this
            // method and no Added event fires.
            base.Add(spring);
            if (Added != null)
            {
                Added(spring);
            }
        }

        /// <summary>
        /// Removes a spring from the list.
        /// </summary>
        /// <param name="spring">The spring to remove.</param>
        public new void Remove(Spring spring)
        {
            // Removed fires even when the spring was not in the list, since base.Remove's result
            // is ignored.
            base.Remove(spring);
            if (Removed != null)
            {
                Removed(spring);
            }
        }

        /// <summary>
        /// Removes the disposed springs from the list.
        /// </summary>
        public void RemoveDisposed()
        {
            // Disposed springs are gathered first because removing while indexing forward would
            // skip the element after each removal.
            for (int i = 0; i < Count; i++)
            {
                if (IsDisposed(this[i]))
                {
                    _markedForRemovalList.Add(this[i]);
                }
            }

            for (int i = 0; i < _markedForRemovalList.Count; i++)
            {
                // Going through Remove makes Removed fire once per disposed spring.
                Remove(_markedForRemovalList[i]);
            }

            _markedForRemovalList.Clear();
        }

        internal static bool IsDisposed(Spring spring)
        {
            return spring.IsDisposed;
        }
    }
}

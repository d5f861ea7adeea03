using System.Runtime.InteropServices;

namespace FarseerGames.FarseerPhysics.Collisions
{
    /// <summary>
    /// Uses the StructLayout attribute to overlap two variables onto the same memory space.  Basically allows us to store the two ids of the pair and retrieve them at a later point.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct PairID
    {
        /// <summary>
        /// All three fields share memory, so ID is the two ints read as one long. On little-endian
        /// machines lowID holds its low 32 bits.
        /// </summary>
        [FieldOffset(0)]
        private long ID;

        [FieldOffset(0)]
        private int lowID;

        [FieldOffset(4)]
        private int highID;

        /// <summary>
        /// Sets a unique id based on two other ids.  The order of the ids doesnt matter.
        /// </summary>
        public static long GetId(int id1, int id2)
        {
            PairID setter;
            setter.ID = 0;
            // The smaller id always goes low, so GetId(5, 3) equals GetId(3, 5).
            if (id1 > id2)
            {
                setter.lowID = id2;
                setter.highID = id1;
            }
            else
            {
                setter.lowID = id1;
                setter.highID = id2;
            }
            return setter.ID;
        }

        /// <summary>
        /// Unlike GetId, argument order is kept, so swapped values give different keys.
        /// </summary>
        public static long GetHash(int value1, int value2)
        {
            PairID setter;
            setter.ID = 0;
            setter.lowID = value1;
            setter.highID = value2;
            return setter.ID;
        }

        /// <summary>
        /// Returns the two ids that make up the pair.
        /// </summary>
        public static void GetIds(long id, out int id1, out int id2)
        {
            PairID getter;
            // Every overlapping field is written so the struct counts as assigned; ID then
            // overwrites both.
            getter.lowID = 0;
            getter.highID = 0;
            getter.ID = id;
            id1 = getter.lowID;
            id2 = getter.highID;
        }
    }
}

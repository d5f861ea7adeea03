/*
 * Checks that PairID.GetId gives one key for a pair of ids in either order, and a different key
 * when one id changes.
 */
using FarseerGames.FarseerPhysics.Collisions;
using Xunit;

namespace CellNameSpace.Tests
{
    public class PairIDTests
    {
        [Fact]
        public void GetIdGivesOneKeyForBothOrders()
        {
            Assert.Equal(PairID.GetId(3, 5), PairID.GetId(5, 3));
            Assert.NotEqual(PairID.GetId(3, 5), PairID.GetId(3, 6));
        }
    }
}

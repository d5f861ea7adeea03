/*
 * A spring that only records whether it was disposed; Dispose sets IsDisposed and frees nothing.
 */
using FarseerGames.FarseerPhysics.Interfaces;

namespace FarseerGames.FarseerPhysics.Dynamics.Springs
{
    public class Spring : IIsDisposable
    {
        public bool IsDisposed { get; set; }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }
}

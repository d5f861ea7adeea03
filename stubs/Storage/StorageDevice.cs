// Stand-in for XNA's storage device (Microsoft.Xna.Framework.Storage), which MonoGame doesn't
// have: this computer's disk, always connected.
namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        public bool IsConnected
        {
            get { return true; }
        }
    }
}

/*
 * Starts the game with a virtual gamepad component added, and disposes the game once Run returns.
 */
namespace CellNameSpace
{
    public static class Program
    {
        public static void Main()
        {
            using (var game = new Main())
            {
                game.Components.Add(new SdlVirtualPad.VirtualGamePad(game));
                game.Run();
            }
        }
    }
}

namespace CellNameSpace
{
    public static class Program
    {
        public static void Main()
        {
            using (var game = new Main())
                game.Run();
        }
    }
}

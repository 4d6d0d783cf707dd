namespace RaceGame
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application. This method is explicitly
        /// added for XNA's continued attempts to hijack Winform app entry
        /// points.
        /// </summary>
        static void Main(string[] args)
        {
            using (RaceGame game = new RaceGame())
            {
                game.Run();
            }
        }
    }
}

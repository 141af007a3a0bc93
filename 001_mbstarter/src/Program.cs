/*
 * Entry point: creates a StartMB and calls its Start method.
 */
namespace mb_starter
{
    internal static class Program
    {
        private static void Main()
        {
            new StartMB().Start();
        }
    }
}

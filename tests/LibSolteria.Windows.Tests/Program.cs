using Xunit.Runner.InProc.SystemConsole;

namespace LibSolteria.Windows.Tests
{
    public static class Program
    {
        /// <summary>
        /// ConsoleRunner.Run without the thread that it leaves to force an exit: under Mono, that
        /// thread starting while the process exits aborts the runtime now and then.
        /// </summary>
        public static int Main(string[] args)
        {
            using (ConsoleRunner runner = new ConsoleRunner(args, typeof(Program).Assembly))
                return runner.EntryPoint(System.Console.In, System.Console.Out).GetAwaiter().GetResult();
        }
    }
}

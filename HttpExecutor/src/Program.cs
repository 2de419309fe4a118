namespace HttpExecutor
{
    public static class Program
    {
        /// <summary>
        /// Started by the host as: HttpExecutor.exe hostPid hostAddress ourId.
        /// </summary>
        public static void Main(string[] args)
        {
            HttpExecutorWorker.Instance.InitAndRunLoop(int.Parse(args[0]), args[1], uint.Parse(args[2])).Wait();
        }
    }
}

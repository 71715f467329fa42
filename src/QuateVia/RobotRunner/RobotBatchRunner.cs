namespace QuateVia.RobotRunner
{
    /// <summary>
    /// Runs the test robot over a batch of levels; while a batch runs, the player selector keeps
    /// the test robot playing.
    /// </summary>
    public static class RobotBatchRunner
    {
        public static bool isRunning;
    }
}

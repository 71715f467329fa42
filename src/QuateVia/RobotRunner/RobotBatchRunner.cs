namespace QuateVia.RobotRunner
{
    /// <summary>The flag of a running test robot batch, which the player selector reads.</summary>
    public static class RobotBatchRunner
    {
        public static bool isRunning;
    }
}

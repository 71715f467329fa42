using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuateVia.Tests
{
    /// <summary>
    /// Base of the tests: a fresh engine stand-in and a fresh data folder for each test; exceptions
    /// in components fail the test.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly string dataPath;

        protected EngineTest()
        {
            dataPath = Path.Combine(Path.GetTempPath(), "quatevia-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataPath);
            Environment.SetEnvironmentVariable("QUATEVIA_DATA", dataPath);
            Host.Reset();
            Host.ThrowExceptions = true;
            Debug.Lines.Clear();
            QuateVia.levels.GameLevels.LevelsResourcePath = "levels/levels.txt";
        }

        public virtual void Dispose()
        {
            Host.Reset();
            Host.SceneBuilder = null;
            Host.AssetLoader = null;
            try { Directory.Delete(dataPath, true); } catch (IOException) { }
        }
    }
}

using System;
using System.IO;
using QuateVia.ingame;
using QuateVia.Start;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuateVia.Tests
{
    /// <summary>
    /// Base of the tests: a fresh engine stand-in and a fresh data folder for each test; exceptions
    /// in components fail the test. Scenes and prefabs come from the start's table.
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
            Host.SceneBuilder = SceneTable.BuildScene;
            Host.AssetLoader = SceneTable.LoadAsset;
            Debug.Lines.Clear();
            QuateVia.levels.GameLevels.LevelsResourcePath = "levels/levels.txt";
            // A level a test started and left unfinished, and the modules queued after it, are not the next test's.
            typeof(GameHandler).GetProperty(nameof(GameHandler.CurrentLevel)).SetValue(GameHandler.Instance, null);
            GameHandler.Instance.moduleQueue.Clear();
        }

        public virtual void Dispose()
        {
            Host.Reset();
            try { Directory.Delete(dataPath, true); } catch (IOException) { }
        }
    }
}

using UnityEngine;
using Xunit;

namespace QuateVia.Tests
{
    public class EffectsTests : EngineTest
    {
        static float SliceAmount(MeshRenderer renderer)
        {
            var block = new MaterialPropertyBlock();
            renderer.GetPropertyBlock(block);
            return block.GetFloat("_SliceAmount");
        }

        [Fact]
        public void DissolveDissolvesOverItsTimeAndStopsAtOne()
        {
            Dissolve dissolve = Host.Build<Dissolve>();
            MeshRenderer renderer = dissolve.GetComponentInChildren<MeshRenderer>();
            dissolve.time = 2;
            dissolve.dissolving = true;
            Host.Run(1f);
            Assert.InRange(SliceAmount(renderer), 0.45f, 0.55f);
            Host.Run(1.1f);
            Assert.False(dissolve.dissolving);
        }
    }
}

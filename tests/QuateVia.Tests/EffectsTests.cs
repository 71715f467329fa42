using QuateVia.Start;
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

        /// <summary>An inactive holder, so fields and components are in place before the objects under it wake.</summary>
        static Transform InactiveHolder()
        {
            var holder = new GameObject("Scene");
            holder.SetActive(false);
            return holder.transform;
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

        [Fact]
        public void StarsAnimShowsCountOfMaxStarsAndDissolvesTheRestOverThreeSeconds()
        {
            StarsAnim anim = Host.Build<StarsAnim>(configure: a => SceneTable.Stars(a, 4));
            var stars = SceneTable.Get<GameObject[]>(anim, "stars");
            AudioSource audio = anim.GetComponentInChildren<AudioSource>();

            anim.StartCoroutine(anim.GiveStars(2, 3));
            Assert.False(stars[3].transform.parent.gameObject.activeSelf);
            Host.Run(2f);
            Assert.Equal(new[] { 1, 1, 0 }, System.Array.ConvertAll(stars[..3], s => s.GetComponentInParent<Animation>().playCount));
            Assert.Equal(2, audio.playCount);
            Assert.Equal(1.1f, audio.pitch, 3);
            Dissolve third = stars[2].GetComponent<Dissolve>();
            Assert.True(third.dissolving);
            Assert.InRange(SliceAmount(stars[2].GetComponentInChildren<MeshRenderer>()), 0.45f, 0.55f);
            Assert.False(stars[0].GetComponent<Dissolve>().dissolving);
            Host.Run(1.6f);
            Assert.False(third.dissolving);
        }

        [Fact]
        public void ParticleScalerRescalesItsParticleSystemsWhenTheScaleChanges()
        {
            Transform holder = InactiveHolder();
            ParticleScaler scaler = Host.Build<ParticleScaler>(parent: holder);
            ParticleSystem plain = new GameObject("Plain", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            ParticleSystem noisy = new GameObject("Noisy", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            var noise = noisy.noise;
            noise.enabled = true;
            plain.transform.SetParent(scaler.transform, false);
            noisy.transform.SetParent(scaler.transform, false);
            holder.gameObject.SetActive(true);

            scaler.transform.localScale = new Vector3(2, 2, 2);
            Host.Frame();
            Assert.Equal(2f, plain.main.startSizeMultiplier, 4);
            Assert.Equal(2f, plain.main.startSpeedMultiplier, 4);
            Assert.Equal(2f, noisy.main.gravityModifierMultiplier, 4);
            Assert.Equal(2f, noisy.noise.strengthMultiplier, 4);
            Assert.Equal(2f, noisy.noise.octaveMultiplier, 4);
            Assert.Equal(1f, plain.noise.strengthMultiplier, 4);

            scaler.transform.localScale = new Vector3(2.005f, 1, 1);
            Host.Frame();
            Assert.Equal(2f, plain.main.startSizeMultiplier, 4);
            scaler.transform.localScale = Vector3.one;
            Host.Frame();
            Assert.Equal(1f, plain.main.startSizeMultiplier, 4);
        }

        [Fact]
        public void ClickHighlighterHidesWithItsBurst()
        {
            Transform holder = InactiveHolder();
            ClickHighlighter highlighter = Host.Build<ClickHighlighter>(parent: holder);
            MeshRenderer renderer = highlighter.gameObject.AddComponent<MeshRenderer>();
            highlighter.effectPrefab = (ParticleSystem)Host.BuildAsset(typeof(ParticleSystem), "Burst");
            holder.gameObject.SetActive(true);
            var target = new GameObject("Target");
            highlighter.Reparent(target.transform);
            highlighter.SetHighlightOffset(new Vector3(1, 0, 0), Vector3.up);
            highlighter.HighlightColor = Color.red;

            highlighter.Highlighting = false;
            Assert.False(renderer.enabled);
            ParticleSystem burst = target.transform.Find("Burst(Clone)").GetComponent<ParticleSystem>();
            Assert.True(burst.isPlaying);
            Assert.Equal(Color.red, burst.main.startColor.color);
            Assert.Equal(highlighter.transform.localPosition, burst.transform.localPosition);
            Host.Run(5.1f);
            Assert.True(burst == null);
        }

        [Fact]
        public void StarFieldPlaysItsParticlesOnStart()
        {
            StarField field = Host.Build<StarField>();
            Assert.False(field._particleSystem.isPlaying);
            Host.Frame();
            Assert.True(field._particleSystem.isPlaying);
        }

        [Fact]
        public void ParticleRenderQueueSetsItsOwnMaterialsQueue()
        {
            Transform holder = InactiveHolder();
            ParticleRenderQueue queue = Host.Build<ParticleRenderQueue>(parent: holder);
            Renderer renderer = queue.gameObject.AddComponent<ParticleSystem>().GetComponent<Renderer>();
            Material shared = renderer.sharedMaterial;
            queue.renderQueue = 3100;
            holder.gameObject.SetActive(true);
            Assert.Equal(3100, renderer.material.renderQueue);
            Assert.Equal(2000, shared.renderQueue);
        }
    }
}

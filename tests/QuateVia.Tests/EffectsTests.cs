/*
 * Builds each effect component on a bare object, activates it and reads back the particle system
 * or renderer state it changed. The tests cover particle multipliers driven by scale, the click
 * highlighter's burst, a star field that plays on start, and a render queue set on the renderer's
 * own material.
 */
using UnityEngine;
using Xunit;

namespace QuateVia.Tests
{
    public class EffectsTests : EngineTest
    {
        /// <summary>An inactive holder, so fields and components are in place before the objects under it wake.</summary>
        static Transform InactiveHolder()
        {
            var holder = new GameObject("Scene");
            holder.SetActive(false);
            return holder.transform;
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

            // Scale 2 doubles start size, start speed and gravity; noise strength and octave
            // double only where noise is enabled, so the plain system's noise stays at 1.
            scaler.transform.localScale = new Vector3(2, 2, 2);
            Host.Frame();
            Assert.Equal(2f, plain.main.startSizeMultiplier, 4);
            Assert.Equal(2f, plain.main.startSpeedMultiplier, 4);
            Assert.Equal(2f, noisy.main.gravityModifierMultiplier, 4);
            Assert.Equal(2f, noisy.noise.strengthMultiplier, 4);
            Assert.Equal(2f, noisy.noise.octaveMultiplier, 4);
            Assert.Equal(1f, plain.noise.strengthMultiplier, 4);

            // Here x moves only 0.005 from 2 while y and z fall to 1, and the size stays 2.
            // Returning to scale one restores 1, so the multipliers follow the current scale
            // instead of compounding.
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
            // The highlighter is moved under the target first, so its burst is expected under the
            // same parent at the same local position.
            highlighter.Reparent(target.transform);
            highlighter.SetHighlightOffset(new Vector3(1, 0, 0), Vector3.up);
            highlighter.HighlightColor = Color.red;

            // Turning highlighting off hides the mesh and spawns a red burst that is gone after
            // 5.1 s; Unity's == reports a destroyed object as null.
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
            // The star field is not playing right after Build and is playing after one frame, once
            // Start has run.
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
            // The shared material is kept to show it stays at queue 2000 while the renderer's own
            // material gets 3100.
            Material shared = renderer.sharedMaterial;
            queue.renderQueue = 3100;
            holder.gameObject.SetActive(true);
            Assert.Equal(3100, renderer.material.renderQueue);
            Assert.Equal(2000, shared.renderQueue);
        }
    }
}

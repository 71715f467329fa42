/*
 * Keeps child particle systems in proportion to this object's world x scale. It multiplies their
 * size, speed, gravity and any enabled noise by the ratio between the new scale and the previously
 * applied one, checked on Awake, on OnEnable and every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// god knows why this isn't built in to unity!
public class ParticleScaler : MonoBehaviour {
    private float prevXScale = 1f;
    private List<ParticleSystem> particleSystems = new List<ParticleSystem>();

    private void Awake() {
        GetComponentsInChildren<ParticleSystem>(particleSystems);
        UpdateScale();
    }

    private void OnEnable() {
        UpdateScale();
    }

    public void SetParticleSystemScale(float scale, IList<ParticleSystem> particleSystems) {
        foreach(var ps in particleSystems) {
            // All relevant systems
            var main = ps.main;
            main.startSizeMultiplier *= scale;
            main.startSpeedMultiplier *= scale;
            main.gravityModifierMultiplier *= scale;

            // Noise if enabled
            var noise = ps.noise;
            if(noise.enabled) {
                noise.octaveMultiplier *= scale;
                noise.strengthMultiplier *= scale;
            }
        }
    }

    void Update() {
        UpdateScale();
    }

    private void UpdateScale()
    {
        float xScale = transform.lossyScale.x;
        if(Mathf.Abs(xScale - prevXScale) > 0.01f) {
            // Scaling is relative: going from 1 to 2 multiplies by 2, and going back to 1
            // multiplies by 0.5. Changes of 0.01 or less are ignored and leave prevXScale
            // unchanged.
            float scale = xScale / prevXScale;
            prevXScale = xScale;

            SetParticleSystemScale(scale, particleSystems);
        }
    }
}

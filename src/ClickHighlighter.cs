/*
 * A surface marker whose visibility is its Renderer's enabled flag, fetched in Awake, so neither
 * property may be used before Awake runs. Switching highlighting off while the marker is active
 * and parented leaves behind a particle burst tinted with the current highlight color at the
 * marker's spot.
 */
using UnityEngine;

public class ClickHighlighter : MonoBehaviour
{
    public ParticleSystem effectPrefab;
    private Color _highlightColor;
    public Color HighlightColor
    {
        set
        {
            if (value != _highlightColor)
            {
                _renderer.material.color = value;
                _highlightColor = value;
            }
        }
    }

    private Renderer _renderer;

    public bool Highlighting
    {
        get { return _renderer.enabled; }
        set
        {
            if (value != Highlighting)
            {
                if (!value)
                {
                    // The effect copies the marker's parent and local position, so it is only
                    // spawned for a parented, active marker; a freshly instantiated, unparented
                    // one gets none.
                    if (gameObject.activeSelf && transform.parent != null)
                    {
                        DoHighlightingEffect();
                    }
                }
                _renderer.enabled = value;
            }
        }
    }

    #region unity events

    private void Awake()
    {
        _renderer = GetComponent<Renderer>();
    }

    #endregion

    #region public api

    public void Reparent(Transform newParent)
    {
        transform.parent = newParent;
    }

    public void SetHighlightOffset(Vector3 offset, Vector3 offsetNormal)
    {
        transform.forward = -offsetNormal;
        transform.localPosition = offset;
        // After placing it at the local offset, it is nudged 0.025 world units along the normal so
        // it sits just off the surface; a normal of (0,3,0) adds (0,0.025,0).
        transform.position += (offsetNormal.normalized * 0.025f);
    }

    public void DoHighlightingEffect()
    {
        if(effectPrefab != null)
        {
            ParticleSystem effectSystemInstance = Object.Instantiate(effectPrefab);
            effectSystemInstance.transform.parent = transform.parent;
            effectSystemInstance.transform.localPosition = transform.localPosition;
            effectSystemInstance.transform.rotation = transform.rotation;
            ParticleSystem.MainModule mainModule = effectSystemInstance.main;
            mainModule.startColor = _highlightColor;
            effectSystemInstance.Play();
            // A lifetime constant of 2 with a multiplier of 1.5 destroys the effect after 3
            // seconds.
            Destroy(effectSystemInstance.gameObject, effectSystemInstance.main.startLifetime.constant * effectSystemInstance.main.startLifetimeMultiplier);
        }
    }

    #endregion
}

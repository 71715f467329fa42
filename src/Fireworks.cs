/*
 * Plays a fireworks celebration over the map. A coroutine centres on the avatar or camera, dims
 * the directional and ambient light, zooms the camera in, hides map visuals and input, makes the
 * avatar dance and launches twelve fireworks, then restores the light and zooms out. Close runs as
 * the zoom-out completion callback: it undoes the map and avatar changes, notifies closeListener
 * and destroys this object. SetMapStuffEnabled must be called with false before true, because the
 * enable pass restores the ambient color and canvases saved by the disable pass.
 */
using System.Collections;
using UnityEngine;
using QuateVia;
using QuateVia.avatar;
using QuateVia.ui;
using Prime31.GoKitLite;
using QuateVia.levelselector;
using QuateVia.levelselector.map;

public class Fireworks : MonoBehaviour
{
    public float transitionTime = 1f;

    public GameObject fireworkPrefab;

    /// <summary>
    /// Directional light intensity captured before dimming and restored near the end of the
    /// routine.
    /// </summary>
    private float intensity;
    private Color ambientColor;

    private Light directionalLight;
    GameObject avatar;

    /// <summary>
    /// Canvases saved by SetModuleInputsEnabled(false) and handed back on re-enable; null means
    /// nothing is currently stored.
    /// </summary>
    GUIHandler.StoredCanvas[] storedCanvases;

    public event DefaultDelegate closeListener;

    void Start()
    {
        StartCoroutine(FireworksRoutine());
    }

    IEnumerator FireworksRoutine()
    {
        // get avatar
        avatar = PlayerAvatar.FindActivePlayerAvatar();
        if (avatar != null)
        {
            // Only x follows the avatar; y is fixed at 0 and z keeps this object's own value.
            transform.position = new Vector3(avatar.transform.position.x, 0, transform.position.z);
        }
        else
        {
            transform.position = new Vector3(Camera.main.transform.position.x, 0, transform.position.z);
        }

        // modify lighting
        GameObject directionalLightObj = GameObject.Find("Directional light");
        intensity = 0f;
        // Without an object named Directional light, intensity stays 0 and neither the dimming
        // tween nor the restoring tween runs.
        if (directionalLightObj != null)
        {
            directionalLight = directionalLightObj.GetComponent<Light>();
            intensity = directionalLight.intensity;
             GoKitLite.instance.propertyTween(
                new FloatTweenProperty
                    (directionalLight, "intensity", 0.1f, false), transitionTime).setEaseFunction(GoKitLiteEasing.Linear.EaseNone);
        }

        // A MapScreenCameraZoom is required on this same object; its zoom-in saves the camera
        // state that ZoomOut later returns to.
        var camZoom = GetComponent<MapScreenCameraZoom>();
        SetMapStuffEnabled(false);
        camZoom.ZoomIn(transitionTime);

        yield return new WaitForSeconds(1f);
        if (avatar != null)
        {
            GameObject facingPoint = GameObject.Find("Avatar Facing Point");
            if (facingPoint != null)
            {
                facingPoint.transform.position = transform.position;
            }

            GameObject facingWrapper = GameObject.Find("Avatar Facing Wrapper");
            if (facingWrapper != null)
            {
                facingWrapper.GetComponent<AvatarMovementMonitor>().faceTargetWhenIdling = true;
            }

            Animator avatarAnimator = avatar.GetComponentInChildren<Animator>();
            // Dance is cleared again in Close.
            avatarAnimator.SetBool("Dance", true);
        }

        var wait = new WaitForSeconds(0.7f);
        // Twelve launches 0.7 seconds apart span 8.4 seconds, each at a random local x between -5
        // and 5 under this transform.
        for(int i = 0; i < 12; i++)
        {
            Vector3 pos = new Vector3(Random.Range(-5f, 5f), 0f, 0f);
            ObjectPool.Spawn(fireworkPrefab, transform, pos);
            yield return wait;
        }

        yield return new WaitForSeconds(3f); // same delay as reward

        if (directionalLight != null)
        {
            // Restores the captured intensity over transitionTime minus 0.05 seconds, which is
            // 0.95 seconds with the default of 1.
            GoKitLite.instance.propertyTween(
                new FloatTweenProperty
                    (directionalLight, "intensity", intensity, false), transitionTime - 0.05f).setEaseFunction(GoKitLiteEasing.Linear.EaseNone);
        }

        camZoom.ZoomOut(1f, Close);
    }


    void SetMapStuffEnabled(bool value)
    {
        SetModuleInputsEnabled(value, true);
        MapScreen mapModule = GameModule.FindModule<MapScreen>();
        if (mapModule != null)
        {
            var skyGrad = mapModule.transform.Find("SkyGradient");
            if(skyGrad != null)
            {
                // The sky gradient is shown while map visuals are hidden, and hidden again when
                // they return.
                skyGrad.gameObject.SetActive(!value);

                // lock sky position to the camera
                var pos = skyGrad.position;
                pos.x = Camera.main.transform.position.x;
                skyGrad.position = pos;
            }

            if (value)
            {
                StartCoroutine(mapModule.levelCreator.LastLevel.pathCreator.FadeInAll(0.5f));
                StartCoroutine(mapModule.levelCreator.LastLevel.levels.FadeInAll(0.5f));
            }
            else
            {
                StartCoroutine(mapModule.levelCreator.LastLevel.pathCreator.FadeOutAll(0.5f));
                StartCoroutine(mapModule.levelCreator.LastLevel.levels.FadeOutAll(0.5f));
            }
        }
            


        GInput.inputEnabled = value;
        if (!value)
        {
            // The else branch restores the ambient color saved here, so the disable call must come
            // first.
            ambientColor = RenderSettings.ambientLight;
            RenderSettings.ambientLight = new Color(0.1f, 0.1f, 0.1f);
        }
        else
        {
            RenderSettings.ambientLight = ambientColor;
        }
    }

    void Close()
    {
        if (avatar != null)
        {
            // restore dance-state
            Animator avatarAnimator = avatar.GetComponentInChildren<Animator>();
            avatarAnimator.SetBool("Dance", false);
        }

        SetMapStuffEnabled(true);
        // give control back after we're done!
        if(closeListener != null)
        {
            closeListener();
        }

        // The listener runs before destruction, so it still sees this object alive.
        Destroy(gameObject);
    }

    public void SetModuleInputsEnabled(bool value, bool hideGUI = false)
    {
        GInput.inputEnabled = value;

        if(value)
        {
            // reenable HUD items
            if(storedCanvases != null)
            {
                GUIHandler.RestoreCanvases(storedCanvases);
            }

            storedCanvases = null;
        }
        else
        {
            // disable all hud items
            if(storedCanvases == null)
            {
                storedCanvases = GUIHandler.DisableCanvases(hideGUI);
            }
        }

        MapScreen mapModule = GameModule.FindModule<MapScreen>();
        if(mapModule != null)
        {
            mapModule.EnableInputs = value;
        }
    } 
}

/*
 * Animates one pooled firework: when enabled it plays its trail and tweens upward, then on arrival
 * it spawns a random explosion, flashes a light in that explosion's color and returns itself to
 * the pool. Control passes from OnEnable to Explode to Recycle through tween completion handlers.
 */
using UnityEngine;
using Prime31.GoKitLite;

public class Firework : MonoBehaviour
{
    public GameObject[] explosionPrefabs;

    public ParticleSystem trail;

    public Light pointLight;

    private Vector3 targetPos;

    void OnEnable()
    {
        GetComponent<Light>().enabled = false;
        trail.Play();

        // fly upwards, scaled with the object
        float scale = transform.lossyScale.x;
        // With a lossyScale.x of 2, the target is 20 units up plus a random offset of up to 3
        // units.
        targetPos = transform.position + Vector3.up * 10f * scale + Random.insideUnitSphere * 1.5f * scale;

        var tween = GoKitLite.instance.positionTo(transform, 1.5f, targetPos, false).setDelay(0.4f).setEaseFunction(GoKitLiteEasing.Sinusoidal.EaseInOut);
        tween.setCompletionHandler(Explode);
    }

    void Explode(Transform trans)
    {
        trail.Stop();

        GameObject explosion = ObjectPool.Spawn(explosionPrefabs[Random.Range(0, explosionPrefabs.Length)], transform.parent, transform.localPosition);
        // The explosion prefab's second child is expected to carry the particle system whose start
        // color tints the flash.
        ParticleSystem explosionParticles = explosion.transform.GetChild(1).GetComponent<ParticleSystem>();
        Color explosionColor = explosionParticles.main.startColor.color;

        // flash in the explosion's color
        GetComponent<Light>().intensity = 0f;
        GetComponent<Light>().enabled = true;
        GetComponent<Light>().color = explosionColor;

        var flashIn = new FloatTweenProperty(pointLight, "intensity", 0.75f, false);
        var flashOut = new FloatTweenProperty(pointLight, "intensity", 0f, false);
        var flashTween = GoKitLite.instance.propertyTween(flashIn, 0.03f).setEaseFunction(GoKitLiteEasing.Circular.EaseInOut).next(0.1f, flashOut);
        flashTween.setCompletionHandler(Recycle);
    }

    public void Recycle(Transform trans)
    {
        ObjectPool.Recycle(gameObject);
    }
}

using System.Collections;
using UnityEngine;

namespace QuateVia.levelselector.map
{
    /// <summary>
    /// Map objects that fade in and out together: the alpha of their renderers' colour goes to 1
    /// or 0 over the given time, and faded out they are hidden. The fade runs on the group, so it
    /// ends even when the caller's coroutine does not; the returned routine waits for it.
    /// </summary>
    public class FadeGroup : MonoBehaviour
    {
        float alpha = 1f;
        Coroutine fading;

        public IEnumerator FadeInAll(float time)
        {
            return FadeAll(1f, time);
        }

        public IEnumerator FadeOutAll(float time)
        {
            return FadeAll(0f, time);
        }

        IEnumerator FadeAll(float to, float time)
        {
            if (fading != null) StopCoroutine(fading);
            fading = StartCoroutine(Fade(to, time));
            yield return fading;
        }

        IEnumerator Fade(float to, float time)
        {
            Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
            foreach (Renderer r in renderers) r.enabled = true;
            float from = alpha;
            for (float t = 0; t < time; t += Time.deltaTime)
            {
                SetAlpha(renderers, Mathf.Lerp(from, to, t / time));
                yield return null;
            }
            SetAlpha(renderers, to);
            if (to == 0) foreach (Renderer r in renderers) r.enabled = false;
        }

        void SetAlpha(Renderer[] renderers, float value)
        {
            alpha = value;
            foreach (Renderer r in renderers)
            {
                Color c = r.material.color;
                c.a = value;
                r.material.color = c;
            }
        }
    }
}

using UnityEngine;

/// <summary>
/// Pulses the object's scale while the mouse is over its collider, and gives the scale back when
/// the mouse leaves or the component is turned off.
/// </summary>
public class HoverPulse : MonoBehaviour
{
    [SerializeField] private float amount = 0.1f;
    [SerializeField] private float speed = 6.0f;

    private bool hovering;
    private Vector3 restScale;

    void Update()
    {
        Camera camera = Camera.main;
        RaycastHit hit;
        bool over = camera != null && Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit) && hit.transform == transform;
        if (over && !hovering) restScale = transform.localScale;
        if (over) transform.localScale = restScale * (1.0f + amount * Mathf.Abs(Mathf.Sin(Time.time * speed)));
        else if (hovering) transform.localScale = restScale;
        hovering = over;
    }

    void OnDisable()
    {
        if (hovering) transform.localScale = restScale;
        hovering = false;
    }
}

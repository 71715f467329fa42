/*
 * Opens the URL behind a clicked TextMeshPro link. Awake caches the text and the camera for
 * hit-testing, and each click uses that camera to find the link under the mouse.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class EULALink : MonoBehaviour, IPointerClickHandler
{
    private TextMeshProUGUI m_TextMeshPro;
    private Canvas m_Canvas;
    private Camera m_Camera;

    void Awake()
    {
        m_TextMeshPro = gameObject.GetComponent<TextMeshProUGUI>();
        m_Canvas = gameObject.GetComponentInParent<Canvas>();

        // Screen Space Overlay canvases are hit-tested with a null camera; other render modes need
        // the canvas's world camera to map screen points onto the text.
        if (m_Canvas.renderMode == RenderMode.ScreenSpaceOverlay)
            m_Camera = null;
        else
            m_Camera = m_Canvas.worldCamera;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        int linkIndex = TMP_TextUtilities.FindIntersectingLink(m_TextMeshPro, Input.mousePosition, m_Camera);

        // A result of -1 means no link is under the pointer; otherwise the link's ID is opened as
        // the URL.
        if (linkIndex != -1)
        { // was a link clicked?
            TMP_LinkInfo linkInfo = m_TextMeshPro.textInfo.linkInfo[linkIndex];

            Application.OpenURL(linkInfo.GetLinkID());
        }
    }

}

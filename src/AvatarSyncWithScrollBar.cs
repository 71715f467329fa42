using UnityEngine;
using UnityEngine.UI;

/// <summary>Moves the shop's avatar along with the shop grid's scroll bar.</summary>
public class AvatarSyncWithScrollBar : MonoBehaviour
{
    public Scrollbar scrollBar;
    public Transform avatar;
    /// <summary>The avatar's place at the top and at the bottom of the grid.</summary>
    public Vector3 topPosition, bottomPosition;

    /// <summary>Follows the scroll bar from now on, starting from its current value.</summary>
    public void Init()
    {
        scrollBar.onValueChanged.RemoveListener(Sync);
        scrollBar.onValueChanged.AddListener(Sync);
        Sync(scrollBar.value);
    }

    void Sync(float value)
    {
        avatar.localPosition = Vector3.Lerp(topPosition, bottomPosition, value);
    }
}

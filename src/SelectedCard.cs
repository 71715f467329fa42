using UnityEngine;
using UnityEngine.UI;

/// <summary>The inventory's view of the selected card, with the button that uses it.</summary>
public class SelectedCard : MonoBehaviour
{
    public Image picture;
    public Button useButton;

    public bool EnableSelecting
    {
        get { return useButton.interactable; }
        set { useButton.interactable = value; }
    }
}

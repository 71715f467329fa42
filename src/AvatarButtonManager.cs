/*
 * Keeps every enabled manager in a static list, so one static call sets all their buttons
 * clickable only while the current player's inventory lists a card.
 */
using System.Collections.Generic;
using QuateVia.player;
using UnityEngine;
using UnityEngine.UI;

/// <summary>On an avatar button: the buttons are available once the current player holds a card.</summary>
public class AvatarButtonManager : MonoBehaviour
{
    static readonly List<AvatarButtonManager> managers = new List<AvatarButtonManager>();

    public Button button;

    void OnEnable()
    {
        managers.Add(this);
        // A newly enabled button takes the current state at once.
        UpdateButtonsAvailability();
    }

    void OnDisable()
    {
        managers.Remove(this);
    }

    public static void UpdateButtonsAvailability()
    {
        PlayerInventory inventory = PlayerHandler.CurrentPlayer?.progress.GetSetting<PlayerInventory>(ProgressID.playerInventory);
        // No current player or no inventory counts as no cards.
        bool available = inventory != null && inventory.GetCardPrefabIDsList(true).Count > 0;
        foreach (AvatarButtonManager manager in managers) manager.button.interactable = available;
    }
}

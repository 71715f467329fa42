/*
 * Shows the inventory panel and then notifies the subscribed listeners; closing only hides the
 * panel and raises no event.
 */
using QuateVia;
using UnityEngine;

/// <summary>Opens and closes the inventory panel.</summary>
public class InventoryActivator : MonoBehaviour
{
    public event DefaultDelegate InventoryOpenedListeners;

    public GameObject inventoryPanel;

    /// <summary>The inventory button.</summary>
    public void OpenInventory()
    {
        inventoryPanel.SetActive(true);
        // Runs after activation, so listeners find the panel already active.
        InventoryOpenedListeners?.Invoke();
    }

    public void CloseInventory()
    {
        inventoryPanel.SetActive(false);
    }
}

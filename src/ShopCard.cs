using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>A card for sale in the shop grid: its picture, price tag and marks.</summary>
public class ShopCard : MonoBehaviour
{
    public Button button;
    public Image picture;
    public TMP_Text priceText;
    public GameObject soldOutMark, lockedMark, newItemMark, colorableMark;
    public Color priceColor = Color.white, tooExpensiveColor = Color.red;

    private Card card;
    private int price;
    private bool soldOut, locked, tooExpensive;

    public Card Card
    {
        get { return card; }
        set { card = value; picture.sprite = value.picture; }
    }

    public int Price
    {
        get { return price; }
        set { price = value; priceText.text = value.ToString(); }
    }

    public bool SoldOut
    {
        get { return soldOut; }
        set { soldOut = value; soldOutMark.SetActive(value); }
    }

    /// <summary>Beyond the player's shop progress: not for sale yet.</summary>
    public bool Locked
    {
        get { return locked; }
        set { locked = value; lockedMark.SetActive(value); }
    }

    /// <summary>The price tag turns red while the player's coins do not cover the price.</summary>
    public bool TooExpensive
    {
        get { return tooExpensive; }
        set { tooExpensive = value; priceText.color = value ? tooExpensiveColor : priceColor; }
    }

    public bool IsNewItem
    {
        set { newItemMark.SetActive(value); }
    }

    public bool Colorable
    {
        set { colorableMark.SetActive(value); }
    }

    public void SetContentSizeFitterEnabled(bool value)
    {
        foreach (ContentSizeFitter fitter in GetComponentsInChildren<ContentSizeFitter>(true)) fitter.enabled = value;
    }

    public void SetLayoutsEnabled(bool value)
    {
        foreach (LayoutGroup layout in GetComponentsInChildren<LayoutGroup>(true)) layout.enabled = value;
    }
}

using QuateVia.game;
using QuateVia.player;
using UnityEngine;

/// <summary>
/// A card object: what the cards map lists for it, its picture and its translated texts (the
/// "Cards" language sheet, keyed by the card's name).
/// </summary>
public class Card : MonoBehaviour
{
    public const string TextSheet = "Cards";

    public CardInfo info;
    public Sprite picture;

    public virtual int prefabID { get { return info.prefabID; } }
    public CardCategory Category { get { return info.cardCategory; } }
    public bool IsPermanent { get { return info.IsPermanent(); } }
    public string TranslatedTitle { get { return Language.Get(name, TextSheet); } }
    public string TranslatedDescription { get { return Language.Get(name + "_desc", TextSheet); } }

    /// <summary>A card that is used up can be used while the current player holds one.</summary>
    public bool CanUse()
    {
        PlayerInventory inventory = PlayerHandler.CurrentPlayer?.progress.GetSetting<PlayerInventory>(ProgressID.playerInventory);
        return !IsPermanent && inventory != null && inventory.GetCardPrefabIDsList(true).Contains(prefabID);
    }
}

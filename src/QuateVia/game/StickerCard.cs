using UnityEngine;

namespace QuateVia.game
{
    /// <summary>The generic sticker card: the sticker it holds decides its ID and its picture.</summary>
    public class StickerCard : Card
    {
        private StickerInfo sticker;

        public StickerInfo stickerInfo
        {
            get { return sticker; }
            set { sticker = value; picture = Resources.Load<Sprite>(value.spriteName); }
        }

        public override int prefabID { get { return stickerInfo.stickerID; } }
    }
}

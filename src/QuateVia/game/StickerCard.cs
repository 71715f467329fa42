namespace QuateVia.game
{
    /// <summary>The generic sticker card: the sticker it holds decides its ID.</summary>
    public class StickerCard : Card
    {
        public StickerInfo stickerInfo;

        public override int prefabID { get { return stickerInfo.stickerID; } }
    }
}

namespace QuateVia.game
{
    /// <summary>A sticker of the sticker book, as one line of the stickers map: "stickerID;spriteName".</summary>
    public class StickerInfo
    {
        public int stickerID;
        public string spriteName;

        public static StickerInfo Parse(string line)
        {
            string[] fields = line.Split(';');
            return new StickerInfo { stickerID = int.Parse(fields[0]), spriteName = fields[1].Trim() };
        }
    }
}

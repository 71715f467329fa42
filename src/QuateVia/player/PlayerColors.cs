using System.Collections.Generic;
using System.Linq;
using QuateVia.avatar;
using QuateVia.game;

namespace QuateVia.player
{
    /// <summary>The avatar colours a player may wear: the default ones and those of the colour cards held.</summary>
    public class PlayerColors
    {
        readonly PlayerProgress progress;

        public PlayerColors(PlayerProgress progress)
        {
            this.progress = progress;
        }

        public IList<int> GetUnlockedColorIDs()
        {
            var ids = AvatarColors.DEFAULT_HAIR_COLOR_IDS.Concat(AvatarColors.DEFAULT_CLOTHES_COLOR_IDS).ToList();
            PlayerInventory inventory = progress.GetSetting<PlayerInventory>(ProgressID.playerInventory);
            if (inventory != null) ids.AddRange(inventory.GetCardPrefabIDsList(true).Where(ColorsMap.Instance.ColorExists));
            return ids;
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using QuateVia.treasure;
using UnityEngine;

namespace QuateVia.game
{
    /// <summary>
    /// The avatar colours, read once from Resources/cards/colors.txt: one colour a line,
    /// "prefabID;name;RRGGBB;reward;price" (reward is true or false). The defaults cost 0 and need
    /// no card; cards unlock the others.
    /// </summary>
    public class ColorsMap
    {
        const string ColorsFile = "cards/colors";

        static ColorsMap instance;

        readonly Dictionary<int, ColorCardInfo> colors = new Dictionary<int, ColorCardInfo>();

        public static ColorsMap Instance
        {
            get { return instance ?? (instance = new ColorsMap()); }
        }

        ColorsMap()
        {
            foreach (string[] f in ResourceList.Instance.GetDataLines(ColorsFile))
            {
                int rgb = System.Convert.ToInt32(f[2], 16);
                var color = new ColorCardInfo
                {
                    prefabID = int.Parse(f[0]),
                    name = f[1].Trim(),
                    color = new Color32((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb, 255),
                    rewardColor = bool.Parse(f[3]),
                    price = int.Parse(f[4])
                };
                colors[color.prefabID] = color;
            }
        }

        public bool ColorExists(int prefabID)
        {
            return colors.ContainsKey(prefabID);
        }

        /// <summary>The colours that cards unlock.</summary>
        public IEnumerable<ColorCardInfo> GetColors()
        {
            return colors.Values.Where(c => c.price > 0);
        }

        public Color GetColor(int prefabID)
        {
            return colors[prefabID].color;
        }

        /// <summary>The card of the colour the card entry names.</summary>
        public Card CreateCardInstance(CardInfo info)
        {
            return CreateCardInstance(colors[info.prefabID], null);
        }

        /// <summary>A card that unlocks the colour; its icon is tinted in the colour.</summary>
        public static Card CreateCardInstance(ColorCardInfo info, Transform parent)
        {
            Card card = CardsMap.CreateCard(info.ToCardInfo(), parent);
            card.gameObject.AddComponent<CardIconColor>().color = info.color;
            return card;
        }
    }
}

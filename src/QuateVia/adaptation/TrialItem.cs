using System.Text.RegularExpressions;

namespace QuateVia.adaptation
{
    /// <summary>
    /// One item of a trial: a name that identifies it (and its sound), the text shown, which may
    /// carry rich-text tags, and an optional image resource path.
    /// </summary>
    public class TrialItem
    {
        public string name;
        public bool isTarget;
        public ItemType itemType;
        /// <summary>
        /// Sound resource path that replaces the one built from SoundFolder and the name.
        /// </summary>
        public string presetSoundName;
        public string SoundFolder { get; set; }
        /// <summary>
        /// Sound resource path found by InitItemSound; null when the item plays no sound.
        /// </summary>
        public string ItemSound { get; private set; }
        public string RichText { get; private set; }
        public string Image { get; private set; }

        public TrialItem(string name, string text, string image = null)
        {
            this.name = name;
            RichText = text;
            Image = image;
        }

        /// <summary>
        /// The text without rich-text tags such as &lt;b&gt;.
        /// </summary>
        public string PlainText
        {
            get { return Regex.Replace(RichText, "<[^>]*>", ""); }
        }

        /// <summary>
        /// Sets the item's sound: presetSoundName, else the name in SoundFolder; false silences it.
        /// </summary>
        public void InitItemSound(bool useSound)
        {
            ItemSound = !useSound ? null : presetSoundName ?? (SoundFolder + "/" + name);
        }

        public TrialItem Clone()
        {
            return (TrialItem)MemberwiseClone();
        }

        /// <summary>
        /// The name, so that TargetSelector can tell repeated picks apart.
        /// </summary>
        public override string ToString()
        {
            return name;
        }
    }
}

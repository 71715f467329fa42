using UnityEngine;
using UnityEngine.UI;

namespace QuateVia.sound
{
    /// <summary>A volume slider of the settings screen: its volume is the slider's value.</summary>
    [RequireComponent(typeof(Slider))]
    public class SoundVolumeSlider : MonoBehaviour
    {
        public float volume
        {
            get { return GetComponent<Slider>().value; }
            set { GetComponent<Slider>().value = value; }
        }
    }
}

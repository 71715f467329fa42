using UnityEngine;

public class SoundTest : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        string val = "qwertyuiiopasdfghjklöäzxcvbnm";
        // This runs every frame with one random letter, and letters with no sound are skipped.
        string letter = val.Substring(Random.Range(0, val.Length), 1);
        var rs = QuateVia.adaptation.TrialItem.FindItemSound(letter, "sound/kirjainaanet");
        if (rs != null)
        {
            QuateVia.sound.SoundEngine.Instance.LoadAndPlay(rs, 1f);
        }
    }

}

using UnityEngine;

/// <summary>
/// The hero's sounds: AudioManager(name) plays "Sounds/" + name.
/// </summary>
public class PlayerSound : MonoBehaviour
{
    void AudioManager(string clip)
    {
        // isSound of 1 mutes; any other value plays at full volume.
        if (Mathf.Abs(GlobalVars.isSound - 1) != 0)
            audio.volume = 1;
        else
            audio.volume = 0;
        audio.PlayOneShot(Resources.Load("Sounds/" + clip) as AudioClip);
    }
}

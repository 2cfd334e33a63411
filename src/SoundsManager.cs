/*
 * Plays the game's sounds: click and game over once each, while roaches and eating are loops that
 * callers switch on or off with a flag.
 */
using UnityEngine;

public class SoundsManager : MonoBehaviour
{
    public AudioSource ClickSound;
    public AudioSource RoachesSound;
    public AudioSource GameOverSound;
    public AudioSource EatingSound;

    private static SoundsManager mInstance = null;
    /// <summary>
    /// Searches the scene only while the cached instance is null or destroyed, and gives null when
    /// there is none.
    /// </summary>
    public static SoundsManager Instance
    {
        get
        {
            if (mInstance)
            {
                return mInstance;
            }

            mInstance = FindObjectOfType<SoundsManager>();
            return mInstance;
        }
    }

    public void PlayClick()
    {
        ClickSound.Play();
    }

    public void PlayGameOver()
    {
        GameOverSound.Play();
    }

    public void PlayRoaches(bool state)
    {
        PlayLoop(RoachesSound, state);
    }

    public void PlayEating(bool state)
    {
        PlayLoop(EatingSound, state);
    }

    /// <summary>
    /// Turning on a loop that is already playing does nothing, so callers may repeat it every frame
    /// without restarting it.
    /// </summary>
    private void PlayLoop(AudioSource source, bool state)
    {
        if (!state)
        {
            source.Stop();
        }
        else if (!source.isPlaying)
        {
            source.Play();
        }
    }
}

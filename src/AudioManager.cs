using UnityEngine;

/// <summary>
/// Menu and in-game music; music plays only while the "dr_music" pref is 1.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
    public AudioSource MainMenu;
    public AudioSource InGame;

    public void DisableAllAndEnable(AudioSource source)
    {
        StopAllMusic();
        EnableAudio(source);
    }

    public void EnableAudio(AudioSource source)
    {
        if (source != null && PlayerPrefs.GetInt("dr_music", 1) == 1 && !source.isPlaying)
        {
            source.Play();
        }
    }

    public void StopAllMusic()
    {
        if (MainMenu != null)
        {
            MainMenu.Stop();
        }
        if (InGame != null)
        {
            InGame.Stop();
        }
    }
}

/*
 * Reads saved settings from the user table through DBHelper and applies them to the background
 * music. PlayBg refreshes mute and volume from the rows keyed 8 and 9 before playing.
 * InitAudioSetting copies the rows keyed 8, 9, 6 and 7 into the UserHelper statics that other
 * classes read, such as ButtonItem for click sounds. Instance finds the scene's AudioManager on
 * first use.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AudioManager : MonoBehaviour
{
    #region Attributes

    private static AudioManager instance;

    public AudioClip clickBtn;

    public AudioSource bgAudioSource;

    #endregion

    public static AudioManager Instance
    {
        get {
            // The lookup runs only while the cached field is null, so it returns null when no
            // AudioManager exists in the scene.
            if (instance == null)
            {
                instance = FindObjectOfType<AudioManager>();
            }
            return instance;
        }
    }

    void Awake()
    {
        // This replaces any AudioSource assigned in the Inspector with the one on this GameObject.
        bgAudioSource = GetComponent<AudioSource>();
    }

    public void PlayBg()
    {
        // Settings are re-read on each PlayBg call, so changes saved to the table take effect on
        // the next play.
        SetMusicVolume();

        bgAudioSource.Play();
    }

    public void PauseBg()
    {
        bgAudioSource.Pause();
    }

    public void RewindBg()
    {
        bgAudioSource.Play();
    }

    private void SetMusicVolume() {
        User data = DBHelper.DynamicQuery<User>(8);

        // A missing row means unmuted. A Status other than "0" or "1" leaves mute as it was.
        if (data == null)
        {
            bgAudioSource.mute = false;
        }
        else if (data.Status == "0")
        {
            bgAudioSource.mute = true;
        }
        else if (data.Status == "1")
        {
            bgAudioSource.mute = false;
        }

        data = DBHelper.DynamicQuery<User>(9);

        if (data == null)
        {
            bgAudioSource.volume = .5f;
        }
        else
        {
            // Status is parsed as a float, for example "0.8" gives a volume of 0.8. A missing row
            // falls back to 0.5.
            bgAudioSource.volume = Convert.ToSingle(data.Status);
        }
    }

    /// <summary>
    /// Apply the same defaults as SetMusicVolume (on, 0.5) but store them in UserHelper instead of
    /// the AudioSource.
    /// </summary>
    public void InitAudioSetting() {
        User data = DBHelper.DynamicQuery<User>(8);

        if (data == null)
        {
            UserHelper.MusicStatus = true;
        }
        else if (data.Status == "0")
        {
            UserHelper.MusicStatus = false;
        }
        else if (data.Status == "1")
        {
            UserHelper.MusicStatus = true;
        }

        data = DBHelper.DynamicQuery<User>(9);

        if (data == null)
        {
            UserHelper.MusicValue = 0.5f;
        }
        else
        {
            
            UserHelper.MusicValue = Convert.ToSingle(data.Status);
        }

        data = DBHelper.DynamicQuery<User>(6);

        if (data == null)
        {
            UserHelper.VolumnStatus = true;
        }
        else if (data.Status == "0")
        {
            UserHelper.VolumnStatus = false;
        }
        else if (data.Status == "1")
        {
            UserHelper.VolumnStatus = true;
        }

        data = DBHelper.DynamicQuery<User>(7);

        if (data == null)
        {
            UserHelper.VolumnValue = 0.5f;
        }
        else
        {
            UserHelper.VolumnValue = Convert.ToSingle(data.Status);
        }
    }
}

/*
 * Plays all game audio through a fixed pool of AudioSource components that Init creates on a child
 * object: source 0 carries background music and the rest serve sound effects. Most methods index
 * AudioSources, so Init must run first. The enable flags only decide whether Play is called, so
 * clips and settings are still stored while sound is off. Stored volumes are applied at the next
 * play and pushed to live sources by the volume setters.
 */
using UnityEngine;
using System.Collections;
using System;
using LitJson;

public class Audios : MonoBehaviour
{
    /// <summary>
    /// Orders 0, 13 and any order without a case of its own, such as 5, 9 or 14, give the
    /// watermelon clip; for example, order 8 gives the orange clip.
    /// </summary>
    public AudioClip Poke
    {
        get
        {
            switch (TechMgr.Datastore.GameDb.nowFruitOrder)
            {
                case 0:
                case 13:
                default:
                    return Poke_Watermelon;
                case 1:
                    return Poke_Kiwi;
                case 2:
                case 8:
                    return Poke_Orange;
                case 3:
                case 11:
                case 12:
                    return Poke_Apple;
                case 4:
                case 7:
                    return Poke_Mangosteen;
                case 6:
                case 10:
                    return Poke_Lemon;
            }
        }
    }

    public AudioClip BGM;
    public AudioClip Button;
    public AudioClip Fail;
    public AudioClip Success;

    public AudioClip Shot;

    public AudioClip CoinGet;
    public AudioClip CoinSet;
    public AudioClip CoinPlace;
    public AudioClip CoinFall;

    public float coinFallVolumeReduce;

    public AudioClip Unlock;
    public AudioClip CanNotBuy;

    public AudioClip PhotoShot;

    public AudioClip EatFruit;

    [Header("Poke")]
    public AudioClip Poke_First;
    public float Poke_First_Delay;
    public AudioClip Poke_Watermelon;
    public AudioClip Poke_Orange;
    public AudioClip Poke_Mangosteen;
    public AudioClip Poke_Lemon;
    public AudioClip Poke_Kiwi;
    public AudioClip Poke_Apple;

    [HideInInspector]
    public AudioSource[] AudioSources;

    /// <summary>
    /// Pool size is one music source at index 0 plus 15 effect sources; GetAvailableSource falls
    /// back to index 1, so the pool needs at least two.
    /// </summary>
    private int m_maxAudioCount = 16;

    private bool m_sfxEnabled = true;
    private bool m_bgmEnabled = true;

    private float m_sfxVolume = 1f;
    private float m_bgmVolume = 0.6f;

    public void Init ()
    {
        var audioSourceContainer = new GameObject();
        audioSourceContainer.name = "Audio Sources";
        audioSourceContainer.transform.SetParent(transform, false);
        for (int i = 0; i < m_maxAudioCount; i++)
        {
            audioSourceContainer.AddComponent<AudioSource>();
        }
        AudioSources = audioSourceContainer.GetComponents<AudioSource>();
    }

    public void PlayBgm (AudioClip audio, bool isLooping = true)
    {
        AudioSource audioSource = AudioSources[0];
        if (audioSource != null)
        {
            // Clip, loop, pitch and volume are set even while music is off, so a later
            // EnabledBgm(true) plays this clip at the stored volume.
            audioSource.clip = audio;
            audioSource.loop = isLooping;
            audioSource.pitch = 1;
            audioSource.volume = m_bgmVolume;
            if (m_bgmEnabled)
            {
                audioSource.Play();
            }
        }
    }

    public void PauseBgm ()
    {
        AudioSource audioSource = AudioSources[0];
        if (audioSource != null)
        {
            audioSource.Pause();
        }
    }

    public void ResumeBgm ()
    {
        AudioSource audioSource = AudioSources[0];
        if (audioSource != null)
        {
            audioSource.Play();
        }
    }

    public void StopBgm ()
    {
        AudioSource audioSource = AudioSources[0];
        if (audioSource != null)
        {
            audioSource.Stop();
        }
    }

    public void PlaySfx (AudioClip audio, params object[] options)
    {
        // Options come as alternating name/value pairs, e.g. PlaySfx(CoinFall, "volume", 0.5f).
        // Values are unboxed by cast, so pitch, volume and pan must be float and loop must be
        // bool; an int such as 1 fails the cast.
        Hashtable args = Hash(options);
        AudioSource audioSource = GetAvailableSource();
        if (audioSource != null)
        {
            audioSource.clip = audio;

            // Every setting the options leave out is reset to its default, because the chosen
            // source may still hold the pitch, loop or pan of an earlier effect.
            if (args.Contains("pitch"))
                audioSource.pitch = (float)args["pitch"];
            else
                audioSource.pitch = 1;

            if (args.Contains("volume"))
                audioSource.volume = (float)args["volume"];
            else
                audioSource.volume = m_sfxVolume;

            if (args.Contains("loop"))
                audioSource.loop = (bool)args["loop"];
            else
                audioSource.loop = false;

            if (args.Contains("pan"))
                audioSource.panStereo = (float)args["pan"];
            else
                audioSource.panStereo = 0f;

            if (m_sfxEnabled)
            {
                audioSource.Play();
            }
        }
    }

    public void PauseSfx (AudioClip audio)
    {
        // Pause and resume both do nothing while effects are off, since EnabledSfx(false) has
        // already stopped every effect source.
        if (!m_sfxEnabled)
        {
            return;
        }
        // Matches the first source holding this clip, which can be the music source or one that
        // finished earlier. When several sources share the clip, only that first one is affected.
        AudioSource audioSource = GetAudioSourceForClip(audio);
        if (audioSource != null)
        {
            audioSource.Pause();
        }
    }

    public void ResumeSfx (AudioClip audio)
    {
        if (!m_sfxEnabled)
        {
            return;
        }
        AudioSource audioSource = GetAudioSourceForClip(audio);
        if (audioSource != null)
        {
            audioSource.Play();
        }
    }

    public void StopSFX (AudioClip audio)
    {
        AudioSource audioSource = GetAudioSourceForClip(audio);
        if (audioSource != null)
        {
            audioSource.Stop();
        }
    }

    public void StopAllSfx ()
    {
        // Starts at 1 so the music on source 0 keeps playing.
        for (int i = 1; i < AudioSources.Length; i++)
        {
            AudioSources[i].Stop();
        }
    }

    public void PauseAll ()
    {
        for (int i = 0; i < AudioSources.Length; i++)
        {
            AudioSources[i].Pause();
        }
    }

    /// <summary>
    /// Resumes only paused sources: stopped, finished or switched-off ones stay silent.
    /// </summary>
    public void ResumeAll (AudioClip audio)
    {
        for (int i = 0; i < AudioSources.Length; i++)
        {
            AudioSources[i].UnPause();
        }
    }

    public void StopAll ()
    {
        for (int i = 0; i < AudioSources.Length; i++)
        {
            AudioSources[i].Stop();
        }
    }

    public void SetBGMVolume (float volume)
    {
        m_bgmVolume = volume;
        AudioSource audioSource = AudioSources[0];
        if (audioSource != null)
        {
            audioSource.volume = m_bgmVolume;
        }
    }

    public void SetSFXVolume (float volume)
    {
        m_sfxVolume = volume;
        // Overrides every effect source, including ones started with an explicit volume option.
        // The stored value is used by later PlaySfx calls that give no volume.
        for (int i = 1; i < AudioSources.Length; i++)
        {
            AudioSource audioSource = AudioSources[i];
            if (audioSource != null)
            {
                audioSource.volume = m_sfxVolume;
            }
        }
    }

    public void EnabledBgm (bool isEnabled)
    {
        if (AudioSources == null || AudioSources.Length <= 0)
        {
            return;
        }
        if (isEnabled)
        {
            m_bgmEnabled = true;
            // Play starts whatever clip the last PlayBgm left on source 0, even if that call came
            // while music was off.
            AudioSources[0].Play();
        }
        else
        {
            m_bgmEnabled = false;
            AudioSources[0].Stop();
        }
    }

    public void EnabledSfx (bool isEnabled)
    {
        if (isEnabled)
        {
            m_sfxEnabled = true;
        }
        else
        {
            m_sfxEnabled = false;
            for (int i = 1; i < AudioSources.Length; i++)
            {
                AudioSources[i].Stop();
            }
        }
    }

    public void EnabledAll (bool isEnabled)
    {
        EnabledSfx(isEnabled);
        EnabledBgm(isEnabled);
    }

    private Hashtable Hash (params object[] args)
    {
        // Each key must be a distinct string: keys are read with as string, and Hashtable.Add
        // throws on a null or repeated key.
        if (args.Length % 2 == 1)
        {
            return null;
        }
        Hashtable hashtable = new Hashtable();
        for (int i = 0; i < args.Length; i += 2)
        {
            hashtable.Add(args[i] as string, args[i + 1]);
        }
        return hashtable;

    }

    public bool isBgmEnabled ()
    {
        return m_bgmEnabled;
    }

    public bool isSfxEnabled ()
    {
        return m_sfxEnabled;
    }

    private AudioSource GetAvailableSource ()
    {
        // Index 0 is skipped so effects never take the music source. A paused source counts as
        // idle and can be taken over; when all are busy, source 1 is reused and its sound cut off.
        for (int i = 1; i < AudioSources.Length; i++)
        {
            AudioSource audioSource = AudioSources[i];
            if (!audioSource.isPlaying)
            {
                return audioSource;
            }
        }
        return AudioSources[1];
    }

    private AudioSource GetAudioSourceForClip (AudioClip audio)
    {
        for (int i = 0; i < AudioSources.Length; i++)
        {
            AudioSource audioSource = AudioSources[i];
            if (audioSource.clip == audio)
            {
                return audioSource;
            }
        }
        return null;
    }
}

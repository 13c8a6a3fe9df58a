using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// SoundManager の再生先：BGM 用の AudioSource 1つ、効果音 (SE) 用の使い回しの AudioSource、
/// 止めるまで鳴らし続ける SE (Retain) はクリップごとの AudioSource
/// </summary>
public static class SoundTools
{
    const int MaxSeSources = 16;
    static GameObject s_Root;
    static AudioSource s_Bgm;
    static readonly List<AudioSource> s_SePool = new List<AudioSource>();
    static readonly Dictionary<AudioClip, AudioSource> s_Retained = new Dictionary<AudioClip, AudioSource>();

    static GameObject Root
    {
        get
        {
            if (s_Root == null)
            {
                s_Root = new GameObject("SoundTools");
                Object.DontDestroyOnLoad(s_Root);
                s_Bgm = null;
                s_SePool.Clear();
                s_Retained.Clear();
            }
            return s_Root;
        }
    }

    /// <summary>BGM の AudioSource</summary>
    public static AudioSource Source
    {
        get
        {
            if (s_Root == null || s_Bgm == null)
            {
                s_Bgm = Root.AddComponent<AudioSource>();
            }
            return s_Bgm;
        }
    }

    public static void PlayBGM(AudioClip clip, bool loop)
    {
        PlayBGM(clip, 1f, loop);
    }

    public static void PlayBGM(AudioClip clip, float volume, bool loop)
    {
        var source = Source;
        source.Stop();
        source.clip = clip;
        source.volume = volume;
        source.loop = loop;
        if (clip != null)
        {
            source.Play();
        }
    }

    public static void StopBGM()
    {
        Source.Stop();
    }

    public static void PauseBGM()
    {
        Source.Pause();
    }

    public static void ResumeBGM()
    {
        Source.UnPause();
    }

    /// <summary>空いている SE 用 AudioSource で一度鳴らす</summary>
    public static AudioSource PlaySound(AudioClip clip, float volume)
    {
        var source = GetFreeSource();
        source.clip = clip;
        source.volume = volume;
        source.pitch = 1f;
        source.loop = false;
        if (clip != null)
        {
            source.Play();
        }
        return source;
    }

    /// <summary>システム音：ほかの SE を止めて鳴らす</summary>
    public static AudioSource PlaySoundSys(AudioClip clip, float volume)
    {
        StopSE();
        return PlaySound(clip, volume);
    }

    /// <summary>同じクリップは 1 つの AudioSource で鳴らし続ける (StopSERetain で止める)</summary>
    public static AudioSource PlaySoundRetain(AudioClip clip, float volume, float pitch, bool loop)
    {
        if (clip == null)
        {
            return null;
        }

        AudioSource source;
        if (!s_Retained.TryGetValue(clip, out source) || source == null)
        {
            s_Retained[clip] = source = Root.AddComponent<AudioSource>();
        }
        source.clip = clip;
        source.volume = volume;
        source.pitch = pitch;
        source.loop = loop;
        if (!source.isPlaying)
        {
            source.Play();
        }
        return source;
    }

    public static void StopSERetain(AudioClip clip)
    {
        AudioSource source;
        if (clip != null && s_Retained.TryGetValue(clip, out source) && source != null)
        {
            source.Stop();
        }
    }

    public static void StopSE()
    {
        foreach (var source in AllSe())
        {
            source.Stop();
        }
    }

    public static void PauseSE()
    {
        foreach (var source in AllSe())
        {
            source.Pause();
        }
    }

    public static void ResumeSE()
    {
        foreach (var source in AllSe())
        {
            source.UnPause();
        }
    }

    static IEnumerable<AudioSource> AllSe()
    {
        var root = Root;
        foreach (var source in s_SePool)
        {
            if (source != null) yield return source;
        }
        foreach (var source in s_Retained.Values)
        {
            if (source != null) yield return source;
        }
    }

    static AudioSource GetFreeSource()
    {
        var root = Root;
        foreach (var source in s_SePool)
        {
            if (source != null && !source.isPlaying)
            {
                return source;
            }
        }
        if (s_SePool.Count >= MaxSeSources)
        {
            // いちばん古いものを使い回す
            var oldest = s_SePool[0];
            s_SePool.RemoveAt(0);
            if (oldest == null)
            {
                oldest = root.AddComponent<AudioSource>();
            }
            oldest.Stop();
            s_SePool.Add(oldest);
            return oldest;
        }
        var created = root.AddComponent<AudioSource>();
        s_SePool.Add(created);
        return created;
    }
}

/*
 * Static audio player backed by a single scene instance. Awake stores the instance, and Setup
 * builds one AudioSource per clip under an Audio/sfx and Audio/music hierarchy on that instance.
 * PlaySfx and PlayMusic then find sources by clip name. Setup needs that Awake to have run first.
 */
using UnityEngine;

public class HyperAudio : MonoBehaviour
{
    private static HyperAudio m_instance;

    private AudioSource[] m_sfx;
    private AudioSource[] m_music;
 
    private void Awake()
    {
        m_instance = this;
    }

    public static void Setup(AudioClip[] sfxClips, AudioClip[] musicClips)
    {
        GameObject go = new GameObject("Audio");
        GameObject sfxGO = new GameObject("sfx");
        GameObject musicGO = new GameObject("music");

        go.transform.SetParent(m_instance.transform);
        sfxGO.transform.SetParent(go.transform);
        musicGO.transform.SetParent(go.transform);

        m_instance.m_sfx = new AudioSource[sfxClips.Length];
        for(int i = 0; i < m_instance.m_sfx.Length; i ++)
        {
            // Each source's GameObject is named after its clip, and that name is the only key the
            // play methods match on.
            AudioSource source = new GameObject() { name = sfxClips[i].name }.AddComponent<AudioSource>();
            source.playOnAwake = false;
            source.clip = sfxClips[i];
            source.transform.SetParent(sfxGO.transform);
            m_instance.m_sfx[i] = source;
        }

        m_instance.m_music = new AudioSource[musicClips.Length];
        for (int i = 0; i < m_instance.m_music.Length; i++)
        {
            AudioSource source = new GameObject() { name = musicClips[i].name }.AddComponent<AudioSource>();
            source.playOnAwake = false;
            source.clip = musicClips[i];
            source.transform.SetParent(musicGO.transform);
            m_instance.m_music[i] = source;
        }
    }

    public static void PlaySfx(string name)
    {
        for(int i = 0; i < m_instance.m_sfx.Length; i ++)
        {
            // The first idle source with the name plays and the search stops. If every source with
            // that name is already playing, nothing plays, so repeating a clip in the list allows
            // overlapping copies.
            if(m_instance.m_sfx[i].name == name && m_instance.m_sfx[i].isPlaying == false)
            {
                m_instance.m_sfx[i].Play();
                return;
            }
        }
    }

    public static void PlayMusic(string name)
    {
        for (int i = 0; i < m_instance.m_music.Length; i++)
        {
            // Unlike PlaySfx there is no early return, so every idle source with that name starts.
            if (m_instance.m_music[i].name == name && m_instance.m_music[i].isPlaying == false)
            {
                m_instance.m_music[i].Play();
            }
        }
    }
}

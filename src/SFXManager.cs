/*
 * Plays sound clips by name, each on a new copy of a template audio source.
 */
using System.Collections.Generic;
using UnityEngine;

public class SFXManager : Singleton<SFXManager>
{
    public Dictionary<string, AudioClip> mappedAudioClips = new();
    public AudioClip[] audioClips;
    public AudioSource demoAudioSource;

    protected override void Awake()
    {
        base.Awake();

        // Clips are keyed by asset name, so a later clip with the same name replaces an earlier
        // one.
        foreach (var clip in audioClips)
        {
            mappedAudioClips[clip.name] = clip;
        }
    }

    public void Play(string audioName)
    {
        // Unknown names play nothing. Each copy is destroyed half a second after its clip's
        // length.
        if (mappedAudioClips.TryGetValue(audioName, out var clip))
        {
            var audioSource = Instantiate(demoAudioSource);
            audioSource.clip = clip;
            audioSource.Play();

            Destroy(audioSource.gameObject, clip.length + 0.5f);
        }
    }
}

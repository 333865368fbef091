/*
 * Keeps one AudioManager that gives each channel name its own AudioSource on its GameObject and
 * plays clips through it. fadeTo restarts a channel from silence only when its clip changes, then
 * a coroutine moves the volume each frame and calls the callback at the end.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays clips on named channels, each with its own AudioSource made on first use.
/// </summary>
public class AudioManager : MonoBehaviour {
    public static AudioManager instance { get; private set; }

    private Dictionary<string, AudioSource> channels = new Dictionary<string, AudioSource>();

    void Awake() {
        if (instance == null) {
            instance = this;
        } else {
            // A later copy destroys its whole GameObject, so instance keeps the first.
            Destroy(gameObject);
        }
    }

    private AudioSource getChannel(string channel) {
        if (!channels.ContainsKey(channel)) {
            channels.Add(channel, gameObject.AddComponent<AudioSource>());
        }
        return channels[channel];
    }

    public void play(AudioClip clip, string channel, bool loop) {
        AudioSource source = getChannel(channel);
        source.clip = clip;
        source.loop = loop;
        source.Play();
    }

    /// <summary>
    /// A new clip starts silent; the volume then moves to the target over the given seconds.
    /// </summary>
    public void fadeTo(AudioClip clip, string channel, float volume, float seconds, bool loop, UnityAction done) {
        AudioSource source = getChannel(channel);
        // The same clip keeps playing and fades from its current volume.
        if (source.clip != clip) {
            source.volume = 0f;
            play(clip, channel, loop);
        }
        StartCoroutine(fade(source, volume, seconds, done));
    }

    IEnumerator fade(AudioSource source, float volume, float seconds, UnityAction done) {
        float startVolume = source.volume;
        float lerpHelper = 0.0f;

        while (lerpHelper < 1.0f) {
            // With seconds 2 and a 0.5-second frame, lerpHelper rises by 0.25, so the fade takes
            // four frames.
            lerpHelper += Time.deltaTime / seconds;
            source.volume = Mathf.Lerp(startVolume, volume, lerpHelper);
            yield return null;
        }

        if (done != null) {
            done();
        }
    }
}

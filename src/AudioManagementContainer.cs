/*
 * Keeps named pools of audio clips, where lookups go by name or by index. Each AudioContainer
 * holds two parallel lists, one of clip names and one of clips, and the same index in both refers
 * to one clip. The outer component only declares lists for such containers.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManagementContainer : MonoBehaviour {
    private List<string> audioPools = new List<string>();
    private List<AudioContainer> audioPoolsList = new List<AudioContainer>();

    private class AudioContainer
    {
        public string containerName;

        /// <summary>
        /// Both lists must change together; every add and remove below touches them at the same
        /// index, so a name's index also finds its clip.
        /// </summary>
        private List<string> audioPoolNames = new List<string>();
        private List<AudioClip> audioPoolClips = new List<AudioClip>();

        public AudioContainer() { }
        public AudioContainer(string containerName)
        {
            this.containerName = containerName;
        }

        public int addAudioClip(AudioClip clip)
        {
            // Names are unique keys. A clip whose name is already present is not added, and the
            // index of the existing entry is returned instead; for example, adding a second "shot"
            // returns the first "shot"'s index.
            if (audioPoolNames.Contains(clip.name) != true)
            {
                audioPoolNames.Add(clip.name);
                audioPoolClips.Add(clip);
                return audioPoolNames.IndexOf(clip.name);
            }
            else
            {
                Debug.LogError("A clip with the same name as " + clip.name + " was found in the list and was not added.");
                return audioPoolNames.IndexOf(clip.name);
            }
        }

        public void removeAudioClip(string name)
        {
            if (audioPoolNames.Contains(name) == true)
            {
                int listIndex = audioPoolNames.IndexOf(name);
                audioPoolNames.RemoveAt(listIndex);
                audioPoolClips.RemoveAt(listIndex);
            }
            else
            {
                Debug.LogError("Audio clip not found by the name of " + name + ".");
            }
        }

        public AudioClip getClip(string name)
        {
            if (audioPoolNames.Contains(name) == true)
            {
                int listIndex = audioPoolNames.IndexOf(name);
                return audioPoolClips[listIndex];
            }
            else
            {
                Debug.LogError("Audio clip not found by the name of " + name + ".");
                return null;
            }
        }

        public AudioClip getClip(int index)
        {
            // Valid indexes run from 0 to Count - 1; anything else logs an error and yields null
            // instead of throwing.
            if ((index < 0) || (index >= audioPoolClips.Count))
            {
                return errorClipGet();
            }
            else
            {
                return audioPoolClips[index];
            }
        }

        public AudioClip getRandomClip()
        {
            // Random.Range with int arguments excludes the upper bound, so each stored clip is
            // equally likely to be picked, and the pool must hold at least one clip.
            return audioPoolClips[Random.Range(0, audioPoolClips.Count)];
        }

        private AudioClip errorClipGet()
        {
            Debug.LogError("The given audio index is out of range.");
            return null;
        }
    }
}

/*
 * Plays sound effects through a fixed set of AudioSources taken in turn, each time picking a
 * random clip from the list stored under a string key. Start copies the serialized sources and
 * key/clip pairs into a queue and a dictionary, so PlaySfx works only after Start has run. An
 * unknown key throws.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AudioManager : BehaviourSingleton<AudioManager>
{
    [SerializeField]
    private List<AudioSource> sources;
    private Queue<AudioSource> sourcesQueues = new Queue<AudioSource>();
    [System.Serializable]
    public class KeyValueAudioClips {
        public string key;
        public List<AudioClip> clips = new List<AudioClip>();
    }
    [SerializeField]
    private List<KeyValueAudioClips> keyValueClips = new List<KeyValueAudioClips>();
    private Dictionary<string, List<AudioClip>> audioClipMap = new Dictionary<string, List<AudioClip>>();

    private void Start() {
        for(int i = 0; i < this.sources.Count; i++) {
            this.sourcesQueues.Enqueue(this.sources[i]);
        }

        for(int i = 0; i < this.keyValueClips.Count; i++) {
            this.audioClipMap.Add(this.keyValueClips[i].key, this.keyValueClips[i].clips);
        }
    }

    public void PlaySfx(string name, Vector3 position, float vol = 0.5f) {
        // Dequeue then Enqueue rotates the sources, so with three sources the fourth call reuses
        // the first and cuts off whatever it was still playing.
        AudioSource source = sourcesQueues.Dequeue();
        sourcesQueues.Enqueue(source);
        source.clip = this.audioClipMap[name][UnityEngine.Random.Range(0, this.audioClipMap[name].Count)];
        source.transform.position = position;
        source.volume = vol;
        source.Play();
    }
}

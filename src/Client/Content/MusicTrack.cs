/*
 * Serializable music entry that pairs a clip with its category, playback volume, loop flag and
 * tempo in beats per minute.
 */
using UnityEngine;

namespace Client.Content
{
    public enum MusicType
    {
        None,
        MenuMusic,
        GameMusic,
        ComicMusic,
        TitresMusic
    }

    [System.Serializable]
    public class MusicTrack
    {
        public MusicType musicType;
        public AudioClip clip;
        public float volume = 1f;
        public bool loop = true;
        public float bpm = 120f;
    }
}

using System.Collections.Generic;
using UnityEngine;

namespace Client.Content
{
    [CreateAssetMenu(fileName = "MusicPlaylist", menuName = "Audio/MusicPlaylist")]
    public class MusicPlaylist : ScriptableObject
    {
        [SerializeField] private List<AudioClip> tracks = new List<AudioClip>();
        [System.NonSerialized] private int nextIndex;

        public int TrackCount => tracks.Count;

        public void Initialize()
        {
            nextIndex = 0;
        }

        /// <summary>
        /// Clips in list order; null once all have played.
        /// </summary>
        public AudioClip GetNextTrack()
        {
            return nextIndex < tracks.Count ? tracks[nextIndex++] : null;
        }
    }
}

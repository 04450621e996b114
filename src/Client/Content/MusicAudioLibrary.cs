using System.Collections.Generic;
using UnityEngine;

namespace Client.Content
{
    [CreateAssetMenu(fileName = "MusicAudioLibrary", menuName = "Audio/MusicAudioLibrary")]
    public class MusicAudioLibrary : ScriptableObject
    {
        [SerializeField] private List<MusicTrack> tracks = new List<MusicTrack>();
        private Dictionary<MusicType, MusicTrack> trackByType;

        public void Initialize()
        {
            trackByType = new Dictionary<MusicType, MusicTrack>();
            foreach (var track in tracks)
            {
                trackByType[track.musicType] = track;
            }
        }

        public MusicTrack GetTrack(MusicType type)
        {
            return trackByType.TryGetValue(type, out MusicTrack track) ? track : null;
        }
    }
}

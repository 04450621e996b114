/*
 * Names the gameplay sound events and keeps an inspector-filled list that maps each event to a
 * clip and a volume.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Client.Content
{
    public enum SFXEventType
    {
        GirlWin,
        GirlLoose,
        EnemyWin,
        EnemyLoose,
        EnemyAttack,
        EnemyAttackEnemy,
        EnemyAttacGirl,
        EnemyFailAttack,
        RoomAdded,
        GlobalWin
    }

    [CreateAssetMenu(fileName = "SFXAudioLibrary", menuName = "Audio/SFXAudioLibrary")]
    public class SFXAudioLibrary : ScriptableObject
    {
        [System.Serializable]
        public class SFXEventAudioClip
        {
            public SFXEventType eventType;
            public AudioClip clip;
            public float volume = 1f;
        }

        [SerializeField] private List<SFXEventAudioClip> clips = new List<SFXEventAudioClip>();

        public SFXEventAudioClip GetClipForEvent(SFXEventType eventType)
        {
            // List.Find returns the first entry whose type matches, or null when none is listed,
            // so callers must handle null and later duplicates are never reached.
            return clips.Find(c => c.eventType == eventType);
        }
    }
}

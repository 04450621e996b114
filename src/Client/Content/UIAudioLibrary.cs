/*
 * Names the interface sound events and keeps an inspector-filled list that maps each event to a
 * clip and a volume.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Client.Content
{
    public enum UIEventType
    {
        ButtonHover,
        ButtonClick,
        ComicFrameChange,
        VolumeChanged
    }

    [CreateAssetMenu(fileName = "UIAudioLibrary", menuName = "Audio/UIAudioLibrary")]
    public class UIAudioLibrary : ScriptableObject
    {
        [System.Serializable]
        public class UIEventAudioClip
        {
            public UIEventType eventType;
            public AudioClip clip;
            public float volume = 1f;
        }

        [SerializeField] private List<UIEventAudioClip> clips = new List<UIEventAudioClip>();

        public UIEventAudioClip GetClipForEvent(UIEventType eventType)
        {
            // Gives the first matching entry; if no entry is listed for the event, the result is
            // null.
            return clips.Find(c => c.eventType == eventType);
        }
    }
}

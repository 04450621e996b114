/*
 * Plays short interface sounds for button hover and click, comic frame changes and volume changes.
 * Initialize adds one AudioSource routed to the given mixer group and then subscribes to the four
 * EventBus events. Each handler maps its event to a UIEventType and plays the library's clip for
 * it.
 */
using Client;
using Client.Content;
using Client.SceneManagment;
using UnityEngine;
using UnityEngine.Audio;

public class UIAudioManager : MonoBehaviour
{
    private UIAudioLibrary audioLibrary;

    private AudioSource audioSource;

    public void Initialize(UIAudioLibrary library, AudioMixerGroup uiGroup)
    {
        audioLibrary = library;

        // Single audio source for UI (sounds shouldn't overlap)
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.playOnAwake = false;
        audioSource.loop = false;
        audioSource.outputAudioMixerGroup = uiGroup;

        Debug.Log("UIAudioManager initialized");

        // Subscribing last means no handler can run before the source exists.
        SubscribeDependencies();
    }

    private void SubscribeDependencies()
    {
        EventBus.OnButtonHover += OnButtonHover;
        EventBus.OnButtonClick += OnButtonClick;

        EventBus.OnComicFrameChanged += OnComicFrameChanged;
        EventBus.OnVolumeChanged += OnVolumeChanged;
    }

    private void UnsubscribeDependencies()
    {
        EventBus.OnButtonHover -= OnButtonHover;
        EventBus.OnButtonClick -= OnButtonClick;

        EventBus.OnComicFrameChanged -= OnComicFrameChanged;
        EventBus.OnVolumeChanged -= OnVolumeChanged;
    }

    private void OnButtonHover()
    {
        PlayUIEvent(UIEventType.ButtonHover);
    }

    private void OnButtonClick()
    {
        PlayUIEvent(UIEventType.ButtonClick);
    }

    private void OnComicFrameChanged()
    {
        PlayUIEvent(UIEventType.ComicFrameChange);
    }

    private void OnVolumeChanged()
    {
        PlayUIEvent(UIEventType.VolumeChanged);
    }

    private void PlayUIEvent(UIEventType eventType)
    {
        if (audioLibrary == null)
        {
            return;
        }

        // An event with no entry or no clip is skipped silently.
        UIAudioLibrary.UIEventAudioClip audioData = audioLibrary.GetClipForEvent(eventType);

        if (audioData != null && audioData.clip != null)
        {
            // The volume scales this one-shot only; the source's own volume stays unchanged.
            audioSource.PlayOneShot(audioData.clip, audioData.volume);
        }
    }

    private void OnDestroy()
    {
        // Detaching here matters because the static EventBus would otherwise keep calling this
        // destroyed component.
        UnsubscribeDependencies();
    }
}

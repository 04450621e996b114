/*
 * Plays a randomly chosen ambient clip at random intervals through a 2D AudioSource it creates on
 * the same object. Clips come from the inspector array or, if that array is empty, from a
 * Resources folder. They are held in one list that playback, AddSound and ClearSounds share. A
 * single coroutine loops forever, waiting and then playing. StartAmbientSound and StopAmbientSound
 * own its handle, and the enable, disable and destroy callbacks start or stop it.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using System.Collections.Generic;

public class AmbientSoundPlayer : MonoBehaviour
{
    [Header("Audio Settings")]
    [SerializeField] private AudioMixerGroup audioMixerGroup;

    [Header("Sound Sources")]
    [SerializeField] private AudioClip[] ambientSounds;
    [SerializeField] private float minInterval = 10f;
    [SerializeField] private float maxInterval = 20f;
    [SerializeField] private float volumeMultiplier = 1f;
    [SerializeField] private bool playOnStart = true;
    /// <summary>
    /// Path under a Resources folder, used only when the inspector array is empty; an empty value
    /// skips Resources loading.
    /// </summary>
    [SerializeField] private string soundsFolderPath = "Audio/Ambient";

    private AudioSource audioSource;
    /// <summary>
    /// Master list every playback method reads; it is filled once in Start, so before that
    /// PlayRandomSound and PlaySpecificSound see it empty.
    /// </summary>
    private List<AudioClip> loadedSounds = new List<AudioClip>();
    /// <summary>
    /// Handle to the running loop, or null when stopped; OnEnable uses null to decide whether to
    /// start again.
    /// </summary>
    private Coroutine soundCoroutine;

    private void Awake()
    {
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.playOnAwake = false;
        audioSource.loop = false;
        // A blend of 0 makes the source fully 2D, so the ambience is heard at the same level
        // wherever the listener is.
        audioSource.spatialBlend = 0f;
        audioSource.outputAudioMixerGroup = audioMixerGroup;
    }

    private void Start()
    {
        LoadSounds();

        if (playOnStart && loadedSounds.Count > 0)
        {
            StartAmbientSound();
        }
    }

    private void LoadSounds()
    {
        // Load from inspector array first
        if (ambientSounds != null && ambientSounds.Length > 0)
        {
            // Inspector clips take priority: returning here means Resources is never searched when
            // the array has any entries.
            loadedSounds.AddRange(ambientSounds);
            Debug.Log($"[AmbientSoundPlayer] Loaded {loadedSounds.Count} sounds from inspector");
            return;
        }

        // Load from Resources folder
        if (!string.IsNullOrEmpty(soundsFolderPath))
        {
            AudioClip[] resourceSounds = Resources.LoadAll<AudioClip>(soundsFolderPath);
            if (resourceSounds != null && resourceSounds.Length > 0)
            {
                loadedSounds.AddRange(resourceSounds);
                Debug.Log($"[AmbientSoundPlayer] Loaded {loadedSounds.Count} sounds from Resources/{soundsFolderPath}");
            }
            else
            {
                Debug.LogWarning($"[AmbientSoundPlayer] No sounds found in Resources/{soundsFolderPath}");
            }
        }
    }

    public void StartAmbientSound()
    {
        if (soundCoroutine != null)
        {
            // Stopping the old loop first keeps only one timer running, so repeated calls do not
            // stack overlapping schedules.
            StopCoroutine(soundCoroutine);
        }
        soundCoroutine = StartCoroutine(PlayRandomSoundRoutine());
    }

    public void StopAmbientSound()
    {
        if (soundCoroutine != null)
        {
            StopCoroutine(soundCoroutine);
            soundCoroutine = null;
        }

        if (audioSource != null && audioSource.isPlaying)
        {
            audioSource.Stop();
        }
    }

    public void RestartAmbientSound()
    {
        StopAmbientSound();
        StartAmbientSound();
    }

    private IEnumerator PlayRandomSoundRoutine()
    {
        while (true)
        {
            // Float Random.Range includes both ends, so with the defaults each gap is 10 to 20
            // seconds; the wait comes before each sound, so nothing plays right at start.
            float waitTime = Random.Range(minInterval, maxInterval);
            yield return new WaitForSeconds(waitTime);

            PlayRandomSound();
        }
    }

    private void PlayRandomSound()
    {
        if (loadedSounds.Count == 0)
        {
            Debug.LogWarning("[AmbientSoundPlayer] No sounds available to play");
            return;
        }

        // Integer Random.Range excludes the upper bound, so with 3 clips the index is 0, 1 or 2.
        int randomIndex = Random.Range(0, loadedSounds.Count);
        AudioClip clip = loadedSounds[randomIndex];

        // Null entries, such as empty inspector slots, are skipped and that cycle plays nothing.
        if (clip != null)
        {
            // Each play picks a volume between half and full, then scales it: with a multiplier of
            // 0.6 the result lies between 0.3 and 0.6.
            float volume = Random.Range(0.5f, 1f) * volumeMultiplier;
            audioSource.PlayOneShot(clip, volume);
            Debug.Log($"[AmbientSoundPlayer] Playing: {clip.name} (Volume: {volume:F2})");
        }
    }

    public void PlaySpecificSound(int index)
    {
        if (index < 0 || index >= loadedSounds.Count)
        {
            Debug.LogWarning($"[AmbientSoundPlayer] Sound index {index} out of range");
            return;
        }

        AudioClip clip = loadedSounds[index];
        if (clip != null)
        {
            // Unlike random playback, this uses volumeMultiplier directly with no random
            // reduction.
            audioSource.PlayOneShot(clip, volumeMultiplier);
        }
    }

    public void AddSound(AudioClip clip)
    {
        // Contains keeps each clip in the list at most once.
        if (clip != null && !loadedSounds.Contains(clip))
        {
            loadedSounds.Add(clip);
            Debug.Log($"[AmbientSoundPlayer] Added sound: {clip.name}");
        }
    }

    public void ClearSounds()
    {
        // Clearing does not stop the loop; later cycles just log a warning until a clip is added.
        loadedSounds.Clear();
    }

    public void SetInterval(float min, float max)
    {
        // The minimum is at least 0.1 and the maximum never below it: SetInterval(8, 3) gives 8 to
        // 8, and SetInterval(-5, 0) gives 0.1 to 0.1. A running loop picks up the new range at its
        // next wait.
        minInterval = Mathf.Max(0.1f, min);
        maxInterval = Mathf.Max(minInterval, max);
    }

    private void OnDestroy()
    {
        StopAmbientSound();
        if (audioSource != null)
        {
            audioSource.Stop();
            // Removes the AudioSource that Awake added.
            Destroy(audioSource);
        }
    }

    private void OnDisable()
    {
        StopAmbientSound();
    }

    private void OnEnable()
    {
        // OnEnable runs before Start, so on the first enable the list is still empty and Start
        // begins playback instead; this path restarts the loop after a disable.
        if (playOnStart && loadedSounds.Count > 0 && soundCoroutine == null)
        {
            StartAmbientSound();
        }
    }
}

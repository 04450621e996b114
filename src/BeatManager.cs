using UnityEngine;
using System;

/// <summary>
/// Detects and broadcasts beat events based on music BPM
/// </summary>
public class BeatManager : MonoBehaviour
{
    private AudioSource targetAudioSource;
    private MusicTrack currentTrack;
    private double nextBeatTime;
    private float secondsPerBeat;
    private int currentBeatCount;
    private bool isRunning;
    private Coroutine beatProcessCoroutine;
    private bool isPaused;

    public event Action<int> OnBeat;
    public event Action<int> OnBar;

    public bool IsRunning => isRunning;
    /// <summary>
    /// Reports 120 when no track is set.
    /// </summary>
    public float CurrentBPM => currentTrack?.bpm ?? 120f;
    public int CurrentBeat => currentBeatCount;

    public void Initialize()
    {
        isRunning = false;
        Debug.Log("[BeatManager] Initialized");
    }

    /// <summary>
    /// Start listening to beats from a music track
    /// </summary>
    public void StartListening(AudioSource audioSource, MusicTrack track)
    {
        if (audioSource == null || track == null)
        {
            Debug.LogError("[BeatManager] Cannot start listening - invalid parameters");
            return;
        }

        // Clears any earlier coroutine so beats are never counted twice.
        StopListening();

        targetAudioSource = audioSource;
        currentTrack = track;
        // At 120 bpm this gives 0.5 seconds per beat.
        secondsPerBeat = 60f / track.bpm;
        currentBeatCount = 0;

        // Calculate next beat time based on current playback position
        double currentDspTime = AudioSettings.dspTime;
        double elapsedSeconds = audioSource.time;
        // Aligns to the current song position: at time 3.2 with 0.5 s beats, the next beat is 0.3
        // s away.
        double timeSinceLastBeat = elapsedSeconds % secondsPerBeat;
        nextBeatTime = currentDspTime + (secondsPerBeat - timeSinceLastBeat);

        isRunning = true;
        beatProcessCoroutine = StartCoroutine(ProcessBeats());
    }

    /// <summary>
    /// Stop listening to beats
    /// </summary>
    public void StopListening()
    {
        if (beatProcessCoroutine != null)
        {
            StopCoroutine(beatProcessCoroutine);
            beatProcessCoroutine = null;
        }

        isRunning = false;
        currentBeatCount = 0;
    }

    private System.Collections.IEnumerator ProcessBeats()
    {
        // The loop ends on its own once the source stops playing.
        while (isRunning && targetAudioSource != null && targetAudioSource.isPlaying)
        {
            // Wait until we're not paused
            if (isPaused)
            {
                yield return null;
                continue;
            }

            // Wait until next beat time
            while (AudioSettings.dspTime < nextBeatTime &&
                   targetAudioSource.isPlaying &&
                   !isPaused)
            {
                yield return null;
            }

            // If we got paused, don't trigger the beat
            if (isPaused)
            {
                continue;
            }

            // Check if audio has stopped
            if (!targetAudioSource.isPlaying)
            {
                break;
            }

            // Fire beat event
            currentBeatCount++;
            OnBeat?.Invoke(currentBeatCount);

            // Fire bar event (every 4 beats for 4/4 time)
            if (currentBeatCount % 4 == 0)
            {
                OnBar?.Invoke(currentBeatCount / 4);
            }

            // Schedule next beat
            nextBeatTime += secondsPerBeat;
        }

        // Auto-stop if audio finished
        if (targetAudioSource != null && !targetAudioSource.isPlaying)
        {
            StopListening();
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        isPaused = pauseStatus;
        // Pausing ends the run, so the resume below realigns instead of firing the missed beats.
        if (pauseStatus) isRunning = false;

        // Restart listening when app resumes
        if (!pauseStatus && targetAudioSource != null && targetAudioSource.isPlaying && !isRunning)
        {
            StartListening(targetAudioSource, currentTrack);
        }
    }

    private void OnDestroy()
    {
        StopListening();
    }
}

/*
 * Plays gameplay sound effects from a pool of three AudioSources in response to EventBus events.
 * Initialize builds the pool, then a map from SFXEventType to a handler delegate, then attaches
 * those delegates to events; OnDestroy detaches the same delegates and removes the sources. Each
 * play takes a source from the queue of free ones, or else any idle one, or else stops the first
 * in the list. A coroutine then puts that source back in the queue after the clip's length.
 */
using Client;
using Client.Content;
using Client.SceneManagment;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class SFXAudioManager : MonoBehaviour
{
    private SFXAudioLibrary audioLibrary;

    private List<AudioSource> audioSources = new List<AudioSource>();
    private Queue<AudioSource> availableSources = new Queue<AudioSource>();

    /// <summary>
    /// Storing the lambdas lets UnsubscribeAllEvents remove the exact delegate instances that were
    /// added; a fresh lambda would not match and would stay attached.
    /// </summary>
    private Dictionary<SFXEventType, Action> eventHandlers;

    /// <summary>
    /// Read only in Initialize's loop, so changing it later does not change the number of sources.
    /// </summary>
    private int maxAudioSources = 3;

    public void Initialize(SFXAudioLibrary library, AudioMixerGroup sfxGroup)
    {
        audioLibrary = library;

        // Create pool of audio sources

        for (int i = 0; i < maxAudioSources; i++)
        {
            AudioSource source = gameObject.AddComponent<AudioSource>();
            source.playOnAwake = false;
            source.loop = false;
            source.outputAudioMixerGroup = sfxGroup;
            audioSources.Add(source);
            availableSources.Enqueue(source);
        }

        Debug.Log("[SFXAudioManager] SFXAudioManager initialized");

        InitializeEventHandlers();
        SubscribeAllEvents();
    }

    // Initialize event handlers using lambda expressions
    private void InitializeEventHandlers()
    {
        // Each lambda captures its own enum value, so one PlaySFX serves every entry.
        eventHandlers = new Dictionary<SFXEventType, Action>
        {
            { SFXEventType.GirlWin, () => PlaySFX(SFXEventType.GirlWin) },
            { SFXEventType.GirlLoose, () => PlaySFX(SFXEventType.GirlLoose) },
            { SFXEventType.EnemyWin, () => PlaySFX(SFXEventType.EnemyWin) },
            { SFXEventType.EnemyLoose, () => PlaySFX(SFXEventType.EnemyLoose) },
            { SFXEventType.EnemyAttack, () => PlaySFX(SFXEventType.EnemyAttack) },
            { SFXEventType.EnemyAttackEnemy, () => PlaySFX(SFXEventType.EnemyAttackEnemy) },
            { SFXEventType.EnemyAttacGirl, () => PlaySFX(SFXEventType.EnemyAttacGirl) },
            { SFXEventType.EnemyFailAttack, () => PlaySFX(SFXEventType.EnemyFailAttack) },
            { SFXEventType.RoomAdded, () => PlaySFX(SFXEventType.RoomAdded) },
            { SFXEventType.GlobalWin, () => PlaySFX(SFXEventType.GlobalWin) },
        };
    }

    private void SubscribeAllEvents()
    {
        foreach (var eventHandler in eventHandlers)
        {
            switch (eventHandler.Key)
            {
                case SFXEventType.RoomAdded:
                    // The RoomAdded sound plays on GameStageStarted, and GlobalWin plays on OnWin,
                    // not on events with matching names.
                    EventBus.OnGameStageStarted += eventHandler.Value;
                    break;
                case SFXEventType.GlobalWin:
                    EventBus.OnWin += eventHandler.Value;
                    break;
                case SFXEventType.GirlWin:
                    EventBus.OnGirlWin += eventHandler.Value;
                    break;
                case SFXEventType.GirlLoose:
                    EventBus.OnGirlLoose += eventHandler.Value;
                    break;
                case SFXEventType.EnemyWin:
                    EventBus.OnEnemyWin += eventHandler.Value;
                    break;
                case SFXEventType.EnemyLoose:
                    EventBus.OnEnemyLoose += eventHandler.Value;
                    break;
                case SFXEventType.EnemyAttack:
                    // The four attack entries are in the map but bound to no EventBus event here,
                    // so nothing in this class triggers them.
                    break;
                case SFXEventType.EnemyAttackEnemy: 
                    break;
                case SFXEventType.EnemyAttacGirl: 
                    break;
                case SFXEventType.EnemyFailAttack: 
                    break;
                default:
                    Debug.LogWarning($"[SFXAudioManager] unknown sfx type: {eventHandler.Key}");
                    break;
            }
        }
    }

    private void UnsubscribeAllEvents()
    {
        foreach (var eventHandler in eventHandlers)
        {
            switch (eventHandler.Key)
            {
                case SFXEventType.RoomAdded:
                    EventBus.OnGameStageStarted -= eventHandler.Value;
                    break;
                case SFXEventType.GlobalWin:
                    EventBus.OnWin -= eventHandler.Value;
                    break;
                case SFXEventType.GirlWin:
                    EventBus.OnGirlWin -= eventHandler.Value;
                    break;
                case SFXEventType.GirlLoose:
                    EventBus.OnGirlLoose -= eventHandler.Value;
                    break;
                case SFXEventType.EnemyWin:
                    EventBus.OnEnemyWin -= eventHandler.Value;
                    break;
                case SFXEventType.EnemyLoose:
                    EventBus.OnEnemyLoose -= eventHandler.Value;
                    break;
                // Entries that were never subscribed fall through here; removing an absent
                // delegate would be a no-op anyway.
                default:
                    break;
            }
        }
    }

    private void PlaySFX(SFXEventType eventType)
    {
        if (audioLibrary == null)
        {
            return;
        }

        SFXAudioLibrary.SFXEventAudioClip audioData = audioLibrary.GetClipForEvent(eventType);

        if (audioData != null && audioData.clip != null)
        {
            AudioSource source = GetAvailableAudioSource();

            // The volume is set on the source because this PlayOneShot call passes no volume
            // scale.
            source.volume = audioData.volume;

            source.PlayOneShot(audioData.clip);

            // Return source when audio finishes
            if (source != null)
            {
                // WaitForSeconds uses scaled time, so while Time.timeScale is 0 the source stays
                // out of the queue until time resumes.
                StartCoroutine(ReturnSourceAfterPlay(source, audioData.clip.length));
            }
        }
    }

    private IEnumerator ReturnSourceAfterPlay(AudioSource source, float clipLength)
    {
        yield return new WaitForSeconds(clipLength);
        ReturnAudioSource(source);
    }

    private AudioSource GetAvailableAudioSource()
    {
        // Try to get from pool
        if (availableSources.Count > 0)
        {
            // Queue order means free sources are reused in turn.
            return availableSources.Dequeue();
        }

        // Find idle source
        foreach (AudioSource source in audioSources)
        {
            // Reached only when the queue is empty; a source that has gone quiet is taken here
            // even though its return coroutine is still pending.
            if (!source.isPlaying)
            {
                return source;
            }
        }

        // All sources busy - reuse oldest (first one)
        AudioSource oldestSource = audioSources[0];
        oldestSource.Stop();
        Debug.LogWarning($"[SFXAudioManager] All audio sources busy. Stopping oldest source: {oldestSource.name}");
        return oldestSource;
    }

    private void ReturnAudioSource(AudioSource source)
    {
        // Contains keeps a source from being queued twice when two pending coroutines return it.
        if (source != null && !availableSources.Contains(source))
        {
            availableSources.Enqueue(source);
        }
    }

    private void OnDestroy()
    {
        UnsubscribeAllEvents();

        // Clean up audio sources
        availableSources.Clear();

        foreach (var source in audioSources)
        {
            if (source != null)
            {
                source.Stop();
                // Destroy on the component removes only the AudioSource and leaves the GameObject
                // in place.
                Destroy(source);
            }
        }

        audioSources.Clear();
    }
}

/*
 * Plays background music through two AudioSources, one audible and one used to bring in the next
 * track, and swaps them after each crossfade. PlayMusic picks a track by MusicType from the
 * library. PlayPlaylist instead steps through a playlist's raw clips at a fixed 0.5 volume, and
 * after each clip starts, a coroutine polls for its end so it can advance. A new request stops
 * running coroutines first, so the latest call wins; isFading and trackEndCoroutine are the shared
 * state these paths reset. Initialize must run before playback, since the playback methods use the
 * sources it creates.
 */
using Client;
using UnityEngine;
using System.Collections;
using UnityEngine.Audio;
using System.Collections.Generic;
using Client.Content;
using Client.SceneManagment;

public class MusicPlayer : MonoBehaviour
{
    private MusicAudioLibrary musicLibrary;

    /// <summary>
    /// The source the listener hears; after each crossfade it is swapped with nextSource.
    /// </summary>
    private AudioSource currentSource;
    private AudioSource nextSource;

    private MusicType currentMusicType = MusicType.None;
    /// <summary>
    /// Set while a crossfade coroutine runs; a crossfade that starts while it is set exits at once.
    /// </summary>
    private bool isFading = false;

    private AudioMixerGroup musicMixerGroup;

    // Playlist support
    private MusicPlaylist currentPlaylist;
    private bool isPlayingPlaylist = false;
    /// <summary>
    /// Stays non-null while a playlist track is being watched, including during a pause, so
    /// ResumeMusic knows to restart the watch.
    /// </summary>
    private Coroutine trackEndCoroutine;

    public MusicType GetCurrentMusic() => currentMusicType;

    public bool IsPlaying() => currentSource.isPlaying;

    public void Initialize(MusicAudioLibrary library, AudioMixerGroup mixerGroup)
    {
        musicLibrary = library;
        musicLibrary.Initialize();

        currentSource = gameObject.AddComponent<AudioSource>();
        nextSource = gameObject.AddComponent<AudioSource>();

        musicMixerGroup = mixerGroup;

        ConfigureAudioSource(currentSource);
        ConfigureAudioSource(nextSource);

        // Ensure both are stopped
        currentSource.Stop();
        nextSource.Stop();
    }

    private void ConfigureAudioSource(AudioSource source)
    {
        // Looping here is only a default; PlayTrack and PlayClipDirect overwrite it for each clip.
        source.loop = true;
        source.playOnAwake = false;
        source.outputAudioMixerGroup = musicMixerGroup;
    }

    public void PlayMusic(MusicType type, float fadeDuration = 1f)
    {
        // Stop any playlist first

        StopPlaylist();

        // Asking again for the type already playing is ignored, so repeated calls do not restart
        // the song; after a playlist the type is None, so any real type passes.
        if (currentMusicType == type && currentSource.isPlaying) 
            return;

        MusicTrack newTrack = musicLibrary.GetTrack(type);
        // A missing track, or one with no clip, leaves the current source playing, though the
        // playlist state above has already been cleared.
        if (newTrack?.clip == null)
            return;

        // A running fade gives way, so the newest request always plays.
        StopAllCoroutines();
        isFading = false;

        // A zero or negative duration switches at once, which also avoids dividing by it in the
        // crossfade.
        if (fadeDuration <= 0f)
        {
            // Immediate switch without coroutine
            currentSource.Stop();
            nextSource.Stop();

            PlayTrack(currentSource, newTrack);
            currentMusicType = type;
            return;
        }

        StartCoroutine(CrossfadeToTrack(newTrack, fadeDuration));
    }
    private IEnumerator CrossfadeToTrack(MusicTrack newTrack, float duration)
    {
        if (isFading) yield break;
        isFading = true;

        PlayTrack(nextSource, newTrack);
        nextSource.volume = 0f;

        float elapsed = 0f;
        float startVolumeCurrent = currentSource.volume;

        // t can pass 1 on the last frame, and Mathf.Lerp clamps it, so volumes end exactly at 0
        // and the track's volume. Example: a start volume of 0.8, a 1 s fade and 0.25 s frames
        // give the old track 0.6, 0.4, 0.2 and then 0.
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            float t = elapsed / duration;

            currentSource.volume = Mathf.Lerp(startVolumeCurrent, 0f, t);
            nextSource.volume = Mathf.Lerp(0f, newTrack.volume, t);

            yield return null;
        }

        currentSource.Stop();
        currentSource.volume = newTrack.volume;

        // After the swap the faded-in source is current, and the old one, already stopped, becomes
        // nextSource for the next crossfade.
        SwapAudioSources();
        nextSource.Stop();
        nextSource.clip = null;

        // The type changes only when the fade finishes, so during a fade GetCurrentMusic still
        // reports the old one.
        currentMusicType = newTrack.musicType;
        isFading = false;
    }

    private void PlayTrack(AudioSource source, MusicTrack track)
    {
        source.clip = track.clip;
        source.volume = track.volume;
        source.loop = track.loop;
        source.Play();
    }

    private void SwapAudioSources()
    {
        (currentSource, nextSource) = (nextSource, currentSource);
    }

    public void StopMusic(float fadeDuration = 0.5f)
    {
        // Stop playlist

        StopPlaylist();
        // A running crossfade ends here, or it would start its track again once done.
        StopAllCoroutines();
        isFading = false;

        if (fadeDuration <= 0f)
        {
            currentSource.Stop();
            nextSource.Stop();
            return;
        }

        // Only the audible source is faded; the spare is cut at once.
        nextSource.Stop();
        StartCoroutine(FadeOutAndStop(fadeDuration));
    }
    private void StopPlaylist()
    {
        isPlayingPlaylist = false;
        currentPlaylist = null;

        if (trackEndCoroutine != null)
        {
            StopCoroutine(trackEndCoroutine);
            trackEndCoroutine = null;
        }
    }

    private IEnumerator FadeOutAndStop(float duration)
    {
        float elapsed = 0f;
        float startVolume = currentSource.volume;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            float t = elapsed / duration;

            currentSource.volume = Mathf.Lerp(startVolume, 0f, t);

            yield return null;
        }

        currentSource.Stop();
        currentSource.volume = startVolume;
    }

    public void PauseMusic()
    {
        currentSource.Pause();
        // A paused track reports not playing, so the track-end check waits until the resume.
        if (trackEndCoroutine != null) StopCoroutine(trackEndCoroutine);
    }

    public void ResumeMusic()
    {
        currentSource.UnPause();
        // The watch is restarted only if one was running, which PauseMusic leaves recorded in
        // trackEndCoroutine.
        if (trackEndCoroutine != null) StartTrackEndCheck();
    }

    public void SetVolume(float volume, MusicType? type = null)
    {
        // With no type given the change always applies; with a type it applies only when that type
        // is current, and during a playlist the current type is None.
        if (!type.HasValue || type == currentMusicType)
            currentSource.volume = Mathf.Clamp01(volume);
    }


    // Playlist functionality
    public void PlayPlaylist(MusicPlaylist playlist, float fadeDuration = 1f)
    {
        // Validate playlist
        if (playlist == null || playlist.TrackCount == 0)
        {
            Debug.LogWarning("Playlist is null or empty");
            return;
        }

        // CRITICAL: Stop ALL coroutines first (including fades)
        StopAllCoroutines();

        // Reset trackEndCoroutine reference
        if (trackEndCoroutine != null)
        {
            StopCoroutine(trackEndCoroutine);
            trackEndCoroutine = null;
        }

        isFading = false;

        currentPlaylist = playlist;
        currentPlaylist.Initialize();
        isPlayingPlaylist = true;
        // None also means a later PlayMusic call for any real type is not skipped as already
        // playing.
        currentMusicType = MusicType.None; // Signal we're playing playlist

        // Start playing the first track
        PlayNextPlaylistTrack(fadeDuration);
    }

    public void NextTrack(float fadeDuration = 1f)
    {
        if (!isPlayingPlaylist || currentPlaylist == null || currentPlaylist.TrackCount == 0)
            return;

        if (trackEndCoroutine != null)
        {
            StopCoroutine(trackEndCoroutine);
            trackEndCoroutine = null;
        }

        PlayNextPlaylistTrack(fadeDuration);
    }

    /// <summary>
    /// Playlist clips go through PlayClipWithCrossfade at volume 0.5 with looping off, which lets
    /// WaitForTrackEnd see each one end.
    /// </summary>
    private void PlayNextPlaylistTrack(float fadeDuration)
    {
        // A null clip marks the end of the playlist; the music then fades out and the playlist
        // state is cleared.
        AudioClip nextClip = currentPlaylist.GetNextTrack();

        if (nextClip == null)
        {
            // Playlist finished
            StopMusic(fadeDuration);
            isPlayingPlaylist = false;
            currentPlaylist = null;
            return;
        }

        // Use unified clip playback with crossfade
        PlayClipWithCrossfade(nextClip, 0.5f, fadeDuration, false);
    }

    // Plays a raw clip with crossfade
    private void PlayClipWithCrossfade(AudioClip clip, float volume, float fadeDuration, bool loop = false)
    {
        if (clip == null)
        {
            return;
        }

        StopAllCoroutines();
        isFading = false;

        if (fadeDuration <= 0f)
        {
            currentSource.Stop();
            nextSource.Stop();

            PlayClipDirect(currentSource, clip, volume, loop);
            currentMusicType = MusicType.None;
            StartTrackEndCheck();
            return;
        }

        StartCoroutine(CrossfadeToClip(clip, volume, fadeDuration, loop));
    }

    // Crossfade to raw AudioClip
    private IEnumerator CrossfadeToClip(AudioClip newClip, float targetVolume, float duration, bool loop)
    {
        if (isFading) yield break;
        isFading = true;

        // The clip starts at volume 0 and rises to targetVolume over the fade.
        PlayClipDirect(nextSource, newClip, 0f, loop);
        nextSource.volume = 0f;

        float elapsed = 0f;
        float startVolumeCurrent = currentSource.volume;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            float t = elapsed / duration;

            currentSource.volume = Mathf.Lerp(startVolumeCurrent, 0f, t);
            nextSource.volume = Mathf.Lerp(0f, targetVolume, t);

            yield return null;
        }

        currentSource.Stop();
        currentSource.volume = targetVolume;

        SwapAudioSources();
        nextSource.Stop();
        nextSource.clip = null;

        currentMusicType = MusicType.None;
        isFading = false;

        // Start checking for track end (for playlist auto-advance)
        StartTrackEndCheck();
    }

    private void StartTrackEndCheck()
    {
        if (trackEndCoroutine != null)
        {
            StopCoroutine(trackEndCoroutine);
            trackEndCoroutine = null;
        }

        // Only one watcher runs at a time; an older one is stopped before the new one is stored.
        trackEndCoroutine = StartCoroutine(WaitForTrackEnd());
    }

    // Direct playback without track info
    private void PlayClipDirect(AudioSource source, AudioClip clip, float volume, bool loop)
    {
        source.clip = clip;
        source.volume = volume;
        source.loop = loop;
        source.Play();
    }

    // Waits for the current track to end
    private IEnumerator WaitForTrackEnd()
    {
        // Wait until current track finishes
        while (currentSource.isPlaying)
        {
            // Polls once per frame; a paused source also reports not playing, which is why
            // PauseMusic stops this watch.
            yield return null;
        }

        // Clear the reference since coroutine is done
        trackEndCoroutine = null;

        // Track finished, play next one
        if (isPlayingPlaylist && currentPlaylist != null)
        {
            // Advances with a 0.5 s crossfade; NextTrack repeats the guards, so a playlist stopped
            // meanwhile is not resumed.
            NextTrack(0.5f);
        }
    }
}

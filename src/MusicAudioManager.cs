/*
 * Routes game-flow events from EventBus to a MusicPlayer component it creates on its own object,
 * and passes playback controls through to it. Initialize must run first: it stores the library and
 * game playlist, adds and sets up the player, then subscribes, so events raised before that are
 * not handled. Menu music starts after a delay through Invoke, and entering the comic or the game
 * cancels that pending call.
 */
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Manages music playback and lifecycle
/// </summary>
public class MusicAudioManager : MonoBehaviour
{
    private MusicPlayer musicPlayer;
    private MusicAudioLibrary musicLibrary;
    private MusicPlaylist gameMusicPlaylist;

    /// <summary>
    /// musicPlaylist must not be null, since its Initialize is called without a check.
    /// </summary>
    public void Initialize(MusicAudioLibrary musicLib, AudioMixerGroup musicGroup, MusicPlaylist musicPlaylist)
    {
        musicLibrary = musicLib;
        gameMusicPlaylist = musicPlaylist;
        gameMusicPlaylist.Initialize();

        musicPlayer = gameObject.AddComponent<MusicPlayer>();
        musicPlayer.Initialize(musicLibrary, musicGroup);

        Debug.Log("[AudioManager] Initialized");
        SubscribeDependencies();
    }

    private void SubscribeDependencies()
    {
        EventBus.OnMenuEnter += DelayedPlayMenuMusic;
        EventBus.OnGameStart += PlayGameMusic;
        EventBus.OnComicStart += PlayComicMusic;
        EventBus.OnTitresStart += PlayMenuMusic;
    }

    private void UnsubscribeDependencies()
    {
        EventBus.OnMenuEnter -= DelayedPlayMenuMusic;
        EventBus.OnGameStart -= PlayGameMusic;
        EventBus.OnComicStart -= PlayComicMusic;
        EventBus.OnTitresStart -= PlayMenuMusic;
    }
    private void PlayMenuMusic()
    {
        PlayMusic(MusicType.MenuMusic);
    }

    private void DelayedPlayMenuMusic()
    {
        // Invoke finds the method by name, so renaming PlayMenuMusic breaks this delay without a
        // compile error; the music starts 3 seconds after entering the menu.
        Invoke("PlayMenuMusic",3f);
    }
    private void PlayTitresMusic()
    {
        PlayMusic(MusicType.TitresMusic);
    }
    private void PlayComicMusic()
    {
        // Cancels a pending delayed menu track so it cannot replace this music.
        CancelInvoke();
        PlayMusic(MusicType.ComicMusic);
    }

    public void PlayMusic(MusicType type, float fadeDuration = 0.5f)
    {
        // The null-conditional calls make these methods do nothing until Initialize has created
        // the player.
        musicPlayer?.PlayMusic(type, fadeDuration);
    }

    public void StopMusic(float fadeDuration = 0.5f)
    {
        musicPlayer?.StopMusic(fadeDuration);
    }

    public void PauseMusic()
    {
        musicPlayer?.PauseMusic();
    }

    public void ResumeMusic()
    {
        musicPlayer?.ResumeMusic();
    }

    public void SetMusicVolume(float volume)
    {
        musicPlayer?.SetVolume(volume);
    }

    public void PlayPlaylist(MusicPlaylist playlist, float fadeDuration = 0.5f)
    {
        if (musicPlayer != null)
        {
            musicPlayer.PlayPlaylist(playlist, fadeDuration);
        }
        else
        {
            Debug.LogWarning("MusicPlayer not initialized");
        }
    }

    public void NextPlaylistTrack(float fadeDuration = 0.5f)
    {
        musicPlayer?.NextTrack(fadeDuration);
    }

    private void PlayGameMusic()
    {
        CancelInvoke();
        // The playlist is preferred; the single GameMusic track is used only when the playlist is
        // missing or empty.
        if (gameMusicPlaylist != null && gameMusicPlaylist.TrackCount > 0)
        {
            PlayPlaylist(gameMusicPlaylist, 0.5f);
        }
        else
        {
            PlayMusic(MusicType.GameMusic);
        }
    }
    private void OnDestroy()
    {
        UnsubscribeDependencies();
    }
}

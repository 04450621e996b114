/*
 * Checks the started program's audio by reading the AudioSources on the music manager's object,
 * which Playing filters by mixer group name and by whether they play. Each test calls the manager
 * or raises EventBus events, advances frames with Run or FramesUntil, then asserts on the playing
 * sources, their clips, volumes and times, and on lines in the shared log. The music tests run as
 * one chain: each step starts from what the step before left, such as the comic source that the
 * pause and volume checks reuse. The beat test adds a BeatManager to the same object and listens
 * to the menu clip that plays after start-up.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AudioTests : GameTest
{
    /// <summary>The sources of one mixer group on the start's object that are playing.</summary>
    private static List<AudioSource> Playing(string group) => Service<MusicAudioManager>().gameObject.GetComponents<AudioSource>()
        .Where(s => s.isPlaying && s.outputAudioMixerGroup.name == group).ToList();

    [Fact]
    public void MusicCrossfadesPausesResumesTakesItsVolumeStopsAndThePlaylistMovesOnWhenAClipEnds()
    {
        MusicAudioManager music = Service<MusicAudioManager>();
        Run("frames 240");
        // After start-up exactly one Music source plays, and it holds the menu clip; later steps
        // compare against this source.
        AudioSource menu = Assert.Single(Playing("Music"));
        Assert.Equal("menu_theme", menu.clip.name);

        music.PlayMusic(MusicType.ComicMusic, 1f);
        Run("frames 30");
        // While the crossfade runs, two Music sources play, and the new one is whichever is not
        // the menu source.
        AudioSource comic = Playing("Music").Single(s => s != menu);
        Assert.Equal("comic_theme", comic.clip.name);
        // Thirty frames into the request made with 1f, both sources sit at 0.5 to one decimal
        // place: one fading in, the other fading out.
        Assert.Equal(0.5f, comic.volume, 1);
        Assert.Equal(0.5f, menu.volume, 1);
        // Forty more frames finish the fade, which leaves the comic source playing alone at full
        // volume.
        Run("frames 40");
        Assert.Same(comic, Assert.Single(Playing("Music")));
        Assert.Equal(1f, comic.volume);

        // The time is read after the pause call, so the sixty paused frames must not move it.
        music.PauseMusic();
        float at = comic.time;
        Run("frames 60");
        Assert.Empty(Playing("Music"));
        Assert.Equal(at, comic.time);
        music.ResumeMusic();
        Run("frames 60");
        // The sixty frames after resuming move the clip on by one second, checked to two decimal
        // places.
        Assert.Equal(at + 1f, comic.time, 2);

        music.SetMusicVolume(0.4f);
        Assert.Equal(0.4f, comic.volume);
        music.StopMusic();
        Run("frames 40");
        Assert.Empty(Playing("Music"));

        // Opening the game starts the first game track on a single Music source, even though the
        // music was stopped just before.
        Play();
        Assert.Equal("game_track_1", Assert.Single(Playing("Music")).clip.name);
        float started = Time.time;
        Run("frames 30");
        music.PauseMusic();
        Run("frames 60");
        Assert.Empty(Playing("Music"));
        music.ResumeMusic();
        // Up to 1300 frames are allowed, because the second track is logged only once the first
        // clip has played out.
        FramesUntil(() => Count("sound: game_track_2") == 1, 1300);
        Assert.True(Time.time - started >= 41.5f, "the next clip waits for the first to end, the pause left out");
    }

    [Fact]
    public void ARequestOrAStopDuringACrossfadeTakesOverFromIt()
    {
        MusicAudioManager music = Service<MusicAudioManager>();
        Run("frames 240");
        music.PlayMusic(MusicType.ComicMusic, 1f);
        Run("frames 30");
        // This request arrives while the comic crossfade is still running. Seventy frames later
        // only its clip plays, so the fading comic source is not left behind.
        music.PlayMusic(MusicType.GameMusic, 1f);
        Run("frames 70");
        Assert.Equal("game_theme", Assert.Single(Playing("Music")).clip.name);

        music.PlayMusic(MusicType.TitresMusic, 1f);
        Run("frames 30");
        // This takeover passes 0f as its second argument, and the result is again a single source
        // with the requested clip.
        music.PlayMusic(MusicType.MenuMusic, 0f);
        Run("frames 70");
        Assert.Equal("menu_theme", Assert.Single(Playing("Music")).clip.name);

        music.PlayMusic(MusicType.ComicMusic, 1f);
        Run("frames 30");
        // A stop during a crossfade ends with no Music source playing at all.
        music.StopMusic(0.5f);
        Run("frames 70");
        Assert.Empty(Playing("Music"));
    }

    [Fact]
    public void MoreSoundEffectsAtOnceThanSourcesEachPlayAndTheOldestSourceIsTakenAgain()
    {
        // Counts the warnings logged when every effect source is already in use.
        int Busy() => log.Count(l => l.StartsWith("Warning: [SFXAudioManager] All audio sources busy"));
        var played = new List<AudioSource>();
        var report = Host.SoundPlayed;
        // Wraps the host's sound report to record which source each clip got, and still calls the
        // earlier handler, whose log lines the assertions below read.
        Host.SoundPlayed = (source, clip) => { played.Add(source); report(source, clip); };

        EventBus.TriggerGirlWin();
        EventBus.TriggerEnemyLoose();
        EventBus.TriggerEnemyWin();
        EventBus.TriggerGirlLoose();
        foreach (string effect in new[] { "GirlWin", "EnemyLoose", "EnemyWin", "GirlLoose" }) Assert.Contains("sound: sfx_" + effect, log);
        // Four effects share three sources. The first three effects each get a different source,
        // and the fourth takes back the first one, the source started earliest.
        Assert.Equal(3, played.Take(3).Distinct().Count());
        Assert.Same(played[0], played[3]);
        // Only the fourth effect found every source busy, so exactly one warning is logged.
        Assert.Equal(1, Busy());
        Assert.Equal(3, Playing("SFX").Count);

        Run("frames 70");
        // Seventy frames leave no effect source playing, so all three are free again.
        Assert.Empty(Playing("SFX"));
        EventBus.TriggerGirlWin();
        EventBus.TriggerEnemyWin();
        // With sources free, the next two effects log no new warning, and each gets a source of
        // its own.
        Assert.Equal(1, Busy());
        Assert.NotSame(played[4], played[5]);
    }

    [Fact]
    public void InTheGameSceneAmbientClipsFromResourcesPlayOneEveryTenToTwentySeconds()
    {
        Play();
        string[] clips = { "sound: creak", "sound: whisper", "sound: wind" };
        // Counts the log lines that equal one of the three ambient names.
        int Ambient() => log.Count(clips.Contains);
        FramesUntil(() => Ambient() == 1, 700);
        for (int played = 1; played < 4; played++)
        {
            float last = Time.time;
            FramesUntil(() => Ambient() > played, 700);
            // Each gap between two ambient clips is measured in Time.time and must lie between 10
            // and 20.1 seconds.
            Assert.InRange(Time.time - last, 10f, 20.1f);
        }
    }

    [Fact]
    public void BeatsFollowTheSourcesTimeEveryFourthIsABarAndListeningStopsWithTheSource()
    {
        BeatManager beats = Service<MusicAudioManager>().gameObject.AddComponent<BeatManager>();
        var track = new MusicTrack { bpm = 120f };
        // Listening with no source logs an error and does not start. The next call shows that a
        // missing track does not start it either.
        beats.StartListening(null, track);
        Assert.False(beats.IsRunning);
        Assert.Contains("Error: [BeatManager] Cannot start listening - invalid parameters", log);

        Run("frames 240");
        AudioSource menu = Assert.Single(Playing("Music"));
        beats.StartListening(menu, null);
        Assert.False(beats.IsRunning);

        var heard = new List<string>();
        // Notes the beat number with the source's time in hundredths, modulo 50. The result is 0
        // when the beat falls on a multiple of 0.5 s, which is the beat length at 120 bpm (60 /
        // 120).
        beats.OnBeat += beat => heard.Add($"beat {beat} at {System.Math.Round(menu.time * 100f) % 50}");
        beats.OnBar += bar => heard.Add($"bar {bar}");
        beats.StartListening(menu, track);
        Run("frames 121");
        // In 121 frames, four beats arrive, each on the half-second grid of the source's time. A
        // bar numbered 1 follows the fourth.
        Assert.Equal(new[] { "beat 1 at 0", "beat 2 at 0", "beat 3 at 0", "beat 4 at 0", "bar 1" }, heard);

        // Beats missed while the player was away are not fired in a burst: listening starts again in step.
        Host.PauseApplication(2f);
        Run("frames 1");
        // One frame after the two-second pause, no beat has been added.
        Assert.Equal(5, heard.Count);
        Run("frames 30");
        // The next beat after the pause is numbered 1 again, so counting restarts instead of going
        // on from 4.
        Assert.StartsWith("beat 1 at ", Assert.Single(heard.Skip(5)));

        Service<MusicAudioManager>().StopMusic(0f);
        Run("frames 2");
        // Stopping the music ends listening within two frames.
        Assert.False(beats.IsRunning);
        Run("frames 60");
        // Nothing is heard in the sixty frames after the stop, so the count stays at the five from
        // before the pause plus the one after it.
        Assert.Equal(6, heard.Count);
    }
}

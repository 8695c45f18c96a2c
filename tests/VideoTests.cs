/*
 * Checks two players: VedioView, opened from a course word, and VedioControl, embedded in a
 * character's page. While a clip plays, the background music stops, and it resumes when the player
 * closes or the page is left. Each play counts toward the character's play count, which the
 * character's page shows.
 */
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The two video players: VedioView for a course word, VedioControl on a character's page.</summary>
public class VideoTests
{
    static bool Active(string path) { return App.Get<Transform>(path).gameObject.activeSelf; }

    [Fact]
    public void ACourseWordPlaysItsClipWithItsControlsAndClosingResumesTheMusic()
    {
        App.StartHome();
        App.Register();
        App.Do("click Home/courseBtn01");
        AudioSource music = AudioManager.Instance.bgAudioSource;
        App.Do("click CourseItem/words1#2");
        Assert.False(music.isPlaying);
        MediaPlayer video = App.Get<MediaPlayer>("Vedio/mediaPlayer");
        Assert.True(video.IsPlaying());
        // The clip starts from the beginning, under 100 ms in, with the pause button showing.
        Assert.True(video.GetCurrentTimeMs() < 100);
        Assert.True(Active("Vedio/pauseBtn"));

        App.Do("click Vedio/pauseBtn", "wait 1");
        Assert.False(video.IsPlaying());
        Assert.True(Active("Vedio/playBtn"));
        // Rewind jumps back under 100 ms and keeps playing.
        App.Do("click Vedio/playBtn", "wait 1", "click Vedio/rewindBtn");
        Assert.True(video.IsPlaying());
        Assert.True(video.GetCurrentTimeMs() < 100);

        // Dragging the progress bar seeks to that fraction and keeps the play or pause state. It
        // is compared to one decimal place.
        App.Do("drag Vedio/process 0.5");
        Assert.True(video.IsPlaying());
        Assert.Equal(0.5f, video.GetCurrentTimeMs() / video.GetDurationMs(), 1);
        App.Do("click Vedio/pauseBtn", "drag Vedio/process 0.2");
        Assert.False(video.IsPlaying());
        Assert.Equal(0.2f, video.GetCurrentTimeMs() / video.GetDurationMs(), 1);

        // fullScreen is toggled on, off and on. The controls are still shown 2 s after the last
        // toggle and are hidden by 3.1 s.
        App.Do("click Vedio/fullScreen", "wait 2", "click Vedio/fullScreen", "click Vedio/fullScreen", "wait 2");
        Assert.True(Active("Vedio/elementParent"));
        App.Do("wait 1.1");
        Assert.False(Active("Vedio/elementParent"));

        // Closing stops the clip and restarts the music.
        App.Do("click Vedio/playBtn", "click Vedio/closeBtn");
        Assert.False(App.Shows(ViewIndex.Vedio));
        Assert.False(video.IsPlaying());
        Assert.True(music.isPlaying);

        // The word played from the course adds one to 水's play count.
        App.Do("click Course/returnBtn", "click Home/fontLibBtn", "type FontLib/searchCondition 水", "click FontLib/searchBtn", "click CharacterItem");
        Assert.Equal("播放次数：1", App.Text("FontDetail/3600"));
    }

    [Fact]
    public void ACharactersPagePlaysItsClipAndOneWithoutAClipSaysSo()
    {
        App.StartHome();
        // The character's page starts its clip at once and stops the music.
        App.Do("click Home/fontLibBtn", "type FontLib/searchCondition 山", "click FontLib/searchBtn", "click CharacterItem");
        AudioSource music = AudioManager.Instance.bgAudioSource;
        MediaPlayer video = App.Get<MediaPlayer>("vedioControl/mediaPlayer");
        Assert.False(music.isPlaying);
        Assert.True(video.IsPlaying());
        Assert.False(Active("vedioControl/noVedioPrompt"));

        // maxBtn moves avProVedioRect under vedioRectMaxParent, and minBtn moves it back under
        // vedioControl.
        App.Do("click vedioControl/maxBtn");
        Assert.Equal("vedioRectMaxParent", App.Get<RectTransform>("avProVedioRect").transform.parent.gameObject.name);
        Assert.True(Active("vedioControl/minBtn"));
        App.Do("click vedioControl/minBtn");
        Assert.Equal("vedioControl", App.Get<RectTransform>("avProVedioRect").transform.parent.gameObject.name);
        App.Do("wait 1", "drag vedioControl/process 0.5");
        Assert.True(video.IsPlaying());
        Assert.Equal(0.5f, video.GetCurrentTimeMs() / video.GetDurationMs(), 1);

        // Leaving the page stops the clip, resets it to 0 and resumes the music.
        App.Do("click FontDetail/returnBtn");
        Assert.False(video.IsPlaying());
        Assert.Equal(0f, video.GetCurrentTimeMs());
        Assert.True(music.isPlaying);

        // "上-下" has no clip, so the no-clip prompt shows. Play does nothing, and max leaves maxBtn
        // in place.
        App.Do("type FontLib/searchCondition 上-下", "click FontLib/searchBtn", "click CharacterItem");
        Assert.True(Active("vedioControl/noVedioPrompt"));
        App.Do("click vedioControl/playBtn", "click vedioControl/maxBtn");
        Assert.False(video.IsPlaying());
        Assert.True(Active("vedioControl/maxBtn"));
    }
}

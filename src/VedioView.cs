/*
 * Plays one video, fetched by URL, with an AVPro MediaPlayer and runs its controls. Refresh resets
 * the buttons, pauses the background audio, seeks to zero and requests the video info.
 * ResponseCallback then picks a path by language, LoadVedio opens it, and the FirstFrameReady
 * event starts playback. Update mirrors the play position into the progress slider every frame,
 * the slider handlers pause, seek and resume around a drag, and elementParent holds the bottom
 * controls that ShowElement shows for three seconds.
 */
using RenderHeads.Media.AVProVideo;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VedioView : View
{
    #region 组件声明
    [SerializeField] MediaPlayer mediaPlayer;
    [SerializeField] Button playBtn;
    [SerializeField] Button playBtnSm;
    [SerializeField] Button pauseBtn;
    [SerializeField] Button rewindBtn;
    [SerializeField] Button closeBtn;
    [SerializeField] Slider process;
    [SerializeField] GameObject elementParent;
    [SerializeField] Button fullScreen;
    #endregion

    #region 自定义参数
    /// <summary>
    /// True only between a slider press that caught the video playing and the matching release.
    /// While it is true, Update keeps the bottom controls shown.
    /// </summary>
    bool isPlayingOnScrub;
    /// <summary>
    /// Last progress value written by Update, kept so that OnVideoSeekSlider can skip the seek that
    /// Update's own slider change would trigger.
    /// </summary>
    float setVideoSeekSliderValue;
    /// <summary>
    /// Handle of the running ShowElement, kept so that its three-second hide can be cancelled.
    /// </summary>
    Coroutine showElementCoroutine;
    #endregion

    #region 继承方法
    protected override void Awake()
    {
        base.Awake();

        mediaPlayer.Events.AddListener(MediaEventHandler);

        playBtn.onClick.AddListener(PlayVedio);
        playBtnSm.onClick.AddListener(PlayVedio);
        pauseBtn.onClick.AddListener(PauseVedio);
        rewindBtn.onClick.AddListener(RewindVedio);
        closeBtn.onClick.AddListener(CloseVedio);
        // The full-screen button may be left unassigned in the scene, in which case the bottom
        // controls have no tap toggle.
        if (fullScreen != null)
        {
            fullScreen.onClick.AddListener(ClickFullScreen);
        }
    }

    protected override void Open(bool isRefresh = true)
    {
        gameObject.SetActive(true);

        Refresh();
    }

    protected override void Close()
    {
        gameObject.SetActive(false);
    }

    protected override void GoBack()
    {
        // CloseVedio calls StopVedio before reaching here, so Stop can run twice. AudioManager
        // then resumes the background track that Refresh paused.
        StopVedio();
        CloseView();

        AudioManager.Instance.PlayBg();
    }

    protected override void Refresh()
    {
        playBtn.gameObject.SetActive(true);
        playBtnSm.gameObject.SetActive(true);
        pauseBtn.gameObject.SetActive(false);

        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.ZiKuInfo, UrlHelper.ZiKuInfo, ResponseCallback));

        AudioManager.Instance.PauseBg();

        //引用校验
        if (mediaPlayer != null)
        {
            // Seek takes milliseconds, so 0 returns to the start of whatever video is still loaded
            // from an earlier open.
            mediaPlayer.Control.Seek(0f);
        }
    }

    /// <summary>监听视频播放器播放状态</summary>
    void MediaEventHandler(MediaPlayer player, MediaPlayerEvent.EventType type, ErrorCode code)
    {
        switch (type)
        {
            case MediaPlayerEvent.EventType.Closing:
                Debug.Log("关闭播放器触发");
                break;
            case MediaPlayerEvent.EventType.Error:
                Debug.Log("报错误时触发");
                break;
            case MediaPlayerEvent.EventType.FinishedPlaying:
                Debug.Log("播放完成触发");
                break;
            case MediaPlayerEvent.EventType.FirstFrameReady:
                Debug.Log("准备完触发");
                //播放视频
                PlayVedio();
                break;
            case MediaPlayerEvent.EventType.MetaDataReady:
                Debug.Log("媒体数据准备中触发");
                break;
            case MediaPlayerEvent.EventType.ReadyToPlay:
                Debug.Log("准备去播放触发");
                break;
            case MediaPlayerEvent.EventType.Started:
                Debug.Log("开始播放触发");
                break;
            default:
                break;
        }
    }

    private void InitVedio()
    {
        //跳到视频0秒，不然播放视频会有卡一下的情况
        if (mediaPlayer != null)
        {
            mediaPlayer.Control.Seek(0f);
        }
    }

    /// <summary>播放视频</summary>
    public void PlayVedio()
    {
        if (mediaPlayer != null)
        {
            mediaPlayer.Control.Play();
        }

        #region 按钮设置
        playBtn.gameObject.SetActive(false);
        playBtnSm.gameObject.SetActive(false);
        pauseBtn.gameObject.SetActive(true);
        #endregion

        #region 隐藏底部按钮UI
        // Playing and pausing both hide the bottom controls; ShowElement and the full-screen
        // toggle bring them back.
        elementParent.SetActive(false);
        #endregion
    }

    /// <summary>停止视频</summary>
    private void StopVedio()
    {
        if (mediaPlayer != null)
        {
            mediaPlayer.Control.Stop();
        }
    }

    /// <summary>暂停视频</summary>
    private void PauseVedio()
    {
        if (mediaPlayer != null)
        {
            mediaPlayer.Control.Pause();
        }

        #region 按钮设置
        playBtn.gameObject.SetActive(true);
        playBtnSm.gameObject.SetActive(true);
        pauseBtn.gameObject.SetActive(false);
        #endregion

        #region 隐藏底部按钮UI
        elementParent.SetActive(false);
        #endregion
    }

    /// <summary>快退</summary>
    private void RewindVedio()
    {
        if (mediaPlayer != null)
        {
            mediaPlayer.Control.Rewind();
            // Play is called right after Rewind, so the video runs after this button even if it
            // was paused.
            mediaPlayer.Control.Play();
        }

        #region 按钮设置
        playBtn.gameObject.SetActive(false);
        playBtnSm.gameObject.SetActive(false);
        pauseBtn.gameObject.SetActive(true);
        #endregion
    }

    /// <summary>关闭视频</summary>
    private void CloseVedio()
    {
        StopVedio();
        GoBack();
    }

    /// <summary>拖动进度条</summary>
    public void OnVideoSeekSlider()
    {
        if (mediaPlayer && process && process.value != setVideoSeekSliderValue)
        {
            // Seek takes milliseconds: with the slider at 0.25 and a 120000 ms video, it seeks to
            // 30000 ms. The guard above skips values equal to what Update just set, so only user
            // drags cause a seek.
            mediaPlayer.Control.Seek(process.value * mediaPlayer.Info.GetDurationMs());
        }
    }

    /// <summary>滑块按下</summary>
    public void OnVideoSliderDown()
    {
        if (mediaPlayer)
        {
            // Remembers whether the video was playing, so that the release resumes it only in that
            // case. Dragging a paused video leaves it paused.
            isPlayingOnScrub = mediaPlayer.Control.IsPlaying();
            if (isPlayingOnScrub)
            {
                mediaPlayer.Control.Pause();
            }
         
            OnVideoSeekSlider();

            // The running ShowElement is stopped by its handle, so an earlier hide timer cannot
            // hide the controls during the drag.
            if (showElementCoroutine != null) { StopCoroutine(showElementCoroutine); }
        }
    }

    /// <summary>滑块抬起</summary>
    public void OnVideoSliderUp()
    {
        if (mediaPlayer && isPlayingOnScrub)
        {
            mediaPlayer.Control.Play();
            isPlayingOnScrub = false;

            // After resuming, the controls stay up for three seconds and then hide.
            showElementCoroutine = StartCoroutine(ShowElement());
        }
    }

    void Update()
    {
        // While the duration is 0 the slider is left alone, which also avoids dividing by zero
        // below.
        if (mediaPlayer && mediaPlayer.Info != null && mediaPlayer.Info.GetDurationMs() > 0f)
        {
            float time = mediaPlayer.Control.GetCurrentTimeMs();
            float duration = mediaPlayer.Info.GetDurationMs();

            // The position becomes a fraction from 0 to 1: 30000 ms of 120000 ms gives 0.25, and
            // Clamp holds a time past the end at 1.
            float t = Mathf.Clamp(time / duration, 0f, 1f);
            setVideoSeekSliderValue = t;

            process.value = t;

            if (isPlayingOnScrub)
            {
                elementParent.SetActive(true);
            }
        }
    }

    private void ResponseCallback(string msg)
    {
        RecZiKuInfo rec = JsonHelper.ParseMsg<RecZiKuInfo>(msg);

        if (rec.Message == MsgHelper.Success)
        {
            // Stays empty when the language matches no case or its path is empty, and LoadVedio
            // then opens nothing.
            string vedioUrl = string.Empty;

            switch (LanguageSettings.CurrentLanguage)
            {
                // Simplified Chinese uses the simplified video, and English and traditional Chinese
                // both use the traditional one.
                case Language.CHINESE_SIMPLIFIED:
                    if (!string.IsNullOrEmpty(rec.Data.JianTiShiPin))
                    {
                        vedioUrl = UrlHelper.Server + rec.Data.JianTiShiPin;
                        // Builds post data from the record Id and sends it through the
                        // two-argument SendRequest. This happens each time a video path is chosen.
                        PostDataHelper.GenerateZiKuBoFangLiang(rec.Data.Id);
                        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.ZiKuBoFangLiang, null));
                    }
                    break;
                case Language.ENGLISH:
                    if (!string.IsNullOrEmpty(rec.Data.FanTiShiPin))
                    {
                        vedioUrl = UrlHelper.Server + rec.Data.FanTiShiPin;
                        PostDataHelper.GenerateZiKuBoFangLiang(rec.Data.Id);
                        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.ZiKuBoFangLiang, null));
                    }
                    break;
                case Language.CHINESE_TRADITIONAL:
                    if (!string.IsNullOrEmpty(rec.Data.FanTiShiPin))
                    {
                        vedioUrl = UrlHelper.Server + rec.Data.FanTiShiPin;
                        PostDataHelper.GenerateZiKuBoFangLiang(rec.Data.Id);
                        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.ZiKuBoFangLiang, null));
                    }
                    break;
                default:
                    break;
            }

            LoadVedio(vedioUrl);
        }
    }

    private void ClickFullScreen()
    {
        // A tap on visible controls hides them at once and cancels the pending hide. A tap on
        // hidden controls shows them for three seconds.
        if (elementParent.activeSelf)
        {
            if (showElementCoroutine != null) { StopCoroutine(showElementCoroutine); }
            elementParent.SetActive(false);
        }
        else
        {
            showElementCoroutine = StartCoroutine(ShowElement());
        }
    }

    IEnumerator ShowElement()
    {
        elementParent.SetActive(true);

        yield return new WaitForSeconds(3f);

        elementParent.SetActive(false);
    }

    private void LoadVedio(string vedioUrl)
    {
        if (!string.IsNullOrEmpty(vedioUrl))
        {
            // The third argument turns autoplay off, and InitVedio then seeks to 0 before the
            // first frame arrives.
            mediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, vedioUrl, false);
            InitVedio();
        }
    }
    #endregion
}

/*
 * Runs an AVPro MediaPlayer video panel with play, pause, rewind, close and maximize buttons and a
 * seek slider. LoadVedio opens a URL, or for an empty one shows a no-video prompt. Once the first
 * frame is ready, the media event handler starts playback, and Update then copies the playback
 * position into the slider every frame. The isNoVedio flag makes Update and the playback, seek and
 * maximize handlers return at once until a non-empty URL is loaded. Slider press and release pause
 * and resume playback around scrubbing, and a three-second coroutine shows the control layer after
 * interactions.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using RenderHeads.Media.AVProVideo;


public class VedioControl : MonoBehaviour
{
    [SerializeField] MediaPlayer mediaPlayer;                                    // 播放器
    [SerializeField] Button playBtn,playBtnSm, pauseBtn, rewindBtn, closeBtn;    // 播放，停止，倒带，关闭按钮
    [SerializeField] Slider process;                                             // 视频进度条
    [SerializeField] Button maxBtn, minBtn,minBtnBig,fullScreen;                 // 播放器最大化，最小化，大最小化按钮，视屏全屏按钮
    [SerializeField] RectTransform avProVedioRect;                               // AVPro视屏的矩形
    [SerializeField] RectTransform vedioRectMaxParent;                           // AVPro视屏最大化的父物体（用于修改视屏矩阵宽高）
    [SerializeField] GameObject noVedioPrompt;                                   // 无视频加载的提示
    /// <summary>
    /// Set by an empty LoadVedio or by RefreshVedio; cleared only by LoadVedio with a non-empty
    /// URL.
    /// </summary>
    bool isNoVedio = false;                                                      // 是否无视频数据
    [SerializeField] GameObject fullScreenMask;                                  // 视频全屏的遮罩，使他与播放器UI在二维空间上位置一致  
    [SerializeField] GameObject elementParent;                                   // 视频控制的父物体
    bool isMax = false;                                                          // 播放器是否最大化
    /// <summary>
    /// Captured in OnVideoSliderDown. OnVideoSliderUp resumes only when it is true and then clears
    /// it, and while it stays true Update keeps the control layer shown.
    /// </summary>
    bool isPlayingOnScrub;                                                       // 暂停、播放、停止播放器能改变滑块的值的标志
    /// <summary>
    /// Lets OnVideoSeekSlider tell Update's own slider writes apart from user drags: while the
    /// slider still holds this value, no seek is issued.
    /// </summary>
    float setVideoSeekSliderValue;                                               // 设置滑块时的临时值
    Coroutine showElementCoroutine;                                              // 显示视频控制的协程

    /// <summary>
    /// playBtn, playBtnSm, pauseBtn, rewindBtn and mediaPlayer are used here without null checks,
    /// so they must be assigned; the close, maximize and fullscreen buttons may be left empty.
    /// </summary>
    private void Awake()
    {
        //初始化视频事件处理函数
        mediaPlayer.Events.AddListener(MediaEventHandler);

        //播放器按钮事件监听
        playBtn.onClick.AddListener(PlayVedio);
        playBtnSm.onClick.AddListener(PlayVedio);
        pauseBtn.onClick.AddListener(PauseVedio);
        rewindBtn.onClick.AddListener(RewindVedio);
        if (closeBtn != null)
        { closeBtn.onClick.AddListener(CloseVedio); }
        if (maxBtn != null)
        { maxBtn.onClick.AddListener(ClickMaxBtn); }
        if (minBtn != null)
        { minBtn.onClick.AddListener(ClickMaxBtn); minBtn.gameObject.SetActive(false); }
        if (minBtnBig != null)
        { minBtnBig.onClick.AddListener(ClickMaxBtn); minBtnBig.gameObject.SetActive(false); }
        if (fullScreen != null)
        { fullScreen.onClick.AddListener(ClickFullScreen); }
    }

    /// <summary>
    /// 实时刷新滑块的值
    /// </summary>
    private void Update()
    {        
        if (isNoVedio) { return; }

        // The duration check keeps the division below from running before the length is known or
        // on a zero-length clip.
        if (mediaPlayer && mediaPlayer.Info != null && mediaPlayer.Info.GetDurationMs() > 0f)
        {
            float timeMs = mediaPlayer.Control.GetCurrentTimeMs();
            float durationMs = mediaPlayer.Info.GetDurationMs();
            // Position as a 0–1 fraction: 30000 ms into a 120000 ms clip gives 0.25, and clamping
            // holds the value in range if the reported time runs past the duration.
            float value = Mathf.Clamp(timeMs / durationMs, 0f, 1f);
            setVideoSeekSliderValue = value;
            process.value = value;

            if (isPlayingOnScrub)
            {
                elementParent.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 视频状态刷新
    /// </summary>
    private void MediaEventHandler(MediaPlayer player, MediaPlayerEvent.EventType type, ErrorCode code)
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
            // LoadVedio opens the file with its last argument false, and playback is started here
            // instead, which also swaps the play and pause buttons.
            case MediaPlayerEvent.EventType.FirstFrameReady:
                Debug.Log("准备完触发");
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
        }
    }

    /// <summary>
    /// 初始化视频参数
    /// </summary>
    void InitVedio()
    {
        if (mediaPlayer != null)
        {
            mediaPlayer.Control.Seek(0);    // 从0秒开始播放
        }
    }

    /// <summary>
    /// 播放视频
    /// </summary>
    public void PlayVedio()
    {
        if (isNoVedio) { return; }

        if (mediaPlayer != null)
        {
            mediaPlayer.Control.Play();
        }
        playBtn.gameObject.SetActive(false);
        playBtnSm.gameObject.SetActive(false);
        pauseBtn.gameObject.SetActive(true);
        elementParent.SetActive(false);
    }

    /// <summary>
    /// 停止视频
    /// </summary>
    void StopVedio()
    {
        if (isNoVedio) { return; }

        if (mediaPlayer != null)
        {
            mediaPlayer.Control.Stop();
        }
    }

    /// <summary>
    /// 暂停视频
    /// </summary>
    void PauseVedio()
    {
        if (isNoVedio) { return; }

        if (mediaPlayer != null)
        {
            mediaPlayer.Control.Pause();
        }
        playBtn.gameObject.SetActive(true);
        playBtnSm.gameObject.SetActive(true);
        pauseBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// 重播视频
    /// </summary>
    void RewindVedio()
    {
        if (isNoVedio) { return; }

        if (mediaPlayer != null)
        {
            mediaPlayer.Control.Rewind();
            mediaPlayer.Control.Play();
        }
        playBtn.gameObject.SetActive(false);
        playBtnSm.gameObject.SetActive(false);
        pauseBtn.gameObject.SetActive(true);
    }

    /// <summary>
    /// 关闭视频界面
    /// </summary>
    void CloseVedio()
    {
        StopVedio();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 视频界面最大化最小化
    /// </summary>
    void ClickMaxBtn()
    {
        if (isNoVedio) { return; }

        // Maximizing moves the video rect under vedioRectMaxParent as its last child, so it draws
        // above its siblings. Zeroing both offsets makes the rect span its anchors in the new
        // parent, and resetting the scale undoes any scale change SetParent made while keeping the
        // world transform.
        if (!isMax)
        {
            isMax = true;
            avProVedioRect.SetParent(vedioRectMaxParent);
            avProVedioRect.SetAsLastSibling();
            avProVedioRect.offsetMin = Vector2.zero;
            avProVedioRect.offsetMax = Vector2.zero;
            avProVedioRect.localScale = Vector3.one;
            maxBtn.gameObject.SetActive(false);
            minBtn.gameObject.SetActive(true);
            fullScreenMask.SetActive(true);
            minBtnBig.gameObject.SetActive(true);
        }
        else
        {
            isMax = false;
            avProVedioRect.SetParent(transform);
            avProVedioRect.SetAsFirstSibling();
            avProVedioRect.offsetMin = Vector2.zero;
            avProVedioRect.offsetMax = Vector2.zero;
            avProVedioRect.localScale = Vector3.one;
            maxBtn.gameObject.SetActive(true);
            minBtn.gameObject.SetActive(false);
            fullScreenMask.SetActive(false);
            minBtnBig.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 视频全屏
    /// </summary>
    void ClickFullScreen()
    {
        // Toggles only the control layer: when it is hidden, it is shown for three seconds; when
        // it is shown, that timer is cancelled and the layer hides at once.
        if (!elementParent.activeSelf)
        {
            showElementCoroutine = StartCoroutine(ShowElement());
        }
        else
        {
            if (showElementCoroutine != null) { this.StopCoroutine(showElementCoroutine); }
            elementParent.SetActive(false);
        }
    }

    /// <summary>
    /// 改变视频滑动条
    /// </summary>
    public void OnVideoSeekSlider()
    {
        if (isNoVedio) { return; }

        // Seeks in milliseconds: a slider at 0.5 on a 120000 ms clip seeks to 60000 ms.
        if (mediaPlayer && process && process.value != setVideoSeekSliderValue)
        {
            mediaPlayer.Control.Seek(process.value * mediaPlayer.Info.GetDurationMs());
        }
    }

    public void OnVideoSliderDown()
    {
        if (isNoVedio) { return; }

        if (mediaPlayer)
        {
            isPlayingOnScrub = mediaPlayer.Control.IsPlaying();
            if (isPlayingOnScrub)
            {
                mediaPlayer.Control.Pause();
            }
            // Seeks to the pressed point at once and cancels any pending hide, so the controls
            // stay up during the drag.
            OnVideoSeekSlider(); if (showElementCoroutine != null) { StopCoroutine(showElementCoroutine); }
        }

    }

    /// <summary>
    /// Does nothing unless the press interrupted playback, so releasing the slider on a paused
    /// video neither plays nor shows the controls.
    /// </summary>
    public void OnVideoSliderUp()
    {
        if (isNoVedio) { return; }

        if (mediaPlayer && isPlayingOnScrub)
        {
            mediaPlayer.Control.Play();
            isPlayingOnScrub = false;
            showElementCoroutine = StartCoroutine(ShowElement());
        }
    }

    IEnumerator ShowElement()
    {
        elementParent.SetActive(true);
        yield return new WaitForSeconds(3f);
        elementParent.SetActive(false);
    }

    /// <summary>
    /// Puts the panel in the no-video state without loading anything: playback handlers stop
    /// responding and the play buttons show, while the no-video prompt stays hidden.
    /// </summary>
    public void RefreshVedio()
    {
        isNoVedio = true;
        noVedioPrompt.SetActive(false);
        playBtn.gameObject.SetActive(true);
        playBtnSm.gameObject.SetActive(true);
        pauseBtn.gameObject.SetActive(false);
        fullScreenMask.SetActive(false);
    }
    

    public void LoadVedio(string vedioUrl)
    {
        // Only an exact empty string shows the prompt; a null URL is not equal to string.Empty, so
        // it goes to the open branch.
        if (vedioUrl != string.Empty)
        {
            isNoVedio = false;
            noVedioPrompt.SetActive(false);
            mediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, vedioUrl, false);
            InitVedio(); 
        }
        else
        {
            isNoVedio = true;
            noVedioPrompt.SetActive(true);
        }
    }

    /// <summary>
    /// Stops and rewinds to 0 without hiding the panel. InitVedio has no isNoVedio check, so the
    /// seek runs even when StopVedio returned early.
    /// </summary>
    public void ExternalClose()
    {
        StopVedio();
        InitVedio();
    }
}

/*
 * Shows a share panel with two targets and a cancel button. Either target first downloads the
 * UrlHelper.TouXiang_04 image as bytes through HttpHelper.GetTexture. It then passes those bytes
 * as the thumbnail to WXManager.ShareWebPage with a fixed title and description, and closes the
 * panel.
 */
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.UI;

public class WXShareView : View
{
    #region 组件声明
    [SerializeField] Button sessionBtn;
    [SerializeField] Button timelineBtn;
    [SerializeField] Button cancelBtn;
    [SerializeField] TextExtra[] texts;
    #endregion

    #region 继承方法
    protected override void Awake()
    {
        base.Awake();

        sessionBtn.onClick.AddListener(ClickSessionBtn);
        timelineBtn.onClick.AddListener(ClickTimelineBtn);
        cancelBtn.onClick.AddListener(ClickCancelBtn);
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

    protected override void Refresh()
    {
        #region 加载文本
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].text.font = fonts[LanguageSettings.CurrentLanguage];
            texts[i].text.text = LanguageSettings.GetText(texts[i].text.name);
            texts[i].text.fontSize = texts[i].fontSize[LanguageSettings.CurrentLanguage];
        }
        #endregion

        // Moves the panel to the end of its parent's children so that it draws over its siblings.
        transform.SetAsLastSibling();
    }

    /// <summary>
    /// Uses Close instead of CloseView, so the view stack is left as it was and its top page stays
    /// in place.
    /// </summary>
    protected override void GoBack()
    {
        Close();
    }
    #endregion

    #region 自定义方法
    private void ClickSessionBtn()
    {
        // 分享给朋友，图片是必需的，图片不能太大，最好不要超过32K
        StartCoroutine(HttpHelper.GetTexture(UrlHelper.TouXiang_04, ShareSession));
    }

    // 分享到朋友圈，图片是必需的，图片不能太大，最好不要超过32K
    private void ClickTimelineBtn()
    {
        StartCoroutine(HttpHelper.GetTexture(UrlHelper.TouXiang_04, ShareTimeline));
    }

    private void ClickCancelBtn()
    {
        GoBack();
    }

    private void ShareSession(byte[] thumb)
    {
        WXManager.Instance.ShareWebPage(ShareManager.WXScene.Session, UrlHelper.WXShareWebPage, "学懂汉字精品课程", "学懂汉字,爱上学中文", thumb);

        // The panel closes right after the share is handed to WXManager, without waiting for any
        // result.
        GoBack();
    }

    private void ShareTimeline(byte[] thumb)
    {
        WXManager.Instance.ShareWebPage(ShareManager.WXScene.Timeline, UrlHelper.WXShareWebPage, "学懂汉字精品课程", "学懂汉字,爱上学中文", thumb);

        GoBack();
    }
    #endregion
}

/*
 * Lets the user pick one of four preset avatar images and saves the choice both locally and on the
 * server. Refresh reads the current user record from DBHelper, chosen by login type, and turns on
 * the toggle whose URL equals its Status. Confirm writes the chosen URL into the local tables,
 * then runs a chain of coroutines: post the new URL, download that image once the server replies,
 * store the sprite in UserHelper.CurrentHeadImg and close the view.
 */
using UnityEngine;
using UnityEngine.UI;

public class PersonalAvatarView : View
{
    [SerializeField]
    private Button returnBtn;
    [SerializeField]
    private Toggle avatarToggle01;
    [SerializeField]
    private Toggle avatarToggle02;
    [SerializeField]
    private Toggle avatarToggle03;
    [SerializeField]
    private Toggle avatarToggle04;
    [SerializeField]
    private Button confirmBtn;

    [SerializeField]
    private TextExtra[] texts;

    protected override void Awake()
    {
        base.Awake();
        returnBtn.onClick.AddListener(ClickReturnBtn);
        confirmBtn.onClick.AddListener(ClickConfirmBtn);
    }

    /// <summary>
    /// isRefresh is ignored here, so every open rereads the stored avatar.
    /// </summary>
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
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].text.font = fonts[LanguageSettings.CurrentLanguage];
            texts[i].text.text = LanguageSettings.GetText(texts[i].text.name);
            texts[i].text.fontSize = texts[i].fontSize[LanguageSettings.CurrentLanguage];
        }

        // All toggles are turned off first so only the stored avatar ends up selected; if Status
        // equals none of the four URLs, every toggle stays off.
        avatarToggle01.isOn = false;
        avatarToggle02.isOn = false;
        avatarToggle03.isOn = false;
        avatarToggle04.isOn = false;

        // A login type other than Phone or WeChat leaves user null, which is handled the same way
        // as a missing record.
        User user = null;
        if (UserHelper.LoginType == LoginTypeStr.Phone)
        {
            user = DBHelper.DynamicQuery<User>(4);
        }
        else if (UserHelper.LoginType == LoginTypeStr.WeChat)
        {
            user = DBHelper.DynamicQuery<User>(21);
        }

        if (user != null)
        {
            if (user.Status.Equals(UrlHelper.TouXiang_01))
            {
                avatarToggle01.isOn = true;
            }
            else if (user.Status.Equals(UrlHelper.TouXiang_02))
            {
                avatarToggle02.isOn = true;
            }
            else if (user.Status.Equals(UrlHelper.TouXiang_03))
            {
                avatarToggle03.isOn = true;
            }
            else if (user.Status.Equals(UrlHelper.TouXiang_04))
            {
                avatarToggle04.isOn = true;
            }
        }
        else
        {
            // No record means no stored choice, so the first preset is shown selected as the
            // default.
            avatarToggle01.isOn = true;
        }
    }

    protected override void GoBack()
    {
        CloseView();
    }

    private void ClickReturnBtn()
    {
        GoBack();
    }

    private void ClickConfirmBtn()
    {
        // Toggles are checked in order 01 to 04 and only the first one that is on gets saved; with
        // none on, nothing is written and the view stays open.
        if (avatarToggle01.isOn)
        {
            if (UserHelper.LoginType == LoginTypeStr.Phone)
            {
                // 手机登录
                DBHelper.ModifyUserTable(4, UrlHelper.TouXiang_01);   // 修改UserInfo表中的头像url
            }
            else if (UserHelper.LoginType == LoginTypeStr.WeChat)
            {
                // 伪微信登录
                DBHelper.ModifyUserTable(19, "1");    // 设置用户微信登录状态表中的IsEdit为1
                DBHelper.ModifyUserTable(21, UrlHelper.TouXiang_01);   // 修改UserWechatLogin表中的头像url
            }

            // The local tables are written before the network call, so they already hold the new
            // URL whether or not the server request succeeds.
            SetAvatarFromWeb(UrlHelper.TouXiang_01);
        }
        else if (avatarToggle02.isOn)
        {
            if (UserHelper.LoginType == LoginTypeStr.Phone)
            {
                // 手机登录
                DBHelper.ModifyUserTable(4, UrlHelper.TouXiang_02);   // 修改UserInfo表中的头像url
            }
            else if (UserHelper.LoginType == LoginTypeStr.WeChat)
            {
                // 伪微信登录
                DBHelper.ModifyUserTable(19, "1");    // 设置用户微信登录状态表中的IsEdit为1
                DBHelper.ModifyUserTable(21, UrlHelper.TouXiang_02);   // 修改UserWechatLogin表中的头像url
            }

            SetAvatarFromWeb(UrlHelper.TouXiang_02);
        }
        else if (avatarToggle03.isOn)
        {
            if (UserHelper.LoginType == LoginTypeStr.Phone)
            {
                // 手机登录
                DBHelper.ModifyUserTable(4, UrlHelper.TouXiang_03);   // 修改UserInfo表中的头像url
            }
            else if (UserHelper.LoginType == LoginTypeStr.WeChat)
            {
                // 伪微信登录
                DBHelper.ModifyUserTable(19, "1");    // 设置用户微信登录状态表中的IsEdit为1
                DBHelper.ModifyUserTable(21, UrlHelper.TouXiang_03);   // 修改UserWechatLogin表中的头像url
            }

            SetAvatarFromWeb(UrlHelper.TouXiang_03);
        }
        else if (avatarToggle04.isOn)
        {
            if (UserHelper.LoginType == LoginTypeStr.Phone)
            {
                // 手机登录
                DBHelper.ModifyUserTable(4, UrlHelper.TouXiang_04);   // 修改UserInfo表中的头像url
            }
            else if (UserHelper.LoginType == LoginTypeStr.WeChat)
            {
                // 伪微信登录
                DBHelper.ModifyUserTable(19, "1");    // 设置用户微信登录状态表中的IsEdit为1
                DBHelper.ModifyUserTable(21, UrlHelper.TouXiang_04);   // 修改UserWechatLogin表中的头像url
            }

            SetAvatarFromWeb(UrlHelper.TouXiang_04);
        }
    }

    private void SetAvatarFromWeb(string imgUrl)
    {
        // HeadImgUrl is set before the request because ResponseCallback reads it, not the server
        // reply, to know which image to download.
        UserHelper.HeadImgUrl = imgUrl;
        PostDataHelper.GenerateUpdateHeadImg(UserHelper.UserID, imgUrl);
        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.UpdateHeadImg, UrlHelper.UpdateHeadImg, ResponseCallback));
    }

    private void ResponseCallback(string msg)
    {
        // The reply text is not inspected; the image is fetched whatever the server answered.
        StartCoroutine(HttpHelper.GetSprite(UserHelper.HeadImgUrl, CacheCurrentHeadImg));
    }

    private void CacheCurrentHeadImg(Sprite sprite)
    {
        UserHelper.CurrentHeadImg = sprite;
        // The view closes only after the sprite arrives, so PersonalInfo and PersonalCenterView,
        // which copy UserHelper.CurrentHeadImg in Refresh, get the new image the next time they
        // refresh.
        GoBack();
    }
}

/*
 * Shows the logged-in user's avatar, nickname and phone from UserHelper, and opens the profile,
 * contact, policy and about pages on the view stack. The policy and about buttons first store a
 * request body through PostDataHelper.GenerateSetUpInfo, so the page they open can post it when it
 * loads. Logout clears the user through UserHelper.Logout and then closes this view.
 */
using UnityEngine;
using UnityEngine.UI;

public class PersonalCenterView : View
{
    [SerializeField]
    private Button returnBtn;
    [SerializeField]
    private Image avatarImg;
    [SerializeField]
    private Text nickName;
    [SerializeField]
    private Text phone;
    [SerializeField]
    private Button avatarBtn;
    [SerializeField]
    private Button callBtn;
    [SerializeField]
    private Button policyBtn;
    [SerializeField]
    private Button aboutUsBtn;
    [SerializeField]
    private Button logoutBtn;

    [SerializeField]
    private TextExtra[] texts;

    protected override void Awake()
    {
        base.Awake();
        returnBtn.onClick.AddListener(ClickReturnBtn);
        avatarBtn.onClick.AddListener(ClickAvatarBtn);
        callBtn.onClick.AddListener(ClickCallBtn);
        policyBtn.onClick.AddListener(ClickPolicyBtn);
        aboutUsBtn.onClick.AddListener(ClickAboutUsBtn);
        logoutBtn.onClick.AddListener(ClickLogoutBtn);
    }

    /// <summary>
    /// isRefresh is ignored, so each open copies the current UserHelper values again, including an
    /// avatar changed in PersonalAvatarView.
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

        // These are copies taken at refresh time; later changes to UserHelper only show after the
        // next Open.
        avatarImg.sprite = UserHelper.CurrentHeadImg;
        nickName.text = UserHelper.NickName;
        phone.text = UserHelper.Phone;
    }

    protected override void GoBack()
    {
        CloseView();
    }

    private void ClickReturnBtn()
    {
        GoBack();
    }

    private void ClickAvatarBtn()
    {
        OpenViewInStack(ViewIndex.PersonalInfo);
    }

    private void ClickCallBtn()
    {
        OpenViewInStack(ViewIndex.Phone);
    }

    private void ClickPolicyBtn()
    {
        // GenerateSetUpInfo runs before the view opens so its request body is already in place
        // when that view posts it; the same call with "4" comes before the About Us page.
        PostDataHelper.GenerateSetUpInfo("1");

        OpenViewInStack(ViewIndex.Service);
    }

    private void ClickAboutUsBtn()
    {
        PostDataHelper.GenerateSetUpInfo("4");

        OpenViewInStack(ViewIndex.AboutUs);
    }

    private void ClickLogoutBtn()
    {
        UserHelper.Logout();
        GoBack();
    }

    /// <summary>
    /// Maps the values "1" to "4" onto the prefabs touxiang_01 to touxiang_04 under Resources and
    /// uses the sprite of each prefab's Image; any other value, null included, gets touxiang_01.
    /// </summary>
    private void SetAvatar(string img)
    {
        switch (img)
        {
            case "1":
                {
                    avatarImg.sprite = (Resources.Load("touxiang_01") as GameObject).GetComponent<Image>().sprite;
                }
                break;
            case "2":
                {
                    avatarImg.sprite = (Resources.Load("touxiang_02") as GameObject).GetComponent<Image>().sprite;
                }
                break;
            case "3":
                {
                    avatarImg.sprite = (Resources.Load("touxiang_03") as GameObject).GetComponent<Image>().sprite;
                }
                break;
            case "4":
                {
                    avatarImg.sprite = (Resources.Load("touxiang_04") as GameObject).GetComponent<Image>().sprite;
                }
                break;
            default:
                {
                    // 默认头像
                    avatarImg.sprite = (Resources.Load("touxiang_01") as GameObject).GetComponent<Image>().sprite;
                }
                break;
        }
    }
}

/*
 * Runs the sound settings page: two on/off switches, each drawn as paired button and background
 * objects, plus two sliders. On Awake it wires the controls and, through InitAudioSetting, loads
 * user table rows 6 to 9 into UserHelper. Refresh then draws the switches and sliders from
 * UserHelper. Every change writes the new value both to its row and to UserHelper, and the music
 * controls also act on the background AudioSource.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingView : View
{
    #region 组件声明
    [SerializeField] Button returnBtn;
    [SerializeField] GameObject volumeOpenBtn;
    [SerializeField] GameObject volumeOpenBg;
    [SerializeField] GameObject volumeCloseBtn;
    [SerializeField] GameObject volumeCloseBg;
    [SerializeField] GameObject musicOpenBtn;
    [SerializeField] GameObject musicOpenBg;
    [SerializeField] GameObject musicCloseBtn;
    [SerializeField] GameObject musicCloseBg;
    [SerializeField] Slider volumnSlider;
    [SerializeField] Slider musicSlider;
    [SerializeField] TextExtra[] texts;
    #endregion

    #region 继承方法
    protected override void Awake()
    {
        base.Awake();

        returnBtn.onClick.AddListener(ClickReturnBtn);
        volumeOpenBtn.GetComponent<Button>().onClick.AddListener(ClickVolumeOpenBtn);
        volumeCloseBtn.GetComponent<Button>().onClick.AddListener(ClickVolumeCloseBtn);
        musicOpenBtn.GetComponent<Button>().onClick.AddListener(ClickMusicOpenBtn);
        musicCloseBtn.GetComponent<Button>().onClick.AddListener(ClickMusicCloseBtn);
        volumnSlider.onValueChanged.AddListener(VolumnValueChanged);
        musicSlider.onValueChanged.AddListener(MusicValueChanged);
        InitAudioSetting();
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

        #region 初始化音量/音效
        // Only one of each open/close pair is active at a time, and the open pair is the one shown
        // while the flag is on.
        if (UserHelper.VolumnStatus)
        {
            volumeOpenBtn.SetActive(true);
            volumeOpenBg.SetActive(true);
            volumeCloseBtn.SetActive(false);
            volumeCloseBg.SetActive(false);
        }
        else
        {
            volumeOpenBtn.SetActive(false);
            volumeOpenBg.SetActive(false);
            volumeCloseBtn.SetActive(true);
            volumeCloseBg.SetActive(true);
        }

        if (UserHelper.MusicStatus)
        {
            musicOpenBtn.SetActive(true);
            musicOpenBg.SetActive(true);
            musicCloseBtn.SetActive(false);
            musicCloseBg.SetActive(false);
        }
        else
        {
            musicOpenBtn.SetActive(false);
            musicOpenBg.SetActive(false);
            musicCloseBtn.SetActive(true);
            musicCloseBg.SetActive(true);
        }

        // Assigning a different value to a slider raises onValueChanged, so these lines also write
        // the value back through the handlers below.
        volumnSlider.value = UserHelper.VolumnValue;
        musicSlider.value = UserHelper.MusicValue;
        #endregion
    }

    protected override void GoBack()
    {
        CloseView();
    }
    #endregion

    #region 自定义方法
    private void ClickReturnBtn()
    {
        GoBack();
    }

    /// <summary>
    /// The open button is what shows while sound is on, so clicking it switches to the off state
    /// and row 6 gets "0". Only the stored flag changes here; no audio source is touched.
    /// </summary>
    private void ClickVolumeOpenBtn()
    {
        volumeOpenBtn.SetActive(false);
        volumeOpenBg.SetActive(false);
        volumeCloseBtn.SetActive(true);
        volumeCloseBg.SetActive(true);
        DBHelper.ModifyUserTable(6, "0");
        UserHelper.VolumnStatus = false;
    }

    private void ClickVolumeCloseBtn()
    {
        volumeOpenBtn.SetActive(true);
        volumeOpenBg.SetActive(true);
        volumeCloseBtn.SetActive(false);
        volumeCloseBg.SetActive(false);
        DBHelper.ModifyUserTable(6, "1");
        UserHelper.VolumnStatus = true;
    }

    /// <summary>
    /// Does the same for music with row 8, and also mutes the background source at once.
    /// ClickMusicCloseBtn undoes all three steps.
    /// </summary>
    private void ClickMusicOpenBtn()
    {
        musicOpenBtn.SetActive(false);
        musicOpenBg.SetActive(false);
        musicCloseBtn.SetActive(true);
        musicCloseBg.SetActive(true);
        DBHelper.ModifyUserTable(8, "0");
        UserHelper.MusicStatus = false;

        AudioManager.Instance.bgAudioSource.mute = true;
    }

    private void ClickMusicCloseBtn()
    {
        musicOpenBtn.SetActive(true);
        musicOpenBg.SetActive(true);
        musicCloseBtn.SetActive(false);
        musicCloseBg.SetActive(false);
        DBHelper.ModifyUserTable(8, "1");
        UserHelper.MusicStatus = true;

        AudioManager.Instance.bgAudioSource.mute = false;
    }

    /// <summary>
    /// The value is stored with one decimal place, so 0.43 is saved as "0.4" and 1 as "1".
    /// InitAudioSetting reads that text back with Convert.ToSingle on the next launch, while
    /// UserHelper keeps the full value for this run.
    /// </summary>
    private void VolumnValueChanged(float value)
    {
        DBHelper.ModifyUserTable(7, value.ToString("0.#"));
        UserHelper.VolumnValue = value;
    }

    /// <summary>
    /// Also sets the background volume directly, which VolumnValueChanged does not do for any
    /// source.
    /// </summary>
    private void MusicValueChanged(float value)
    {
        DBHelper.ModifyUserTable(9, value.ToString("0.#"));
        UserHelper.MusicValue = value;

        AudioManager.Instance.bgAudioSource.volume = value;
    }

    /// <summary>
    /// Runs once from Awake, before any Refresh. Rows 6 and 8 act as markers: when a query for one
    /// returns null, that row and its value row are seeded with "1", so on a first run both
    /// switches are on at value 1. The reads that follow then expect all four rows to be present.
    /// </summary>
    private void InitAudioSetting()
    {
        #region 数据库配置
        if (DBHelper.DynamicQuery<User>(string.Format("select * from user where id = {0}", 6)) == null)
        {
            DBHelper.ModifyUserTable(6, "1");
            DBHelper.ModifyUserTable(7, "1");
        }

        if (DBHelper.DynamicQuery<User>(string.Format("select * from user where id = {0}", 8)) == null)
        {
            DBHelper.ModifyUserTable(8, "1");
            DBHelper.ModifyUserTable(9, "1");
        }
        #endregion

        #region 成员配置
        // Any status text other than "1", such as "0", counts as off.
        if (DBHelper.DynamicQuery<User>(string.Format("select * from user where id = {0}", 6)).Status == "1")
        {
            UserHelper.VolumnStatus = true;
        }
        else
        {
            UserHelper.VolumnStatus = false;
        }

        UserHelper.VolumnValue = System.Convert.ToSingle(DBHelper.DynamicQuery<User>(string.Format("select * from user where id = {0}", 7)).Status);

        if (DBHelper.DynamicQuery<User>(string.Format("select * from user where id = {0}", 8)).Status == "1")
        {
            UserHelper.MusicStatus = true;
        }
        else
        {
            UserHelper.MusicStatus = false;
        }

        UserHelper.MusicValue = System.Convert.ToSingle(DBHelper.DynamicQuery<User>(string.Format("select * from user where id = {0}", 9)).Status);
        #endregion
    }
    #endregion
}

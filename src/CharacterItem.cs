/*
 * Shows one dictionary character with its explanation, picked by the current language. The font
 * size depends on how many '-'-separated parts the character text has. A click passes the entry's
 * Id to GenerateZiKuInfo and opens FontDetail.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterItem : MonoBehaviour
{
    private Button chaBtn;

    [SerializeField]
    private Text characterText;

    [SerializeField]
    private Text commentText;

    private ZiKuData data;

    void Awake()
    {
        chaBtn = GetComponent<Button>();

        chaBtn.onClick.AddListener(ClickChaBtn);
    }

    private void ClickChaBtn()
    {
        // Uses the data stored by Set, so Set must run before the button can be clicked.
        PostDataHelper.GenerateZiKuInfo(data.Id);
        View.OpenViewInStack(ViewIndex.FontDetail);
    }

    public void Set(ZiKuData data)
    {
        this.data = data;

        string characterString = string.Empty;
        string commentString = string.Empty;
        int textLength = 1;
        switch (LanguageSettings.CurrentLanguage)
        {
            case Language.CHINESE_SIMPLIFIED:
                characterString = data.JianTiZi;
                commentString = data.JParaphrase;
                break;
            // English shows the traditional form with the simplified explanation.
            case Language.ENGLISH:
                characterString = data.FanTiZi;
                commentString = data.JParaphrase;
                break;
            case Language.CHINESE_TRADITIONAL:
                characterString = data.FanTiZi;
                commentString = data.FParaphrase;
                break;
        }
        if (!string.IsNullOrEmpty(characterString))
        {
            // Text without '-' counts as 1 part. For example, "A-B" splits into 2 parts.
            textLength = characterString.Split('-').Length;
        }
        

        characterText.text = characterString;

        commentText.text = commentString;

        characterText.fontSize = CalculateFontSize(textLength);
    }

    /// <summary>
    /// Maps the part count to a size: 1 gives 200, 2 gives 130, and 3 or more give 90. For example,
    /// "A-B" gets 130.
    /// </summary>
    private int CalculateFontSize(int count)
    {
        int fontSize = 200;

        switch (count)
        {
            case 1:
                fontSize = 200;
                break;
            case 2:
                fontSize = 130;
                break;
            case 3:
                fontSize = 90;
                break;
            default:
                fontSize = 90;
                break;
        }

        return fontSize;
    }
}

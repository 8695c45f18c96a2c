/*
 * Shows a modal message whose text is whatever PromptHelper.Msg holds when the view opens, and
 * closes when its button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class PromptView : View
{
    [SerializeField]
    private Button confirmBtn;
    [SerializeField]
    private Text prompt;

    [SerializeField]
    private TextExtra[] texts;

    protected override void Awake()
    {
        base.Awake();
        confirmBtn.onClick.AddListener(ClickConfirmBtn);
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
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].text.font = fonts[LanguageSettings.CurrentLanguage];
            texts[i].text.text = LanguageSettings.GetText(texts[i].text.name);
            texts[i].text.fontSize = texts[i].fontSize[LanguageSettings.CurrentLanguage];
        }

        prompt.font = fonts[LanguageSettings.CurrentLanguage];
        // PromptHelper.Msg is read once per open, so callers must set it before opening; changing
        // it later does not update a prompt that is already showing.
        prompt.text = PromptHelper.Msg;
    }

    protected override void GoBack()
    {
        CloseView();
    }

    private void ClickConfirmBtn()
    {
        GoBack();
    }
}

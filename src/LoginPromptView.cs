/*
 * Small overlay asking a signed-out user to log in, opened outside the view stack, as the home
 * screen does. The return button only closes it, while the login button closes it and then pushes
 * the Login view onto the stack.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class LoginPromptView : View
{
    [SerializeField]
    private Button returnBtn;
    [SerializeField]
    private Button goLoginBtn;

    [SerializeField]
    private TextExtra[] texts;

    protected override void Awake()
    {
        base.Awake();

        returnBtn.onClick.AddListener(ClickReturnBtn);
        goLoginBtn.onClick.AddListener(ClickGoLoginBtn);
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
        // Moving to the last sibling makes Unity UI draw this prompt above the other views under
        // the same parent.
        transform.SetAsLastSibling();
    }

    protected override void GoBack()
    {
        View.CloseView();
    }

    private void ClickReturnBtn()
    {
        View.CloseViewNoStack(ViewIndex.LoginPrompt);
    }

    private void ClickGoLoginBtn()
    {
        View.CloseViewNoStack(ViewIndex.LoginPrompt);
        View.OpenViewInStack(ViewIndex.Login);
    }
}

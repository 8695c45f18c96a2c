/*
 * Calls View's stack methods directly and checks which pages App.Shows reports. Before a close,
 * Home's nickName is blanked. If it is back to "游客" after the close, Home was refreshed; if it is
 * still empty, no refresh ran.
 */
using UnityEngine;
using Xunit;

/// <summary>View's page stack, on the scene's own pages.</summary>
public class PageStackTests
{
    [Fact]
    public void OpenAndCloseInStackShowTheTopPageAndRefreshHomeAfterTheLast()
    {
        App.StartHome();
        View.OpenViewInStack(ViewIndex.Setting);
        View.OpenViewInStack(ViewIndex.Login);
        // Login is opened twice, yet one CloseView brings Setting back. A repeated open therefore
        // adds no second stack entry.
        View.OpenViewInStack(ViewIndex.Login);
        Assert.False(App.Shows(ViewIndex.Setting));
        Assert.True(App.Shows(ViewIndex.Login));

        // The nickname stays blank while pages remain on the stack, and is reset only once the
        // last page closes.
        App.Get<UnityEngine.UI.Text>("Home/nickName").text = "";
        View.CloseView();
        Assert.True(App.Shows(ViewIndex.Setting));
        Assert.False(App.Shows(ViewIndex.Login));
        Assert.Equal("", App.Get<UnityEngine.UI.Text>("Home/nickName").text);

        View.CloseView();
        Assert.False(App.Shows(ViewIndex.Setting));
        Assert.Equal("游客", App.Get<UnityEngine.UI.Text>("Home/nickName").text);
    }

    [Fact]
    public void CloseAllViewSkipsTheRefreshThatCloseAllViewInStackRuns()
    {
        App.StartHome();
        View.OpenViewInStack(ViewIndex.Setting);
        View.OpenViewInStack(ViewIndex.Register);
        App.Get<UnityEngine.UI.Text>("Home/nickName").text = "";
        // CloseAllView shuts both pages but leaves the blanked nickname alone. The nickname is
        // still empty going into the CloseAllViewInStack check, where it is reset.
        View.CloseAllView();
        Assert.False(App.Shows(ViewIndex.Setting) || App.Shows(ViewIndex.Register));
        Assert.Equal("", App.Get<UnityEngine.UI.Text>("Home/nickName").text);

        View.OpenViewInStack(ViewIndex.Setting);
        View.OpenViewInStack(ViewIndex.Register);
        View.CloseAllViewInStack();
        Assert.False(App.Shows(ViewIndex.Setting) || App.Shows(ViewIndex.Register));
        Assert.Equal("游客", App.Get<UnityEngine.UI.Text>("Home/nickName").text);
    }

    [Fact]
    public void BackViewStepsBackThroughTheTopPageAndNoStackPagesStayOutOfIt()
    {
        App.StartHome();
        // A page opened outside the stack ignores BackView and is closed only by CloseViewNoStack.
        View.OpenViewNoStack(ViewIndex.LoginPrompt);
        View.BackView();
        Assert.True(App.Shows(ViewIndex.LoginPrompt));
        View.CloseViewNoStack(ViewIndex.LoginPrompt);
        Assert.False(App.Shows(ViewIndex.LoginPrompt));

        View.OpenViewInStack(ViewIndex.Setting);
        View.OpenViewInStack(ViewIndex.PersonalCenter);
        View.BackView();
        Assert.True(App.Shows(ViewIndex.Setting));
        Assert.False(App.Shows(ViewIndex.PersonalCenter));
    }
}

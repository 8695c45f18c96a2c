/*
 * Drives the scene through App's scripted actions ("click", "drag", "type", "wait") and checks
 * what the course list, the character library and a character's page show. Shown reads only active
 * Text objects, so each assertion sees just what is on screen at that moment. Each test begins
 * with App.StartHome. The course tests call App.Register first, because a visitor who opens a
 * course gets the sign-in prompt instead of the course page.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Courses, the character library and a character's page, from the course server's replacement.</summary>
public class LearningTests
{
    /// <summary>
    /// Path is "parent/child": it matches objects named after the last segment whose direct parent
    /// is named after the first segment, and any middle segment is ignored. It returns texts in
    /// scene-object order, or an empty array when nothing matches, which the empty-search check
    /// relies on.
    /// </summary>
    static string[] Shown(string path)
    {
        return PlayerLoop.SceneObjects().Where(o => o.activeInHierarchy && o.name == path.Split('/').Last() && o.GetComponent<Text>() != null
            && o.transform.parent.gameObject.name == path.Split('/')[0]).Select(o => o.GetComponent<Text>().text).ToArray();
    }

    [Fact]
    public void EachGradeListsItsCoursesAndWordsAndKeepsItsScrollPosition()
    {
        App.StartHome();
        App.Register();
        // Grades 1 to 5 click courseBtn01 to courseBtn05. The title is taken from index grade - 1.
        // The slider is dragged to "0." + grade before returning, so grade 1 leaves 0.1 and grade
        // 5 leaves 0.5, a distinct value per grade for the checks below.
        for (int grade = 1; grade <= 5; grade++)
        {
            App.Do("click Home/courseBtn0" + grade);
            Assert.Equal(new[] { "一年级", "二年级", "三年级", "四年级", "五年级" }[grade - 1], App.Text("Course/title"));
            Assert.NotEmpty(Shown("CourseItem/courseName"));
            App.Do("drag Course/courseSlider 0." + grade, "click Course/returnBtn");
        }
        App.Do("click Home/courseBtn01");
        Assert.Equal(new[] { "人和口", "山水", "日月" }, Shown("CourseItem/courseName"));
        // The four word slots are joined and then sorted by each word's position in the reference
        // string. The check therefore holds whichever slot a word sits in, and covers ten words
        // across the three courses.
        Assert.Equal(new[] { "人", "口", "手", "山", "水", "火", "木", "日", "月", "天" }, Shown("CourseItem/words0").Concat(Shown("CourseItem/words1")).Concat(Shown("CourseItem/words2")).Concat(Shown("CourseItem/words3")).OrderBy(w => "人口手山水火木日月天".IndexOf(w)));
        // Compared to 3 decimal places. Reopening grade 1 shows the 0.1 left by the loop's first
        // pass, and grade 3 shows 0.3, so each grade keeps its own scroll position.
        Assert.Equal(0.1f, App.Get<Scrollbar>("Course/courseSlider").value, 3);
        App.Do("click Course/returnBtn", "click Home/courseBtn03");
        Assert.Equal(0.3f, App.Get<Scrollbar>("Course/courseSlider").value, 3);

        App.Do("click CourseItem/challengeBtn");
        Assert.Equal("敬请期待", App.Text("FadePrompt/prompt"));
    }

    [Fact]
    public void AVisitorOpeningACourseIsSentToTheSignInPrompt()
    {
        App.StartHome();
        App.Do("click Home/courseBtn02");
        Assert.False(App.Shows(ViewIndex.Course));
        Assert.True(App.Shows(ViewIndex.LoginPrompt));
    }

    [Fact]
    public void TheLibraryListsSearchesCancelsAndPagesUntilThereIsNoMore()
    {
        App.StartHome();
        App.Do("click Home/fontLibBtn");
        // The first page of the library holds 30 characters.
        Assert.Equal(30, Shown("CharacterItem/characterText").Length);
        Assert.Equal("能制造和使用工具的高等动物。", Shown("CharacterItem/commentText")[0]);

        App.Do("type FontLib/searchCondition shui", "click FontLib/searchBtn");
        Assert.Equal(new[] { "水" }, Shown("CharacterItem/characterText"));
        App.Do("type FontLib/searchCondition 龍", "click FontLib/searchBtn");
        Assert.Empty(Shown("CharacterItem/characterText"));
        Assert.True(App.Get<Transform>("FontLib/noDataImage").gameObject.activeSelf);
        App.Do("click FontLib/cancelBtn");
        Assert.Equal(30, Shown("CharacterItem/characterText").Length);

        // Dragging to the bottom loads the next page, bringing the total to 43. The item
        // container's height becomes 15 × 100.
        App.Do("drag FontLib/scrollbar 0");
        Assert.Equal(43, Shown("CharacterItem/characterText").Length);
        Assert.Equal(15 * 100, App.Get<RectTransform>("FontLib/characterItemParent").sizeDelta.y);
        // Scrolling away, waiting past a second and dragging to the bottom again loads nothing.
        // The count stays at 43 and the no-more prompt appears. After another 1.1 s, that prompt
        // is hidden.
        App.Do("drag FontLib/scrollbar 0.5", "wait 1.1", "drag FontLib/scrollbar 0");
        Assert.Equal("没有更多了", App.Text("FontLib/curPrompt/promptText"));
        Assert.Equal(43, Shown("CharacterItem/characterText").Length);
        App.Do("wait 1.1");
        Assert.False(App.Get<Text>("FontLib/curPrompt/promptText").gameObject.activeInHierarchy);
    }

    [Fact]
    public void ACharactersPageShowsItsTextsForTheLanguageAndCountsThePlay()
    {
        // Under the zh_TW locale, searching the simplified 学 finds the character, and its page
        // shows the traditional 學 at font size 150.
        App.StartHome("zh_TW.UTF-8");
        App.Do("click Home/fontLibBtn", "type FontLib/searchCondition 学", "click FontLib/searchBtn", "click CharacterItem");
        Assert.True(App.Shows(ViewIndex.FontDetail));
        Assert.Equal("學", App.Text("FontDetail/hanzi"));
        Assert.Equal(150, App.Get<Text>("FontDetail/hanzi").fontSize);
        Assert.Equal("学生 学习", App.Text("FontDetail/words"));
        string first = App.Text("FontDetail/3600");
        App.Do("click FontDetail/returnBtn", "click CharacterItem");
        // The play-count label splits on a full-width colon, and the number after it is parsed.
        // Reopening the page raises it by one. The parse runs before the StartsWith check, so a
        // label without that colon fails with an index error first.
        int before = int.Parse(first.Split('：')[1]), after = int.Parse(App.Text("FontDetail/3600").Split('：')[1]);
        Assert.Equal(before + 1, after);
        Assert.StartsWith("播放次數：", first);
    }

    [Fact]
    public void ANamePairTakesTheSmallerFontInTheLibraryAndOnItsPage()
    {
        App.StartHome();
        // Searching "-" finds a name pair. It takes font size 130 in the list and 90 on its page,
        // compared with 150 for a single character.
        App.Do("click Home/fontLibBtn", "type FontLib/searchCondition -", "click FontLib/searchBtn");
        Assert.Equal(130, App.Get<Text>("CharacterItem/characterText").fontSize);
        App.Do("click CharacterItem");
        Assert.Equal(90, App.Get<Text>("FontDetail/hanzi").fontSize);
    }
}

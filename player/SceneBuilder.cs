using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using RenderHeads.Media.AVProVideo;
using SimpleSQL;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code the one scene that the scripts expect (Unity's scene file is not written): a
/// canvas holding every page, the managers, the two databases, and the lists' prefabs beside the
/// scene. Each serialized reference gets an object of its type named after its field, as the
/// inspector would hold it.
/// </summary>
public static class SceneBuilder
{
    /// <summary>The pages drawn over the others, in drawing order; the Wait page is drawn first, under all, until a request raises it.</summary>
    static readonly ViewIndex[] Overlays =
    {
        ViewIndex.LoginPrompt, ViewIndex.WXShare, ViewIndex.ChallengePrompt, ViewIndex.Prompt, ViewIndex.FadePrompt
    };

    /// <summary>Prefab fields: the list items that come alive only through Instantiate.</summary>
    static readonly Dictionary<string, Type> Prefabs = new Dictionary<string, Type>
    {
        { "CourseView.courseItem", typeof(CourseItem) },
        { "FontLibView.characterItem", typeof(CharacterItem) },
        { "MessageView.messageItem", typeof(MessageItem) },
        { "WorldChallengeView.challengeItem", typeof(ChallengeItem) },
    };

    /// <summary>Texts whose name is a localisation key read by the code.</summary>
    static readonly Dictionary<string, string> NamedKeys = new Dictionary<string, string>
    {
        { "FontDetailView.playTimes", "3600" },
        { "PhoneView.phone", "3610" },
    };

    static Font[] fonts;

    public static GameObject Canvas { get; private set; }

    /// <summary>Builds the scene and loads it: every Awake, then Start on the first frame.</summary>
    public static void Build()
    {
        PlayerLoop.Reset();
        Application.ResetLogHandlers();
        DG.Tweening.Tweener.Reset();
        View.ViewDic.Clear();
        View.CloseAllView();
        View.refreshAction = null;
        PlayerLoop.Loading = true;

        fonts = new[] { new Font("Font-CN"), new Font("Font-EN"), new Font("Font-TW") };

        Database("StaticDb");
        Database("DynamicDb");
        new GameObject("OutLog").AddComponent<OutLog>();
        var audio = new GameObject("AudioManager");
        audio.AddComponent<AudioSource>().clip = new AudioClip("bg-music");
        audio.AddComponent<AudioManager>().clickBtn = new AudioClip("click");
        new GameObject("AndroidManager").AddComponent<AndroidManager>();
        new GameObject("PayManager").AddComponent<PayManager>();
        new GameObject("WXManager").AddComponent<WXManager>();

        Canvas = new GameObject("Canvas", typeof(RectTransform));
        var pages = typeof(View).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(View)))
            .Select(t => (type: t, index: IndexOf(t)))
            .OrderBy(p => p.index == ViewIndex.Wait ? -2 : Array.IndexOf(Overlays, p.index)).ThenBy(p => p.index);
        foreach (var (type, index) in pages)
        {
            GameObject page = Child(Canvas.transform, index.ToString());
            if (type == typeof(CourseView)) page.AddComponent<CourseAsset>();
            var view = (View)page.AddComponent(type);
            typeof(View).GetField("viewIndex", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(view, index);
            Fill(view);
            // A page's toggles form one group, so that one of them is on at a time.
            Toggle[] toggles = page.transform.Cast<Transform>().Select(c => c.GetComponent<Toggle>()).Where(t => t != null).ToArray();
            if (toggles.Length > 1)
            {
                ToggleGroup group = page.AddComponent<ToggleGroup>();
                foreach (Toggle t in toggles) t.group = group;
            }
            // A page's prompt text sits in its prompt panel, which shows and hides it.
            if (page.transform.Cast<Transform>().FirstOrDefault(c => c.gameObject.name == "curPrompt") is Transform panel)
                page.transform.Cast<Transform>().First(c => c.gameObject.name == "promptText").SetParent(panel);
        }

        for (int i = 1; i <= 4; i++)
        {
            var avatar = new GameObject("touxiang_0" + i, typeof(RectTransform));
            avatar.AddComponent<Image>().sprite = Sprite.Create(new Texture2D(150, 150) { name = "touxiang_0" + i }, new Rect(0, 0, 150, 150), new Vector2(0.5f, 0.5f));
            PlayerLoop.MakePrefab(avatar);
            Resources.Add(avatar.name, avatar);
        }

        new GameObject("GameRoot").AddComponent<GameRoot>();
        PlayerLoop.LoadScene();
    }

    static void Database(string tag)
    {
        var go = new GameObject(tag) { tag = tag };
        go.AddComponent<SimpleSQLManager>().databaseFile = Path.Combine(AppContext.BaseDirectory, "Data", tag + ".sql");
    }

    static ViewIndex IndexOf(Type page)
    {
        string name = page.Name.EndsWith("View") ? page.Name.Substring(0, page.Name.Length - 4) : page.Name;
        return (ViewIndex)Enum.Parse(typeof(ViewIndex), name);
    }

    static GameObject Child(Transform parent, string name)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent);
        return go;
    }

    /// <summary>Fills each serialized reference of a component the way the scene's inspector holds it.</summary>
    static void Fill(MonoBehaviour component)
    {
        Type owner = component.GetType();
        for (Type t = owner; t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                string key = owner.Name + "." + f.Name;
                Transform parent = component.transform;
                object value = null;
                if (f.FieldType == typeof(Font[])) value = fonts;
                else if (f.FieldType == typeof(int) && f.Name == "itemSize") value = 100;
                else if (f.FieldType == typeof(TextExtra)) value = Label(parent, NamedKeys[key]);
                else if (f.FieldType == typeof(TextExtra[]))
                    value = new[] { Label(parent, owner.IsSubclassOf(typeof(View)) ? (3000 + (int)IndexOf(owner) * 10).ToString() : owner == typeof(CourseItem) ? "3500" : "3510") };
                else if (f.FieldType == typeof(Text[])) value = Words(parent, f.Name);
                else if (Prefabs.TryGetValue(key, out Type item)) value = Prefab(item, f.FieldType);
                else if (f.FieldType == typeof(GameObject[])) value = new[] { 0, 1, 2 }.Select(i => Child(parent, f.Name + i)).ToArray();
                else if (f.FieldType == typeof(GameObject)) value = Widget(parent, f.Name);
                else if (typeof(Transform).IsAssignableFrom(f.FieldType)) value = Child(parent, f.Name).transform;
                else if (typeof(Component).IsAssignableFrom(f.FieldType)) value = Component(parent, f.Name, f.FieldType);
                if (value != null) f.SetValue(component, value);
            }
        }
    }

    static TextExtra Label(Transform parent, string key)
    {
        GameObject go = Child(parent, key);
        return new TextExtra { text = go.AddComponent<Text>(), fontSize = new[] { 30, 26, 30 } };
    }

    /// <summary>A course item's words: each Text has one child, the separator after it.</summary>
    static Text[] Words(Transform parent, string name)
    {
        var words = new Text[12];
        for (int i = 0; i < words.Length; i++)
        {
            GameObject go = Child(parent, name + i);
            words[i] = go.AddComponent<Text>();
            Button button = go.AddComponent<Button>();
            go.AddComponent<ButtonItem>();
            Child(go.transform, "separator").AddComponent<Text>().text = "·";
            button.onClick.AddPersistentListener(parent.GetComponent<CourseItem>(), "ClickWord", i);
        }
        return words;
    }

    /// <summary>A plain GameObject; one named as a button holds a Button, the prompt its Text.</summary>
    static GameObject Widget(Transform parent, string name)
    {
        GameObject go = Child(parent, name);
        if (name.EndsWith("Btn"))
        {
            go.AddComponent<Button>();
            go.AddComponent<ButtonItem>();
        }
        else if (name == "prompt") go.AddComponent<Text>();
        return go;
    }

    static Component Component(Transform parent, string name, Type type)
    {
        GameObject go = Child(parent, name);
        Component c = go.AddComponent(type);
        if (type == typeof(Button)) go.AddComponent<ButtonItem>();
        if (c is MonoBehaviour mb && type.Assembly == typeof(View).Assembly) Fill(mb);
        if (c is Slider slider && parent.GetComponent<MonoBehaviour>() is MonoBehaviour video && (video is VedioView || video is VedioControl))
        {
            slider.onValueChanged.AddPersistentListener(video, "OnVideoSeekSlider");
            slider.onPointerDown.AddPersistentListener(video, "OnVideoSliderDown");
            slider.onPointerUp.AddPersistentListener(video, "OnVideoSliderUp");
        }
        if (c is Scrollbar bar && parent.GetComponent<FontLibView>() is FontLibView lib)
            bar.onValueChanged.AddPersistentListener(lib, "RestartRefresh");
        return c;
    }

    static object Prefab(Type item, Type fieldType)
    {
        var go = new GameObject(item.Name, typeof(RectTransform));
        if (item == typeof(CharacterItem)) go.AddComponent<Button>();
        var c = (MonoBehaviour)go.AddComponent(item);
        if (item == typeof(CharacterItem)) go.AddComponent<ButtonItem>();
        PlayerLoop.MakePrefab(go);
        Fill(c);
        return fieldType == typeof(GameObject) ? go : (object)c;
    }
}

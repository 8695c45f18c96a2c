using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the app as the player does (its scene, its loop, its commands) in a fresh data folder,
/// with the app's static state as a new process has it.
/// </summary>
public static class App
{
    static Dictionary<FieldInfo, object> initial;
    static Microsoft.AspNetCore.Builder.WebApplication server;
    static readonly string serverState = Directory.CreateTempSubdirectory("course-server-").FullName;
    static int phones;

    public static string DataPath { get; private set; }

    /// <summary>Starts the app; the same data folder again is the next run on the same phone.</summary>
    public static void Start(string lang = "zh_CN.UTF-8", string dataPath = null)
    {
        var fields = typeof(View).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsLiteral && !f.IsInitOnly);
        if (initial == null) initial = fields.ToDictionary(f => f, f => f.GetValue(null));
        else foreach (var pair in initial) pair.Key.SetValue(null, pair.Value);

        if (server == null) server = CourseServer.Start("http://127.0.0.1:0", serverState);
        Environment.SetEnvironmentVariable("COURSE_SERVER_URL", server.Urls.First());
        DataPath = dataPath ?? Directory.CreateTempSubdirectory("app-").FullName;
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
        Environment.SetEnvironmentVariable("LC_ALL", null);
        Environment.SetEnvironmentVariable("LC_MESSAGES", null);
        Environment.SetEnvironmentVariable("LANG", lang);
        SceneBuilder.Build();
        Program.Settle();
    }

    /// <summary>Starts the app and waits out the splash, so Home shows.</summary>
    public static void StartHome(string lang = "zh_CN.UTF-8", string dataPath = null)
    {
        Start(lang, dataPath);
        Do("wait 9");
    }

    /// <summary>Stops the course server and starts it again on its kept state, as its next run.</summary>
    public static void RestartServer()
    {
        server.StopAsync().GetAwaiter().GetResult();
        server = CourseServer.Start("http://127.0.0.1:0", serverState);
    }

    public static string Do(string command) { return Program.Run(command); }

    public static void Do(params string[] commands) { foreach (string c in commands) Program.Run(c); }

    /// <summary>A phone number that no earlier test has used on the course server.</summary>
    public static string NewPhone() { return "1390000" + (++phones).ToString("0000"); }

    /// <summary>The code that the SMS gateway's stand-in sent while the command ran.</summary>
    public static string Code(string command)
    {
        var m = System.Text.RegularExpressions.Regex.Match(Printed(() => Do(command)), @"code (\d{6})");
        Assert.True(m.Success, "no SMS code was sent");
        return m.Groups[1].Value;
    }

    /// <summary>Registers a new user from Home through the sign-in prompt; returns the phone.</summary>
    public static string Register(string nickname = "小明同学", string password = "abc123")
    {
        string phone = NewPhone();
        Do("click Home/avatarBtn", "click LoginPrompt/goLoginBtn", "click Login/createAccountBtn",
            "type Register/nicknameInput " + nickname, "type Register/phoneInput " + phone);
        string code = Code("click Register/smsBtn");
        Do("type Register/smsInput " + code, "type Register/passwordInput " + password,
            "type Register/confirmPasswordInput " + password, "toggle Register/agreeToggle on", "click Register/confirmBtn");
        return phone;
    }

    /// <summary>Signs in by phone from Home.</summary>
    public static void Login(string phone, string password = "abc123")
    {
        Do("click Home/avatarBtn", "click LoginPrompt/goLoginBtn", "type Login/account " + phone,
            "type Login/password " + password, "click Login/loginBtn");
    }

    public static string Text(string path) { return Get<UnityEngine.UI.Text>(path).text; }

    public static string Screen { get { return Program.Show(); } }

    public static bool Shows(ViewIndex page) { return View.ViewDic[page].gameObject.activeSelf; }

    /// <summary>The component at the path's end; PATH#N takes the N-th of several.</summary>
    public static T Get<T>(string path) where T : Component
    {
        string[] p = path.Split('#');
        var found = PlayerLoop.SceneObjects().Where(o => o.GetComponent<T>() != null && Path(o).EndsWith(p[0])).ToList();
        return found[p.Length > 1 ? int.Parse(p[1]) - 1 : found.Count - 1].GetComponent<T>();
    }

    static string Path(GameObject go)
    {
        string path = go.name;
        for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.gameObject.name + "/" + path;
        return path;
    }

    /// <summary>What the speaker and the log printed while the action ran.</summary>
    public static string Printed(Action action)
    {
        TextWriter old = Console.Out;
        var w = new StringWriter();
        Console.SetOut(w);
        try { action(); }
        finally { Console.SetOut(old); }
        return w.ToString();
    }
}

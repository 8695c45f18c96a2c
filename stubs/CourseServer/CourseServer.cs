// Replacement of the app's course server: ASP.NET Core's own web server on 127.0.0.1, with a
// handler for each address that the app calls, answering in the shapes of the app's RecModel.cs
// from the data in Data/ and its state: the users, orders and play counts, kept between its runs in
// state.json of COURSE_SERVER_STATE_PATH (default ./course-server-state); sessions and SMS codes
// stay in memory. The SMS gateway's stand-in prints each code on the console.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public static class CourseServer
{
    const string Ok = "1001", PwdError = "1002", ParaError = "1003", NotFound = "1004", Registered = "1006",
        PhoneNotRegistered = "1011", TooManySms = "1013", CodeEmpty = "1015", CodeTimeout = "1016", CodeError = "1017",
        UserNotRegister = "1029";
    const string SmsSent = "发送验证码成功，请查看手机短信！";
    static readonly TimeSpan CodeLife = TimeSpan.FromMinutes(5);
    const int SmsPerHour = 5;

    static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, IncludeFields = true };

    class UserRecord
    {
        public string Id, UserName, Pwd, NickName, HeadImg = "", Phone, CreateTime, Identity;
        [System.Text.Json.Serialization.JsonIgnore] public string Session;
    }

    /// <summary>What the server keeps between its runs.</summary>
    class State
    {
        public List<UserRecord> Users = new List<UserRecord>();
        public List<Order> Orders = new List<Order>();
        public Dictionary<string, int> Plays = new Dictionary<string, int>();
    }

    class Order
    {
        public string Id, UserId, Goods, Price, CreateTime;
    }

    static readonly object gate = new object();
    static List<UserRecord> users;
    static List<Order> orders;
    static string stateFile;
    static readonly Dictionary<string, (string code, DateTime issued)> codes = new Dictionary<string, (string, DateTime)>();
    static readonly Dictionary<string, List<DateTime>> smsLog = new Dictionary<string, List<DateTime>>();
    static readonly Random random = new Random();
    static JsonArray characters, courses, messages;
    static JsonObject settings;

    public static void Main(string[] args)
    {
        string url = args.Length > 0 ? args[0] : "http://127.0.0.1:5080";
        WebApplication app = Start(url, Environment.GetEnvironmentVariable("COURSE_SERVER_STATE_PATH") ?? "course-server-state");
        Console.WriteLine("course server on " + string.Join(", ", app.Urls));
        app.WaitForShutdown();
    }

    /// <summary>Starts the server on the address (port 0: a free port) with the state kept in the folder, and returns it running.</summary>
    public static WebApplication Start(string url, string stateFolder)
    {
        string data = Path.Combine(AppContext.BaseDirectory, "Data");
        characters = JsonNode.Parse(File.ReadAllText(Path.Combine(data, "characters.json"))).AsArray();
        courses = JsonNode.Parse(File.ReadAllText(Path.Combine(data, "courses.json"))).AsArray();
        messages = JsonNode.Parse(File.ReadAllText(Path.Combine(data, "messages.json"))).AsArray();
        settings = JsonNode.Parse(File.ReadAllText(Path.Combine(data, "settings.json"))).AsObject();
        Directory.CreateDirectory(stateFolder);
        stateFile = Path.Combine(stateFolder, "state.json");
        State state = File.Exists(stateFile) ? JsonSerializer.Deserialize<State>(File.ReadAllText(stateFile), Json) : new State();
        users = state.Users;
        orders = state.Orders;
        foreach (JsonNode c in characters)
            if (state.Plays.TryGetValue(S(c.AsObject(), "Id"), out int plays)) c["BoFangShuLiang"] = plays;

        WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls(url);
        WebApplication app = builder.Build();
        Map(app, data);
        app.StartAsync().GetAwaiter().GetResult();
        return app;
    }

    /// <summary>Writes the users, orders and play counts after a change.</summary>
    static void Save()
    {
        var state = new State { Users = users, Orders = orders, Plays = characters.ToDictionary(c => S(c.AsObject(), "Id"), c => c["BoFangShuLiang"].GetValue<int>()) };
        File.WriteAllText(stateFile, JsonSerializer.Serialize(state, Json));
    }

    static void Post(WebApplication app, string path, Func<JsonObject, object> handler)
    {
        app.MapPost(path, async (HttpRequest request) =>
        {
            JsonObject body = await JsonNode.ParseAsync(request.Body) as JsonObject ?? new JsonObject();
            lock (gate) return Results.Json(handler(body), Json);
        });
    }

    static string S(JsonObject o, string name) { return o[name]?.GetValue<string>() ?? ""; }

    static void Map(WebApplication app, string data)
    {
        const string Login = "/Api/v1/LoginAndRegist/";
        Post(app, Login + "Getyzm", Getyzm);
        Post(app, Login + "Register", Register);
        Post(app, Login + "Login", SignIn);
        Post(app, Login + "ResetNewPwd", ResetNewPwd);
        Post(app, "/Api/v1/KeCheng/KeChengList", KeChengList);
        Post(app, "/Api/v1/ZiKu/ZiKuList", ZiKuList);
        Post(app, "/Api/v1/ZiKu/ZiKuInfo", b =>
        {
            JsonNode c = characters.FirstOrDefault(x => S(x.AsObject(), "Id") == S(b, "id"));
            return new { Total = c == null ? 0 : 1, Flag = c != null, Message = c == null ? NotFound : Ok, Data = c, StateCode = "" };
        });
        app.MapGet("/api/v1/ZiKu/ZiKuBoFangLiang", (string id) =>
        {
            lock (gate)
            {
                JsonNode c = characters.FirstOrDefault(x => S(x.AsObject(), "Id") == id);
                if (c != null)
                {
                    c["BoFangShuLiang"] = c["BoFangShuLiang"].GetValue<int>() + 1;
                    Save();
                }
                return Results.Json(new { Flag = c != null, Message = c == null ? NotFound : Ok, Data = "", StateCode = "" }, Json);
            }
        });
        Post(app, Login + "LoginFastNew", LoginFastNew);
        Post(app, Login + "BindMobile", BindMobile);
        // Any token equal to "at_" plus the openid passes here, and accounts come from
        // settings.json. WeChat's userinfo endpoint, by contrast, accepts only access tokens it
        // issued.
        app.MapGet("/sns/userinfo", (string access_token, string openid) =>
        {
            JsonNode account = settings["wechatAccounts"].AsArray().FirstOrDefault(a => S(a.AsObject(), "openid") == openid);
            if (account == null || access_token != "at_" + openid) return Results.Json(new { errcode = 40001, errmsg = "invalid credential" });
            return Results.Json(account, Json);
        });
        Post(app, "/Api/v1/User/MessageList", b => MessageList(b, messages));
        Post(app, "/Api/v1/User/OrderMessageList", b => MessageList(b, OrderMessages(S(b, "userId"))));
        app.MapGet("/HTML/index.html", (string yuyan, string userid) => Page(yuyan == "yingwen" ? "Mall" : "商城",
            string.Concat(settings["goods"].AsArray().Select(g => Link("order.html?goods=" + S(g.AsObject(), "id") + "&userid=" + userid + "&yuyan=" + yuyan,
                S(g.AsObject(), string.IsNullOrEmpty(yuyan) ? "jianti" : yuyan) + " ¥" + S(g.AsObject(), "price"))))
            + Link("uniwebview://close", yuyan == "yingwen" ? "Close" : "关闭")));
        app.MapGet("/HTML/order.html", (string goods, string userid, string yuyan) =>
        {
            lock (gate)
            {
                JsonNode g = settings["goods"].AsArray().FirstOrDefault(x => S(x.AsObject(), "id") == goods);
                if (g == null || users.All(u => u.Id != userid)) return Page("!", Link("uniwebview://close", "关闭"));
                var order = new Order { Id = "o" + (orders.Count + 1).ToString("0000"), UserId = userid, Goods = goods, Price = S(g.AsObject(), "price"), CreateTime = Now() };
                orders.Add(order);
                Save();
                return Page(order.Id + " ¥" + order.Price, Link("uniwebview://webCallU3d?orderRecId=" + order.Id + "&paytype=alipay", "支付宝 Alipay")
                    + Link("uniwebview://WXPay?orderRecId=" + order.Id + "&paytype=wxpay", "微信支付 WeChat Pay") + Link("uniwebview://close", "关闭"));
            }
        });
        Post(app, "/Api/v1/Order/OrderPay", OrderPay);
        Post(app, "/Api/v1/Game/GetPumpkin", GetPumpkin);
        app.MapGet("/H5Game/Lang26/", (string courseid, string yuyan) =>
            Page("Lang26 " + courseid, Link("uniwebview://close", yuyan == "yingwen" ? "Close" : "关闭")));
        Post(app, "/Api/v1/SystemSetUps/SystemSetUpInfo", b =>
        {
            JsonNode s = settings["setups"].AsArray().FirstOrDefault(x => S(x.AsObject(), "type") == S(b, "type"));
            return new { Flag = s != null, Message = s == null ? NotFound : Ok, Data = s, StateCode = "" };
        });
        app.MapGet("/Api/v1/User/OfficialPhone", () => Results.Json(new
        {
            Flag = true, Message = Ok, StateCode = "",
            Data = new { Id = "p1", Phone = settings["officialPhone"].GetValue<string>(), CreateTime = "2026-01-01 00:00:00" }
        }, Json));
        Post(app, "/Api/v1/User/UserInfoEdit", b =>
        {
            UserRecord u = Session(b);
            if (u == null) return Reply(ParaError);
            u.NickName = S(b, "nickName");
            u.HeadImg = S(b, "headImg");
            Save();
            return Reply(Ok);
        });
        Post(app, "/Api/v1/User/UpdateHeadImg", b =>
        {
            UserRecord u = users.FirstOrDefault(x => x.Id == S(b, "userId") && x.Session != null);
            if (u == null) return Reply(ParaError);
            u.HeadImg = S(b, "headImg");
            Save();
            return Reply(Ok);
        });
        app.MapGet("/video/{name}", (string name) =>
        {
            string id = name.Split('_')[0];
            JsonNode c = characters.FirstOrDefault(x => S(x.AsObject(), "Id") == id);
            return c == null ? Results.NotFound() : Results.Bytes(BlankMp4(6000 + id.Sum(ch => ch) % 5 * 1000), "video/mp4");
        });
        app.MapGet("/img/{name}", (string name) =>
        {
            string file = Path.Combine(data, "img", Path.GetFileName(name));
            return File.Exists(file) ? Results.File(file, "image/png") : Results.NotFound();
        });
    }

    /// <summary>A blank placeholder clip: ftyp, and moov with an mvhd that holds the duration; no frames.</summary>
    static byte[] BlankMp4(int durationMs)
    {
        var mvhd = new byte[108];
        void Put(int at, uint v) { mvhd[at] = (byte)(v >> 24); mvhd[at + 1] = (byte)(v >> 16); mvhd[at + 2] = (byte)(v >> 8); mvhd[at + 3] = (byte)v; }
        Put(0, 108);
        "mvhd"u8.CopyTo(mvhd.AsSpan(4));
        Put(20, 1000);
        Put(24, (uint)durationMs);
        Put(28, 0x00010000);
        mvhd[32] = 1;
        Put(44, 0x00010000); Put(60, 0x00010000); Put(76, 0x40000000);
        Put(104, 1);
        byte[] ftyp = { 0, 0, 0, 16, (byte)'f', (byte)'t', (byte)'y', (byte)'p', (byte)'i', (byte)'s', (byte)'o', (byte)'m', 0, 0, 2, 0 };
        byte[] moov = new byte[8 + mvhd.Length];
        moov[3] = (byte)moov.Length;
        "moov"u8.CopyTo(moov.AsSpan(4));
        mvhd.CopyTo(moov, 8);
        return ftyp.Concat(moov).ToArray();
    }

    static IResult Page(string title, string body)
    {
        return Results.Content("<html><head><meta charset=\"utf-8\"><title>" + title + "</title></head><body><h1>" + title + "</h1>" + body + "</body></html>", "text/html; charset=utf-8");
    }

    static string Link(string href, string text)
    {
        return "<p><a href=\"" + System.Net.WebUtility.HtmlEncode(href) + "\">" + text + "</a></p>";
    }

    static JsonArray OrderMessages(string userId)
    {
        var list = new JsonArray();
        foreach (Order o in orders.Where(x => x.UserId == userId))
        {
            JsonObject g = settings["goods"].AsArray().First(x => S(x.AsObject(), "id") == o.Goods).AsObject();
            list.Add(new JsonObject
            {
                ["Id"] = o.Id, ["MessagesId"] = o.Id, ["IsRead"] = 0, ["CreateTime"] = o.CreateTime,
                ["Title"] = "订单 " + o.Id + "：" + S(g, "jianti") + " ¥" + o.Price + "，待支付",
                ["FTitle"] = "訂單 " + o.Id + "：" + S(g, "fanti") + " ¥" + o.Price + "，待支付",
                ["YTitle"] = "Order " + o.Id + ": " + S(g, "yingwen") + " ¥" + o.Price + ", unpaid",
                ["Content"] = "", ["FContent"] = "", ["YContent"] = "",
            });
        }
        return list;
    }

    static object OrderPay(JsonObject b)
    {
        Order o = orders.FirstOrDefault(x => x.Id == S(b, "orderRecId"));
        if (o == null) return Reply(NotFound);
        if (S(b, "paytype") == "wxpay")
        {
            var p = new SortedDictionary<string, string>(StringComparer.Ordinal)
            {
                ["appid"] = "wx-app", ["partnerid"] = "1900000109", ["prepayid"] = "wx" + o.Id + o.CreateTime.Replace(" ", "").Replace("-", "").Replace(":", ""),
                ["package"] = "Sign=WXPay", ["noncestr"] = Guid.NewGuid().ToString("N"), ["timestamp"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(),
            };
            string signed = string.Join("&", p.Select(kv => kv.Key + "=" + kv.Value)) + "&key=course-server-key";
            p["sign"] = Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(signed)));
            return new { Total = 1, Flag = true, Message = Ok, Data = p, StateCode = "" };
        }
        // This order string has no sign field and is HTML-encoded. The Alipay SDK instead expects
        // a URL-encoded order string signed on the merchant's server.
        string info = "app_id=course-app&biz_content={\"out_trade_no\":\"" + o.Id + "\",\"total_amount\":\"" + o.Price + "\",\"subject\":\"" + o.Goods + "\"}&method=alipay.trade.app.pay&timestamp=" + o.CreateTime;
        return new { Total = 1, Flag = true, Message = Ok, Data = new { orderinfo = System.Net.WebUtility.HtmlEncode(info) }, StateCode = "" };
    }

    static object GetPumpkin(JsonObject b)
    {
        JsonNode course = courses.FirstOrDefault(c => S(c.AsObject(), "Id") == S(b, "courseId"));
        var words = course == null ? new List<string>() : JsonNode.Parse(S(course.AsObject(), "WordStockJson")).AsArray().Select(w => S(w.AsObject(), "JianTiZi")).ToList();
        if (words.Count == 0) return new { Flag = false, Message = NotFound, Data = (object)null, StateCode = "" };
        var steps = words.Select((w, i) => new { StepId = (i + 1).ToString(), Word = w, AudioUrl = "", GameId = "Lang26", errWord = words.Where(x => x != w).ToList() });
        return new { Flag = true, Message = Ok, Data = steps.ToList(), StateCode = "" };
    }

    static UserRecord ByIdentity(string identity) { return users.FirstOrDefault(u => u.Identity != null && u.Identity == identity); }

    static object LoginFastNew(JsonObject b)
    {
        UserRecord u = ByIdentity(S(b, "identity"));
        if (u == null) return Reply(Ok);
        u.NickName = S(b, "nickName");
        u.HeadImg = S(b, "headImg");
        u.Session = Guid.NewGuid().ToString("N");
        Save();
        return Reply(Ok, UserData(u));
    }

    static object BindMobile(JsonObject b)
    {
        string phone = S(b, "phone");
        string error = CheckCode(phone, "BindMobile", S(b, "yzm"));
        if (error != null) return Reply(error);
        UserRecord u = ByPhone(phone);
        if (u == null)
        {
            u = new UserRecord { Id = "u" + (users.Count + 1).ToString("0000"), UserName = phone, Pwd = "", Phone = phone, CreateTime = Now() };
            users.Add(u);
        }
        u.Identity = S(b, "identity");
        u.NickName = S(b, "nickName");
        u.HeadImg = S(b, "headImg");
        u.Session = Guid.NewGuid().ToString("N");
        Save();
        return Reply(Ok, UserData(u));
    }

    static object Reply(string message, object data = null)
    {
        return new { Flag = message == Ok, Message = message, Data = data, StateCode = "" };
    }

    static string Now() { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); }

    static UserRecord ByPhone(string phone) { return users.FirstOrDefault(u => u.Phone == phone); }

    static UserRecord Session(JsonObject b)
    {
        string id = S(b, "userId"), session = S(b, "lastLoginId");
        return users.FirstOrDefault(u => u.Id == id && u.Session != null && u.Session == session);
    }

    static object Getyzm(JsonObject b)
    {
        string phone = S(b, "userName"), type = S(b, "type");
        if (type == "regist" && ByPhone(phone) != null) return Reply(Registered);
        if (type == "findpwd" && ByPhone(phone) == null) return Reply(PhoneNotRegistered);
        if (!smsLog.TryGetValue(phone, out List<DateTime> sent)) smsLog[phone] = sent = new List<DateTime>();
        sent.RemoveAll(t => DateTime.Now - t > TimeSpan.FromHours(1));
        if (sent.Count >= SmsPerHour) return Reply(TooManySms);
        sent.Add(DateTime.Now);
        string code = random.Next(0, 1000000).ToString("000000");
        codes[phone + "/" + type] = (code, DateTime.Now);
        Console.WriteLine("[sms] to " + phone + " (" + type + "): code " + code);
        return new { Flag = true, Message = SmsSent, Data = "", StateCode = "" };
    }

    /// <summary>The code's errors in the callers' order: empty, expired, wrong; null when it fits.</summary>
    static string CheckCode(string phone, string type, string code)
    {
        if (string.IsNullOrEmpty(code)) return CodeEmpty;
        if (!codes.TryGetValue(phone + "/" + type, out var issued) || issued.code != code) return CodeError;
        if (DateTime.Now - issued.issued > CodeLife) return CodeTimeout;
        codes.Remove(phone + "/" + type);
        return null;
    }

    static object Register(JsonObject b)
    {
        string phone = S(b, "Phone");
        string error = CheckCode(phone, "regist", S(b, "yzm"));
        if (error != null) return Reply(error);
        if (ByPhone(phone) != null) return Reply(Registered);
        var u = new UserRecord
        {
            Id = "u" + (users.Count + 1).ToString("0000"), UserName = S(b, "userName"), Pwd = S(b, "pwd"),
            NickName = S(b, "nickName"), Phone = phone, CreateTime = Now(), Session = Guid.NewGuid().ToString("N")
        };
        users.Add(u);
        Save();
        return Reply(Ok, new { UserId = u.Id, LastLoginId = u.Session });
    }

    static object UserData(UserRecord u)
    {
        return new { u.Id, u.UserName, u.HeadImg, u.NickName, Sex = "", u.Phone, LastLoginId = u.Session, u.CreateTime, State = "1" };
    }

    static object SignIn(JsonObject b)
    {
        UserRecord u = ByPhone(S(b, "userName"));
        if (u == null) return Reply(UserNotRegister);
        if (u.Pwd != S(b, "pwd")) return Reply(PwdError);
        u.Session = Guid.NewGuid().ToString("N");
        return Reply(Ok, UserData(u));
    }

    static object ResetNewPwd(JsonObject b)
    {
        string phone = S(b, "userName");
        string error = CheckCode(phone, "findpwd", S(b, "yzm"));
        if (error != null) return Reply(error);
        UserRecord u = ByPhone(phone);
        if (u == null) return Reply(PhoneNotRegistered);
        u.Pwd = S(b, "newPwd");
        Save();
        return new { Flag = true, Message = "密码设置成功", Data = (object)null, StateCode = "" };
    }

    static IEnumerable<JsonNode> Paged(IEnumerable<JsonNode> list, JsonObject b)
    {
        JsonObject page = b["page"] as JsonObject;
        int index = page?["PageIndex"]?.GetValue<int>() ?? 1, size = page?["PageSize"]?.GetValue<int>() ?? 30;
        return list.Skip(Math.Max(0, index - 1) * size).Take(size).Select(n => n.DeepClone());
    }

    static object KeChengList(JsonObject b)
    {
        if (Session(b) == null) return new { Total = 0, Flag = false, Message = ParaError, Data = (object)null, StateCode = "" };
        var grade = courses.Where(c => S(c.AsObject(), "FenLei") == S(b, "fenlei")).OrderBy(c => c["Sort"].GetValue<int>()).ToList();
        return new { Total = grade.Count, Flag = true, Message = Ok, Data = Paged(grade, b).ToList(), StateCode = "" };
    }

    static object ZiKuList(JsonObject b)
    {
        string hanzi = S(b, "hanzi").Trim();
        var found = characters.Where(c => hanzi.Length == 0
            || S(c.AsObject(), "JianTiZi").Contains(hanzi) || S(c.AsObject(), "FanTiZi").Contains(hanzi)
            || Plain(S(c.AsObject(), "PinYin")).Contains(Plain(hanzi))).ToList();
        return new { Total = found.Count, Flag = true, Message = Ok, Data = Paged(found, b).ToList(), StateCode = "" };
    }

    /// <summary>Pinyin without tone marks, in lower case, so "ren" finds "rén".</summary>
    static string Plain(string s)
    {
        string d = s.ToLowerInvariant().Normalize(System.Text.NormalizationForm.FormD);
        return new string(d.Where(ch => System.Globalization.CharUnicodeInfo.GetUnicodeCategory(ch) != System.Globalization.UnicodeCategory.NonSpacingMark).ToArray());
    }

    static object MessageList(JsonObject b, JsonArray list)
    {
        if (Session(b) == null) return new { Total = 0, Flag = false, Message = ParaError, Data = (object)null, StateCode = "" };
        return new { Total = list.Count, Flag = true, Message = (string)null, Data = Paged(list, b).ToList(), StateCode = "" };
    }
}

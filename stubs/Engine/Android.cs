// Stand-in for the Android device side that the app's Java plug-ins reach (AndroidJavaClass,
// AndroidJavaObject): each call prints what the device was asked (the device's screen), and the
// device answers as the Java side's UnitySendMessage does, on a later frame. The dialer, the WeChat
// app (sign-in of the account named by the setting WECHAT_ACCOUNT, share) and the billing side
// (which answers unpaid) are plain stand-ins; no payment or sign-in service is reached.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        static readonly List<(string target, string method, string message)> answers = new List<(string, string, string)>();
        static bool hooked;

        /// <summary>The Java class, and the GameObject whose scripts the plug-in answers.</summary>
        internal string className, gameObjectName;

        internal AndroidJavaObject(string className, string gameObjectName = null)
        {
            this.className = className;
            this.gameObjectName = gameObjectName;
        }

        /// <summary>The answer a WeChat pay gets: the billing stand-in never takes a payment.</summary>
        internal const string Unpaid = "取消支付";

        public void Call(string methodName, params object[] args)
        {
            Device(className + "." + methodName + "(" + string.Join(", ", args.Select(Show)) + ")");
            switch (methodName)
            {
                case "CallPhone":
                    Device("dialer: calling " + args[0]);
                    break;
                case "WechatLogin":
                    string openid = Environment.GetEnvironmentVariable("WECHAT_ACCOUNT");
                    if (string.IsNullOrEmpty(openid)) openid = "wx_alice";
                    Device("WeChat: signed in as " + openid);
                    Answer("Json_Access_Token", "{\"access_token\":\"at_" + openid + "\",\"expires_in\":7200,\"refresh_token\":\"rt_" + openid
                        + "\",\"openid\":\"" + openid + "\",\"scope\":\"snsapi_userinfo\"}");
                    break;
                case "ShareWebPage":
                    Device("WeChat: shared \"" + args[2] + "\" " + args[1] + " to " + ((int)args[0] == 1 ? "the timeline" : "a friend")
                        + " with a " + ((byte[])args[4]).Length + "-byte thumbnail");
                    Answer("WXResponse", "分享成功");
                    break;
                case "WechatPay":
                    Device("WeChat pay: order " + args[1] + " not paid");
                    Answer("WXResponse", Unpaid);
                    break;
                case "aliPay":
                    Device("Alipay: order not paid");
                    Answer("PluginCallBack", Unpaid);
                    break;
            }
        }

        void Answer(string method, string message)
        {
            if (!hooked) { hooked = true; PlayerLoop.AddFrameHook(Deliver); }
            answers.Add((gameObjectName, method, message));
        }

        /// <summary>UnitySendMessage: the answers reach their GameObject's scripts on the main thread.</summary>
        static void Deliver()
        {
            foreach (var a in answers.ToArray())
            {
                answers.Remove(a);
                GameObject target = GameObject.Find(a.target);
                if (target != null) target.SendMessage(a.method, a.message);
            }
        }

        internal static string Show(object arg)
        {
            return arg is byte[] b ? "byte[" + b.Length + "]" : arg is string s ? "\"" + s + "\"" : arg?.ToString() ?? "null";
        }

        internal static void Device(string what) { Console.WriteLine("[device] " + what); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Device(className + "." + methodName + "(" + string.Join(", ", args.Select(Show)) + ")");
            if (methodName == "GetInstance") return (T)(object)new AndroidJavaObject(className, (string)args[0]);
            if (methodName == "IsWechatInstalled") return (T)(object)true;
            throw new ArgumentException("the device has no " + className + "." + methodName);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Device(className + "." + methodName + "(" + string.Join(", ", args.Select(Show)) + ")");
        }

        public T GetStatic<T>(string fieldName)
        {
            Device(className + "." + fieldName);
            return (T)(object)new AndroidJavaObject(className + "." + fieldName);
        }
    }
}

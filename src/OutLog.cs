/*
 * Captures every Unity log message. It queues each message, plus the stack trace for errors and
 * exceptions, and each frame appends the queue to outlog.txt in the current directory. Errors and
 * exceptions also go into a rolling on-screen list that OnGUI draws in red. The lists are static
 * and shared by every OutLog instance, while the file path belongs to each instance.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class OutLog : MonoBehaviour
{

    private static List<string> logText = new List<string>();
    private static List<string> displayText = new List<string>();
    private string outpath;

    void Awake()
    {
        //第一步 打开路径，若已经存在了此文件，删除
        outpath = Directory.GetCurrentDirectory() + "/outlog.txt";
        // Deleting on Awake means each run starts a fresh file.
        if (File.Exists(outpath)) 
        {
            File.Delete(outpath);
        }
        //第二步 输出的结果在 HandleLog进行处理
        Application.logMessageReceived += HandleLog;
    }
    void OnDestroy()
    {
        // Unsubscribing stops the static event from calling into a destroyed component.
        Application.logMessageReceived -= HandleLog;
    }
    void Update()
    {
        // Iterating a ToArray copy lets each entry be removed from logText inside the loop. The
        // file is opened in append mode once per entry.
        if (logText.Count > 0)
        {
            //逐条输出打印信息
            foreach (string log in logText.ToArray()) 
            {
                //创立文件流来读写文件
                using (StreamWriter sw = new StreamWriter(outpath, true, Encoding.UTF8))
                {
                    //写入文件
                    sw.WriteLine(log);
                }
                //记得将字符输出的 log列表 清空
                logText.Remove(log);
            }
        }
    }

    /// <summary>
    /// The message is always queued. The stack trace is queued and displayed only for Error and
    /// Exception.
    /// </summary>
    void HandleLog(string log, string stackTrace, LogType type)
    {
        logText.Add(log);
        if (type == LogType.Error || LogType.Exception == type)
        {
            logText.Add(stackTrace);

            // 显示到屏幕上
            DisplayOnScreen(log);
            DisplayOnScreen(stackTrace);
        }
    }

    /// <summary>
    /// 显示内容到屏幕上
    /// </summary>
    /// <param name="objs"></param>
    private void DisplayOnScreen(params object[] objs)
    {
        // Arguments are joined with ", ", for example ("a", "b") gives "a, b".
        string str = "";
        for (int i = 0; i < objs.Length; i++)
        {
            if (i == 0)
            {
                str += objs[i].ToString();
            }
            else
            {
                str = str + ", " + objs[i].ToString();
            }
        }
        if (Application.isPlaying)
        {
            //超过控制行数，则删除
            if (displayText.Count > 20)
            {
                displayText.RemoveAt(0);
            }
            displayText.Add(str);
        }
    }


    void OnGUI()
    {
        GUI.color = Color.white;
        int count = displayText.Count;
        // The red color overrides the white set just before, so the labels draw in red.
        GUI.color = Color.red;
        for (int i = 0; i < count; ++i)
        {
            GUILayout.Label(displayText[i]);
        }
    }

}

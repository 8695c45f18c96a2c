/// <summary>
/// 消息提示帮助类
/// </summary>
public class PromptHelper
{
    /// <summary>
    /// One shared message slot; each assignment overwrites the one before it.
    /// </summary>
    public static string Msg { get; set; }
}

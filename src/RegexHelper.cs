/*
 * Holds regex patterns for 11-digit mobile numbers, six-digit SMS codes and HTML tags, and removes
 * each shortest <...> span from text.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class RegexHelper
{
    //手机号
    public static readonly string MobileNumber = @"^1[3456789]\d{9}$";

    //短信验证码
    public static readonly string SmsNumber = @"^\d{6}$";

    public static readonly string HtmlRegex = @"<.*?>";

    public static string StripTagsRegexCompiled(string source)
    {
        return new Regex(HtmlRegex, RegexOptions.Compiled).Replace(source, string.Empty);
    }
}

/*
 * Holds the app's UI strings for one language. InitLocalLanguage picks simplified Chinese,
 * traditional Chinese or English from the device language. It then fills an id-to-text dictionary
 * from the matching column of every simplifiedchinese row. GetText looks texts up by id, and
 * GetLanguage turns the current language into the code string used in request data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LanguageSettings
{
    //Dictionary<stirng id, string> 
    private static Dictionary<string, string> dicTextWithID = new Dictionary<string, string>();

    //0:jiantibaihua 1: yingyu 2: fantibaihua
    public static int CurrentLanguage = Language.CHINESE_SIMPLIFIED;

    public static void InitLocalLanguage()
    {
        SystemLanguage sysLang = Application.systemLanguage;
        Debug.Log("Unity SysLang : " + sysLang.ToString());
        // Clearing first lets InitLocalLanguage be called again without Add throwing on ids
        // already present. Duplicate ids within the table would still throw.
        dicTextWithID.Clear();

        // Every row carries all three translations, so one query serves each language.
        List<SimplifiedChinese> scList = DBHelper.StaticQueryAll<SimplifiedChinese>("select * from simplifiedchinese");

        // Only these two exact values select Chinese. Every other system language, including a
        // generic Chinese value, falls to English.
        if (sysLang == SystemLanguage.ChineseSimplified)
        {
            CurrentLanguage = Language.CHINESE_SIMPLIFIED;

            for (int i = 0; i < scList.Count; i++)
            {
                dicTextWithID.Add(scList[i].ID, scList[i].CN);
            }
        }
        else if (sysLang == SystemLanguage.ChineseTraditional)
        {
            CurrentLanguage = Language.CHINESE_TRADITIONAL;

            for (int i = 0; i < scList.Count; i++)
            {
                dicTextWithID.Add(scList[i].ID, scList[i].TW);
            }
        }
        else
        {
            CurrentLanguage = Language.ENGLISH;

            for (int i = 0; i < scList.Count; i++)
            {
                dicTextWithID.Add(scList[i].ID, scList[i].EN);
            }
        }
    }

    /// <summary>
    /// Unknown ids return an empty string instead of throwing, so a missing label shows blank.
    /// </summary>
    public static string GetText(string id)
    {
        if (dicTextWithID.ContainsKey(id))
        {
            return dicTextWithID[id];
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Maps 0, 1 and 2 to "jianti", "yingwen" and "fanti". Any value out of range falls back to
    /// "jianti".
    /// </summary>
    public static string GetLanguage()
    {
        string str = string.Empty;
        switch (CurrentLanguage) {
            case Language.CHINESE_SIMPLIFIED:
                str = "jianti";
                break;
            case Language.ENGLISH:
                str = "yingwen";
                break;
            case Language.CHINESE_TRADITIONAL:
                str = "fanti";
                break;
            default:
                str = "jianti";
                break;
        }
        return str;
    }
    
}

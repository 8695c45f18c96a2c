using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LanguageSettings
{
    //Dictionary<stirng id, string> 
    private static Dictionary<string, string> dicTextWithID = new Dictionary<string, string>();

    //0:jiantibaihua 1: yingyu 2: fantibaihua
    public static int CurrentLanguage = 0;

    public static void InitLocalLanguage()
    {
        SystemLanguage sysLang = Application.systemLanguage;
        Debug.Log("Unity SysLang : " + sysLang.ToString());
        dicTextWithID.Clear();

        List<SimplifiedChinese> scList = DBHelper.StaticQueryAll<SimplifiedChinese>("select * from simplifiedchinese");

        if (sysLang == SystemLanguage.ChineseSimplified)
        {
            CurrentLanguage = 0;

            for (int i = 0; i < scList.Count; i++)
            {
                dicTextWithID.Add(scList[i].ID, scList[i].CN);
            }
        }
        else if (sysLang == SystemLanguage.ChineseTraditional)
        {
            CurrentLanguage = 2;

            for (int i = 0; i < scList.Count; i++)
            {
                dicTextWithID.Add(scList[i].ID, scList[i].TW);
            }
        }
        else
        {
            CurrentLanguage = 1;

            for (int i = 0; i < scList.Count; i++)
            {
                dicTextWithID.Add(scList[i].ID, scList[i].EN);
            }
        }
    }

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

    public static string GetLanguage()
    {
        string str = string.Empty;
        switch (CurrentLanguage) {
            case 0:
                str = "jianti";
                break;
            case 1:
                str = "yingwen";
                break;
            case 2:
                str = "fanti";
                break;
            default:
                str = "jianti";
                break;
        }
        return str;
    }
    
}

/*
 * Holds static build and connection settings for the game: server and asset addresses, channel,
 * languages and version, with Lua bindings. Init parses a built-in key=value text, one pair per
 * line, and hands each pair to SetData. SetData overwrites the matching field, so the defaults
 * stay in effect until Init runs and remain for any key the text doesn't set.
 */
using System;
using UnityEngine;
using SLua;

[CustomLuaClass]
public class GameConfig
{
    public static string Assetversion = "0";
    /// <summary>
    /// 需要注意ServerIP中，游戏版本号的配置如果修改过，就需要同步修改Version属性的内容，保证获取的值是正确的
    /// </summary>
    static string serverIP = "192.168.0.200:8080";
    static string assetIP = "http://192.168.0.110:8081/cdn/ABTest_UnityProject";
    static string channel = "alvafen";
    static string languages = "cn,tw";
    
    public static string Revision = "1.3";
    public static string SvnRevision = "0";

    /// <summary>
    /// Joins Revision and SvnRevision, so the defaults give "1.3.0".
    /// </summary>
    public static string Version { get { return Revision + "." + SvnRevision; } }
    public static string ServerIP { get { return serverIP; } }
    public static string AssetIP { get { return assetIP; } }
    public static string OS { get { return "android"; } }
    public static string Channel { get { return channel; } }

    public static string Languages { get { return languages; } }
    /// <summary>
    /// Takes the first comma-separated entry: "cn,tw" gives "cn", and after Init sets "tw" it gives
    /// "tw".
    /// </summary>
    public static string LanguageDefault { get { string[] list = languages.Split(','); return list[0]; } }
    /// <summary>
    /// Counts the comma-separated entries: 2 for "cn,tw", 1 for "tw".
    /// </summary>
    public static int LanguageCount { get { string[] list = languages.Split(','); return list.Length; } }
    public static string DeviceModel { get { return SystemInfo.deviceModel; } }

    [DoNotToLuaAttribute]
    public static void Init()
    {
        string fileConfig = "Symbols=SDK,\n" +
"SDK=false\n" +
"BUILD_NUMBER=131\n" +
"JOB_BASE_NAME=YesCaptain_YK_TW\n" +
"version=52645..1.3\n" +
"Revision=1.3\n" +
"serverIP=127.0.0.1:8080\n" +
"BundleType=Full\n" +
"BuildBundle=true\n" +
"assetIP=https://captain-cdn.evdalix.example/android/AssetBundles\n" +
"Identifier=com.selvadex.captain.android\n" +
"languages=tw\n" +
"useAPKExpansionFiles=true";
            string[] strs = fileConfig.Split(new char[] { '\n' });
            for (int i = 0; i < strs.Length; i++)
            {
                // Skips blank lines, such as one after a trailing newline.
                if (string.IsNullOrEmpty(strs[i])) continue;

                // Only the text between the first and second '=' becomes the value, and a line
                // with no '=' would make valueKeys[1] throw.
                string[] valueKeys = strs[i].Split(new char[] { '=' });
                SetData(valueKeys[0], valueKeys[1]);
            }
    }

    /// <summary>
    /// Matches keys case-sensitively against six names, so entries such as BUILD_NUMBER or
    /// Identifier are ignored.
    /// </summary>
    static void SetData(string key, string value)
    {
        // A value that is just a lone newline or carriage return is stored as an empty string.
        if (value == "\n" || value == "\r")
        {
            value = string.Empty;
        }
        if (key == "serverIP")
        {
            serverIP = value;
        }
        else if (key == "assetIP")
        {
            assetIP = value;
        }
        else if (key == "languages")
        {
            languages = value;
        }
        else if (key == "channel")
        {
            channel = value;
        }
        else if (key == "Revision")
        {
            Revision = value;
        }
        else if (key == "SvnRevision")
        {
            SvnRevision = value;
        }
    }
}

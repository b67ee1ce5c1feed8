using System.Collections.Generic;
using UnityEngine;

public enum APK_TYPE
{ 
    EXE_TYPE,
};
public class StaticValue
{
    public static MsgBase msg;
    public static APK_TYPE apkType;
    public static bool isPlayerPrefs;
    public static string appVersion = "1.0.0";


    /// <summary>
    /// Shared mutable list; every caller sees the same instance.
    /// </summary>
    public static List<string> dicInfoIDUnCheck = new List<string>();

    /// <summary>
    /// Default channel, replaced when Role.setUMengChannel runs.
    /// </summary>
    public static string umengChannel = "pelronor";

    //微社区头部路径
    public static string HttpHead = "https://schoolservice.pelronor.example/";

    public static string htmlUrl = string.Empty;
}

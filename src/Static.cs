/*
 * Holds the build variant enum and app-wide static settings; Role.setUMengChannel overwrites
 * umengChannel.
 */
using System.Collections.Generic;
using UnityEngine;

public enum APK_TYPE
{ 
	DAI_GUAN_BAN = 0,
	FEN_XIAO_XIAO_ZHANG = 1,
	JIAO_LIAN_YUAN = 2,
	ZONG_XIAO_XIAO_ZHANG = 3,
    /// <summary>
    /// Members from here on take implicit values that continue from 3, so JIAO_XUE_BANG is 4 and
    /// EXE_TYPE is 9.
    /// </summary>
    JIAO_XUE_BANG,
    KE_LONG,
    XUN_LUO,
    DRIVING_TRAINING,
    ANDROID,
    EXE_TYPE,
};
public class StaticValue
{
    public static MsgBase msg;
    public static APK_TYPE apkType;
    public static bool isPlayerPrefs;
    public static string appVersion = "1.0.0";


    public static List<string> dicInfoIDUnCheck = new List<string>();

    public static string umengChannel = "pelronor";

    //微社区头部路径
    public static string HttpHead = "https://schoolservice.pelronor.example/";

    public static string htmlUrl = string.Empty;
}

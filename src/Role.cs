/*
 * Keeps one shared set of user and school attributes as string pairs, reached through GetInstance
 * because the constructor is private. The static strings are the dictionary keys. setDBName and
 * Debug write entries, and getJXID_ZX reads the database name. setUMengChannel pushes the stored
 * channel into StaticValue, PlayerPrefs and UnityControl, so that entry must exist first.
 */
using UnityEngine;
using System.IO;//读取xml档案要用到的
using System.Collections.Generic;

public class Role
{
	/// <summary>
	/// The Info setter replaces this reference outright, so earlier entries are not carried over.
	/// </summary>
	private Dictionary<string,string> info = new Dictionary<string,string>();
    private Dictionary<string, string> origininfo = new Dictionary<string, string>();

    private Role() { }

    public static string ID = "ID";
    public static string MobileNo = "MobileNo";
    public static string MAC = "MAC";
    public static string UserName = "UserName";
    public static string UserSFZH = "UserSFZH";
    public static string RoleID = "RoleID";
    public static string RoleName = "RoleName";

    public static string JXID = "JXID"; //教学点编号
    public static string JXName = "JXName";
    public static string GKDWID = "GKDWID"; //高考点编号
    public static string GKDWNAME = "GKDWNAME";
    public static string JLYID = "JLYID"; //辅导老师编号
    public static string JLYName = "JLYName";

    public static string UseTag = "UseTag";
    public static string OpenDate = "OpenDate";
    public static string CloseDate = "CloseDate";

    public static string MAC_TELL = "MAC_TELL";
    public static string DBName="DBName";
    /// <summary>
    /// The key stored under UMChannel is "CHANNEL", not the field name.
    /// </summary>
    public static string UMChannel = "CHANNEL";

    static private Role ri = new Role();
    static public Role GetInstance
    {
        get { return Role.ri; }
    }

    public Dictionary<string, string> Info
    {
        get { return info; }
        set { info = value; }
    }

    public Dictionary<string, string> OriginInfo
    {
        get { return origininfo; }
        set { origininfo = value; }
    }

    /// <summary>
    /// Uses Add, so a second call, or a call after setDBName, throws ArgumentException on the
    /// duplicate key.
    /// </summary>
    public void Debug()//调试状态
    {
        info.Add(Role.GKDWID, "00040020");
        info.Add(Role.DBName, "DemoSchool");
        info.Add(Role.MAC, "00000000-0000-0000-0000-000000000000");
        info.Add(Role.UserSFZH, "10000000000");
    }
    public void setDBName(string dbName)
    {
        // The indexer adds the key when it is absent and overwrites it otherwise.
        info[DBName] = dbName;
    }
    public void setUMengChannel()
    {
        // Throws KeyNotFoundException when no "CHANNEL" entry is present.
        string channel = info[UMChannel];
        StaticValue.umengChannel = channel;
        PlayerPrefs.SetString("umengChannel", channel);
        UnityControl.SetUMengChannel(channel);
    }
    /// <summary>
    /// Maps certain school database names to site codes used for network access, e.g. "dalvivik1"
    /// gives "2001"; throws if DBName is unset.
    /// </summary>
    public string getJXID_ZX() //个别地方会把JXID写成DB name 主要用在连接网络
    {
        string dbName = info[DBName];
        if (dbName.Equals("dalvivik1"))
            return "2001";
        else if (dbName.Equals("dalvivik2"))
            return "2002";
        else if (dbName.Equals("dalvivik4"))
            return "0001";
        else if (dbName.Equals("dalvivik5"))
            return "2005";
        else if (dbName.Equals("dalvivik6"))
            return "2006";
        else if (dbName.Equals("dalvivik8"))
            return "2008";
        else if (dbName.Equals("dalvivik9"))
            return "2009";
        else if (dbName.Equals("dalvivik10"))
            return "2010";
        else if (dbName.Equals("dalvivik12"))
            return "2012";
        else if (dbName.Equals("dalvivik13"))
            return "2013";
        // Unlisted names yield an empty string, and so do names that differ only in letter case,
        // since Equals is ordinal.
        return string.Empty;
    }
}

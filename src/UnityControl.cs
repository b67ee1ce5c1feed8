/*
 * Wraps calls into a native Java class so game code can request toasts, calls, sharing,
 * permissions, version and channel lookups, and message storage. Each native call goes through
 * SafeCall or SafeCall_Return. Both do nothing on platforms other than Android and iPhone, where
 * SafeCall_Return returns "null". Several wrappers check the platform themselves to return fixed
 * values off-device instead, such as "0" from GetMsgCount or persistentDataPath from
 * GetExternalFilesDir.
 */
using UnityEngine;


    public class UnityControl
    {
        public static void Toast(string str, ToastGravity tg)
        {
            UnityControl.SafeCall("toast", str);
        }

        public static void TellPhone(string num)
        {
            UnityControl.SafeCall("tellPhone", num);
        }

        public static void OpenBrowser(string url)
        {
            UnityControl.SafeCall("openBrowser", url);
        }

        /// <summary>
        /// Off-device, it calls functionName on the named GameObject directly with a fixed string,
        /// so editor runs still receive a reply.
        /// </summary>
        public static void GetPhoneCode(string senderName, string functionName)
        {
            RuntimePlatform platform = Application.platform;
            if (platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer)
            {
                UnityControl.SafeCall("getPhoneCode", senderName, functionName);
            }
            else
            {
                GameObject.Find(senderName).SendMessage(functionName, "00000000-0000-0000-0000-000000000000|PLACEHOLDER_TOKEN");
            }
        }

        public static void ShowAlert(string senderName, string functionName)
        {
            UnityControl.SafeCall("showAlert", senderName, functionName);
        }

        public static void GetUMengUpdate()
        {
            UnityControl.SafeCall("getUMengUpdate", string.Empty);
        }

        /// <summary>
        /// Off-device, it returns a fixed version string instead of calling native code.
        /// </summary>
        public static string GetAppVersion()
        {
            RuntimePlatform platform = Application.platform;
            if (platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer)
                return UnityControl.SafeCall_Return("getAppVersion");
            return "3.0.0";
        }

        /// <summary>
        /// Off-device, it returns a fixed channel string instead of calling native code.
        /// </summary>
        public static string GetUMengChannel()
        {
            RuntimePlatform platform = Application.platform;
            if (platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer)
                return UnityControl.SafeCall_Return("getUMengChannel");
            return "pelronor";
        }

        public static void SetUMengPush(string msgName, string functionName, string UserSFZH, string sDBName)
        {
            UnityControl.SafeCall("setUMengPush", msgName, functionName, UserSFZH, sDBName);
        }

        public static void SetUMengMessage()
        {
            UnityControl.SafeCall("setUMengMessage");
        }

        public static void SetUMengChannel(string str)
        {
            UnityControl.SafeCall("setUMengChannel");
        }

        public static void SetUMengShare()
        {
            UnityControl.SafeCall("setUMengShare");
        }

        public static void SwitchNotification(string state)
        {
            UnityControl.SafeCall("switchNotification", state);
        }

        public static void BackToHome(string str)
        {
            UnityControl.SafeCall("backToHome", string.Empty);
        }

        /// <summary>
        /// Returns early off-device, although SafeCall would skip the call there anyway.
        /// </summary>
        public static void InstallApp(string str)
        {
            RuntimePlatform platform = Application.platform;
            if (platform != RuntimePlatform.Android && platform != RuntimePlatform.IPhonePlayer)
                return;
            UnityControl.SafeCall("installApp", str);
        }

        public static string GetExternalFilesDir()
        {
            RuntimePlatform platform = Application.platform;
            if (platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer)
                return UnityControl.SafeCall_Return("GetExternalFilesDir");
            return Application.persistentDataPath;
        }

        /// <summary>
        /// Off-device, every permission counts as granted; on device, only a reply of exactly "1"
        /// does.
        /// </summary>
        public static bool GetPermissions(string str, string explain)
        {
            RuntimePlatform platform = Application.platform;
            if (platform != RuntimePlatform.Android && platform != RuntimePlatform.IPhonePlayer)
                return true;
            if (UnityControl.SafeCall_Return("GetPermissions", str, explain).Equals("1"))
                return true;
            return false;
        }

        public static void GetStatusBarHeight(string senderName, string functionName)
        {
            UnityControl.SafeCall("getStatusBarHeight", senderName, functionName);
        }

        public static void SendUMengMobclick(bool paused)
        {
            UnityControl.SafeCall("sendUMengMobclick", paused);
        }

        /// <summary>
        /// The last argument is always the share icon path under persistentDataPath.
        /// </summary>
        public static void SendShare(string str, string content, string title, string http)
        {
            UnityControl.SafeCall("sendShare", str, content, title, http, Application.persistentDataPath + "/shareIcon_2.png");
        }

        public static void SetSoftInputMode()
        {
            UnityControl.SafeCall("setSoftInputMode", string.Empty);
        }

        public static void SendCopyToClipboard(string str)
        {
            UnityControl.SafeCall("copyToClipboard", str);
        }

        public static void ShowDeviceToken()
        {
            UnityControl.SafeCall("showDeviceToken");
        }

        public static string GetDBPath()
        {
            return UnityControl.SafeCall_Return("getDBPath", string.Empty);
        }

        public static void DeleteMsg(string str)
        {
            UnityControl.SafeCall("deleteMsg", str);
        }

        public static void UpdateMsgID_ZX()
        {
            UnityControl.SafeCall("updateMsgID");
        }

        public static void UpdateMsgDBNameAndID(string dbname, string newid)
        {
            UnityControl.SafeCall("updateMsgDBNameAndID", dbname, newid);
        }

        /// <summary>
        /// Returns the count as text, which MsgZX parses. The off-device "0" sends MsgZX down its
        /// full-reload path.
        /// </summary>
        public static string GetMsgCount(string str)
        {
            RuntimePlatform platform = Application.platform;
            if (platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer)
                return UnityControl.SafeCall_Return("getMsgCount", str);
            return "0";
        }

        public static void SetSaveMsg(string str)
        {
            UnityControl.SafeCall("setMsgArray", str);
        }

        /// <summary>
        /// Receives the whole {"data":[...]} batch built by MsgZX.saveInfoByDB.
        /// </summary>
        public static void SetSaveMsg_DBName(string str)
        {
            UnityControl.SafeCall("setMsgArrayV2", str);
        }

        public static string GetSaveMsg()
        {
            return UnityControl.SafeCall_Return("getMsgArray", string.Empty);
        }

        /// <summary>
        /// Reads the stored records for one dbName; MsgZX maps an empty reply to "null".
        /// </summary>
        public static string GetSaveMsg_DBName(string dbName)
        {
            return UnityControl.SafeCall_Return("getMsgArrayV2", dbName);
        }

        /// <summary>
        /// Off-device, it returns the literal "null", which callers treat as their not-found value.
        /// On device, it creates a new Java object for each call and invokes the named method for a
        /// string result.
        /// </summary>
        public static string SafeCall_Return(string method, params object[] args)
        {
            RuntimePlatform platform = Application.platform;
            if (platform != RuntimePlatform.Android && platform != RuntimePlatform.IPhonePlayer)
                return "null";
            return new AndroidJavaObject("com.sytatra.unitycontrol.Control", new object[0]).Call<string>(method, args);
        }

        /// <summary>
        /// Same platform gate without a result; off-device calls are dropped without notice.
        /// </summary>
        public static void SafeCall(string method, params object[] args)
        {
            RuntimePlatform platform = Application.platform;
            if (platform != RuntimePlatform.Android && platform != RuntimePlatform.IPhonePlayer)
                return;
            new AndroidJavaObject("com.sytatra.unitycontrol.Control", new object[0]).Call(method, args);
        }
    }

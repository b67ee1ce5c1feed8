/*
 * Keeps one message store per selected branch and turns server message JSON into records for
 * native storage. init subscribes to the branch-change broadcast and asks the native side to
 * refresh message IDs. onZXChangeDone then sets dbName, reloads the saved unread IDs into the
 * shared StaticValue.dicInfoIDUnCheck list, and starts an incremental or a full fetch depending on
 * the native message count. The analysis methods filter incoming messages against that shared
 * list, build one JSON record per message, and pass them to saveInfoByDB. They then persist the
 * unread IDs and call sendCallBack with "ready".
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-branch message store; dbName stays "none" until a zxChangeDone broadcast sets it to
/// "dalvivik" plus the branch number.
/// </summary>
public class MsgZX : MsgBase
{

	/// <summary>
	/// Part of every PlayerPrefs key and of each record's DBName field, so any call made before a
	/// branch is chosen reads and writes under the literal "none".
	/// </summary>
	private string dbName = "none";

	public MsgZX ()
	{
	}

	public override void init(){
		// The handler ignores a broadcast that repeats the current branch number, so duplicate
		// notifications cost nothing.
		Messenger.AddListener<string> ("zxChangeDone", onZXChangeDone);


		if (StaticValue.isPlayerPrefs) {

		} else {
			copyDB();
		}


		updateData ();//调用java接口更新数据库
	
	}

	/// <summary>
	/// Puts the first num entries of strArray, highest index first, in front of the comma-separated
	/// list stored under mac_dbName. For example, stored "a" with {x,y} and num 2 gives "y,x,a";
	/// with nothing stored the same input gives "y,x" with no trailing comma. A num of 0 leaves
	/// storage untouched.
	/// </summary>
	public override void saveInfo (string[] strArray, int num){
		if (num == 0) {
			return;//不做操作
		}
		string mac = Role.GetInstance.Info [Role.MAC];
		string msg = PlayerPrefs.GetString (mac+"_"+dbName, "null");
		string msgResult = string.Empty;
		if (msg.Equals ("null")) {
			//数据为空,第一次存储msg,不添加分隔符
			for (int i = num-1; i >= 0; i--) {
				if(i == num-1){
					msgResult += strArray[i];
				}else{
					msgResult += "," +strArray[i];
				}
			}
		} else {
			//有数据了,在原本数据前加新的
			msgResult = msg;
			string msgAdd = string.Empty;
			for (int i = num-1; i >= 0; i--) {
				msgAdd = msgAdd + strArray [i] + ",";
			}
			msgResult = msgAdd + msgResult;
		}

		PlayerPrefs.SetString (mac+"_"+dbName, msgResult);
	}

	public override string getInfoConfirm(){
		string mac = Role.GetInstance.Info [Role.MAC];
		string result = PlayerPrefs.GetString (mac+"_"+dbName, "null");
		if (result.Equals ("null")) {
			return "null";
		} else {
			return result;
		}
	}

	/// <summary>
	/// Folds an empty native reply into "null", so callers test a single sentinel; off-device,
	/// SafeCall_Return already yields "null".
	/// </summary>
	public override string getInfoConfirmByDB(){
		string result = UnityControl.GetSaveMsg_DBName (dbName) ;
		if (result.Equals ("null") || result.Equals(string.Empty)) {
			return "null";
		} else {
			return result;
		}
	}

	/// <summary>
	/// Writes the "null" sentinel instead of deleting the key; getInfoNewNum and onZXChangeDone
	/// read that as no saved unread IDs.
	/// </summary>
	public override void removeInfoNewNum(){
		string mac = Role.GetInstance.Info [Role.MAC];
		PlayerPrefs.SetString (mac+"NewNum_" + dbName, "null");
	}

	/// <summary>
	/// Joins the shared unread list with '|' under macNewNum_dbName, so {"7","9"} becomes "7|9" and
	/// an empty list stores "null". onZXChangeDone splits on the same character.
	/// </summary>
	public override void saveInfoNewNum(){
		string mac = Role.GetInstance.Info [Role.MAC];
		string ID = "null";
		if (StaticValue.dicInfoIDUnCheck.Count > 0) {
			ID = string.Empty;
			for (int i = 0; i <= StaticValue.dicInfoIDUnCheck.Count - 1; i++) {
				if(i == 0){
					ID += StaticValue.dicInfoIDUnCheck[i];
				}else{
					ID = ID + "|" + StaticValue.dicInfoIDUnCheck[i];
				}
			}
		}
		PlayerPrefs.SetString (mac+"NewNum_"+dbName, ID);
	}

	public override void analysisJsonByDB(string str){

		// Appended to every MsgID in the output, so stored IDs differ from the raw IDs kept in
		// dicInfoIDUnCheck.
		string dalviVikID = Role.GetInstance.getJXID_ZX ();

		// The input is a bare JSON array; wrapping it as an object lets MyJson parse it and read
		// it back under "data".
		string r = "{\"data\":"+ str+ "}";
		MyJson.JsonNode_Object result = MyJson.Parse (r) as MyJson.JsonNode_Object;
		IList<MyJson.IJsonNode> data = result["data"].AsList ();



		int sendSuccessNum = 0;
		// Sized for the worst case; skipped messages leave trailing nulls, and saveInfoByDB reads
		// only the first sendSuccessNum slots.
		string[] msgArray = new string[data.Count];
		for (int i = 1; i<=data.Count;i++){
			string strMsg = string.Empty;
			IDictionary<string, MyJson.IJsonNode> item = data[i-1].asDict ();

			// IDs already in the shared unread list are skipped, so a repeated fetch stores no
			// duplicate record.
			if(StaticValue.dicInfoIDUnCheck.Contains(item["MsgID"].ToString())){
				continue;
			}
			sendSuccessNum++;
			StaticValue.dicInfoIDUnCheck.Add(item["MsgID"].ToString());

			// Name and text go through MyTool.getDataEncode, while MsgID, SendTime and dbName are
			// inserted as they are.
			strMsg = "{\"MsgID\":\"" + item["MsgID"].ToString() + dalviVikID + "\",\"FromPersonName\":\"" 
				+ MyTool.getDataEncode(item["FromPersonName"].ToString()) + "\",\"MsgInfo\":\"" 
					+ MyTool.getDataEncode(item["MsgInfo"].ToString()) + "\",\"SendTime\":\"" 
						+ item["SendTime"].ToString() +"\",\"DBName\":\""+ dbName +"\"}";


			msgArray[sendSuccessNum-1] = strMsg;



		}
		
		//存储到db
		saveInfoByDB(msgArray,sendSuccessNum);
		
		
		//存储的数据库ID给java_更新未读消息数存储
		saveInfoNewNum ();
		
		
		msgArray = null;

		
		
		sendCallBack ("ready");//转换数据完成
		


	}
	/// <summary>
	/// Works like analysisJsonByDB but also keeps messages whose ReadTag is "1". Those are stored
	/// but not added to the unread list, so only other tags raise the unread count.
	/// </summary>
	public override void analysisJsonByDB_Reload(string str){
		string dalviVikID = Role.GetInstance.getJXID_ZX ();

		string r = "{\"data\":"+ str+ "}";
		MyJson.JsonNode_Object result = MyJson.Parse (r) as MyJson.JsonNode_Object;
		IList<MyJson.IJsonNode> data = result["data"].AsList ();
		
		int sendSuccessNum = 0;
		int sendSuccessReadTagNum = 0;
		string[] msgArray = new string[data.Count];
		for (int i = 1; i<=data.Count;i++){
			string strMsg = string.Empty;
			IDictionary<string, MyJson.IJsonNode> item = data[i-1].asDict ();

			if(StaticValue.dicInfoIDUnCheck.Contains(item["MsgID"].ToString())){
				continue;
			}
			if(item["ReadTag"].ToString().Equals("1")){
				sendSuccessReadTagNum++;
			}else{
				sendSuccessNum++;
				StaticValue.dicInfoIDUnCheck.Add(item["MsgID"].ToString());
			}
			
			strMsg = "{\"MsgID\":\"" + item["MsgID"].ToString() +dalviVikID+ "\",\"FromPersonName\":\"" 
				+ MyTool.getDataEncode(item["FromPersonName"].ToString()) + "\",\"MsgInfo\":\"" 
					+ MyTool.getDataEncode(item["MsgInfo"].ToString()) + "\",\"SendTime\":\"" 
						+ item["SendTime"].ToString() +"\",\"DBName\":\""+ dbName +"\"}";
			
			
			// The slot index counts both kinds of kept message; one unread message followed by one
			// read message fills slots 0 and 1.
			msgArray[sendSuccessNum+sendSuccessReadTagNum-1] = strMsg;
			
			
			
		}
		
		//存储到db
		saveInfoByDB(msgArray,sendSuccessNum+sendSuccessReadTagNum);
		
		
		//存储的数据库ID给java_更新未读消息数存储
		saveInfoNewNum ();
		
		
		msgArray = null;
		
		
		
		sendCallBack ("ready");//转换数据完成
		
	}

	/// <summary>
	/// Joins the first num records into {"data":[r0,r1,...]} and hands them to the native side in
	/// one call; a num of 0 sends nothing.
	/// </summary>
	public override void saveInfoByDB (string[] strArray, int num)
	{
		if (num == 0) {
			return;//不做操作
		}

		string msgAdd = string.Empty;
		for (int i = 0; i <= num-1; i++) {
			if(i == 0){
				msgAdd += strArray[i];
			}else{
				msgAdd = msgAdd + "," + strArray[i];
			}
		}

		msgAdd = "{\"data\":[" + msgAdd + "]}";


		UnityControl.SetSaveMsg_DBName (msgAdd);
	}

	public override string getInfoNewNum(){
		string mac = Role.GetInstance.Info [Role.MAC];
		string result = PlayerPrefs.GetString (mac+"NewNum_"+dbName, "null");

		return result;
	}

	void onZXChangeDone(string num){

		if (dbName.Equals ("dalvivik" + num)) {

				} else {
						dbName = "dalvivik" + num;
						// A running fetch for the old branch is stopped, and msgReadDone tells the
						// menu to clear its badge.
						if (isRun) {
								StopAllCoroutines ();
								isRun = false;
								//发送消息更新panelMenu的数量
								Messenger.Broadcast<string> ("msgReadDone", "Read_success");
						}
						//重新计算本地未读内容
						StaticValue.dicInfoIDUnCheck.Clear ();
						// The shared list was just cleared, so it now holds only the IDs saved for
						// the new branch.
						string recordID = getInfoNewNum ();
						if (recordID.Equals ("null")) {
				
						} else {
								string[] recordIDArray = recordID.Split ('|');
								for (int i = 0; i <= recordIDArray.Length - 1; i++) {
										StaticValue.dicInfoIDUnCheck.Add (recordIDArray [i]);
								}
						}

						// Off-device, GetMsgCount returns "0", which always takes the full-reload
						// path.
						int zxLocalMsgNum = int.Parse (UnityControl.GetMsgCount (dbName));//有多少本地消息
						if (zxLocalMsgNum >= 1) {
								//池中有消息,则后台获取新消息
								getInfoFromServerBackground ();
						} else {
								//池中无消息,则重新获取全部消息
								getInfoFromServerBackgroundReload ();
						}
			
				}
	}

	void updateData(){
		UnityControl.UpdateMsgID_ZX();
	}
}

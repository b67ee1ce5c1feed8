using UnityEngine;
using static MyJson;
using System.Collections;
using System.Collections.Generic;

/**
 *  消息 AMsg 
 * */
public class MsgBase : MonoBehaviour {

	private string postList;
	private string postDBName;

	protected bool isRun = true;//禁止其他消息发送判断
	//--------------------------------------------------------------
	public MsgBase ()
	{
	}


	void Start ()
	{
	}


	public virtual void init ()
	{
	}


	//消息已读
	public void deleteInfo(List<string> listDelete)
	{
		if( isRun )
		{
			return;
		}
		isRun = true;

		if( listDelete.Count > 0 )
		{
			//未确认列表StaticValue.dicInfoIDUnCheck
			for(int i =0;i<=listDelete.Count-1;i++)
			{
				if( StaticValue.dicInfoIDUnCheck.Contains( listDelete[i] ) )
				{
					StaticValue.dicInfoIDUnCheck.Remove( listDelete[i] );
				}
			}



			//信息列表实时存储
			string oldData = getInfoConfirm();
			if( !oldData.Equals("null") )
			{
				string newData2 = string.Empty;
				string data3 = "{\"data\":["+oldData+"]}";
				JsonNode_Object json = MyJson.Parse(data3) as JsonNode_Object;
				IList<IJsonNode> dataList = json["data"].AsList();
				for(int i=0;i<=dataList.Count-1;i++)
				{
					IDictionary<string,IJsonNode> oneData = dataList[i].asDict();
					bool isDeleted = false;
					for(int j=0; j<= listDelete.Count-1 ; j++)
					{
						if( oneData["MsgID"].ToString().Equals( listDelete[j] ) )
						{
							isDeleted = true;
							break;
						}
					}

					if( !isDeleted )
					{
						if( newData2.Equals(string.Empty) )
						{
							newData2 += oneData.ToString();
						}
						else
						{
							newData2 += "," + oneData.ToString() ;
						}

					}
				}
				
				string RoleItemMAC = Role.GetInstance.Info[Role.MAC];
				//全部删除后存"null"，与未存时相同
				PlayerPrefs.SetString(RoleItemMAC,newData2.Equals(string.Empty) ? "null" : newData2);
			}


			//需要记录
			saveInfoNewNum();
		}

		sendDeleteCallBack("delete_done");
	}


	//获取最新消息
	public void getInfoOnce()
	{
		if( isRun )
		{
			return;
		}
		
		isRun = true;

		string RoleItemDBName = Role.GetInstance.Info[Role.DBName];
		int newDBData = int.Parse( UnityControl.GetMsgCount(RoleItemDBName) );
		if( newDBData >= 1 )
		{
			getInfoFromServerBackground();
		}
		else
		{
			getInfoFromServerBackgroundReload();
		}
		
	}

	//
	public void clearAllUnCheck()
	{
		removeInfoNewNum();
		StaticValue.dicInfoIDUnCheck.Clear();
	}


	//
	public void sendInfoToServer(string str)
	{
		isRun = true;
		string RoleItemDBName = Role.GetInstance.Info[Role.DBName];
		postList = str.Substring(0,str.Length-1);
		postDBName = RoleItemDBName;
		
		string url = string.Empty;
		
		if (Application.platform == RuntimePlatform.Android)
		{
			url = StaticValue.HttpHead + "MobileWP.asmx/UpdateReadTagForMaster";
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			url = StaticValue.HttpHead + "MobileWP.asmx/UpdateReadTagForMaster";
		}
		else
		{
			url = StaticValue.HttpHead + "MobileWP.asmx/UpdateReadTagForMaster";
		}
		
		StartCoroutine( sendHttpMsgRead(url) );
	}

	//读信息
	public bool getRunState()
	{
		return isRun;
	}



	//获取最新30消息
	protected void getInfoFromServerBackgroundReload()
	{
		string RoleItemDBName = Role.GetInstance.Info[Role.DBName];
		string RoleItemSOprID = Role.GetInstance.Info[Role.UserSFZH];
		string RoleID = Role.GetInstance.Info[Role.RoleID];
		
		string url = string.Empty;
		
		if (Application.platform == RuntimePlatform.Android)
		{
			url = StaticValue.HttpHead + "MobileWP.asmx/ReloadGetMsgInfoForMaster_RoleID?sOprID=" + RoleItemSOprID + "&sDBName="+ RoleItemDBName + "&roleID=" + RoleID;
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			url = StaticValue.HttpHead + "MobileWP.asmx/ReloadGetMsgInfoForMaster_RoleID?sOprID=" + RoleItemSOprID + "&sDBName="+ RoleItemDBName + "&roleID=" + RoleID;
		}
		else
		{
			url = StaticValue.HttpHead + "MobileWP.asmx/ReloadGetMsgInfoForMaster_RoleID?sOprID=" + RoleItemSOprID + "&sDBName="+ RoleItemDBName + "&roleID=" + RoleID;
		}

		StartCoroutine( sendHttpMsgReload(url) );
	}



	//消息后台接收
	protected void getInfoFromServerBackground()
	{
		string RoleItemDBName = Role.GetInstance.Info[Role.DBName];
		string RoleItemSOprID = Role.GetInstance.Info[Role.UserSFZH];
		string RoleID = Role.GetInstance.Info[Role.RoleID];

		string url = string.Empty;
		
		if (Application.platform == RuntimePlatform.Android)
		{
			url = StaticValue.HttpHead + "MobileWP.asmx/GetMsgInfoForMaster_RoleID?sOprID=" + RoleItemSOprID + "&sDBName="+ RoleItemDBName + "&roleID=" + RoleID;
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			url = StaticValue.HttpHead + "MobileWP.asmx/GetMsgInfoForMaster_RoleID?sOprID=" + RoleItemSOprID + "&sDBName="+ RoleItemDBName + "&roleID=" + RoleID;
		}
		else
		{
			url = StaticValue.HttpHead + "MobileWP.asmx/GetMsgInfoForMaster_RoleID?sOprID=" + RoleItemSOprID + "&sDBName="+ RoleItemDBName + "&roleID=" + RoleID;
		}
		
		StartCoroutine( sendHttpMsg(url) );
	}

	//发送已读消息
	IEnumerator sendHttpMsgRead(string url){
		
		WWWForm form=new WWWForm();
		
		form.AddField("IDLIST", postList);
		form.AddField("sDBName",postDBName);
		
		WWW www = new WWW(url,form);
		while(!www.isDone){
			yield return www;
		}
		
		if (www.error != null)
		{
			Debug.Log(www.error);
			sendReadCallBack("Read_error");
		}
		else
		{
			string resultXmlString = MyTool.getJsonStringFromXml(www.text);
			if(resultXmlString.Equals("error"))
			{
				sendReadCallBack("Read_error");
				
			}else{
				if(resultXmlString.StartsWith("0"))
				{
					clearAllUnCheck();
					sendReadCallBack("Read_success");
					
				}else if(resultXmlString.StartsWith("1")){
					
					sendReadCallBack("Read_fail");
					
				}
			}
		}	
		
	}



	//消息协议--后台线程
	IEnumerator sendHttpMsg(string url){
		
		WWW www = new WWW(url);
		while(!www.isDone){
			yield return www;
		}

		if (www.error != null)
		{
			onError(www.error);
		}
		else
		{
			string resultXmlString = MyTool.getJsonStringFromXml(www.text);
			if(resultXmlString.Equals("error")){
				sendCallBack("error");
				
			}else{
				if(resultXmlString.StartsWith("0"))
				{
					//发送返回消息
					sendCallBack("null");
					
				}else{
					if( StaticValue.isPlayerPrefs )
					{
						//读取配置文件临时存储
						analysisJson(resultXmlString);
						
					}else{
						//读取数据库临时存储
						analysisJsonByDB(resultXmlString);
					}
				}
			}

		}
	}


	//消息协议--后台线程
	IEnumerator sendHttpMsgReload(string url){
		
		WWW www = new WWW(url);
		while(!www.isDone){
			yield return www;
		}
		
		if (www.error != null)
		{
			onError(www.error);
		}
		else
		{
			string resultXmlString = MyTool.getJsonStringFromXml(www.text);
			if(resultXmlString.Equals("error")){
				sendCallBack("error");
				
			}else{
				if(resultXmlString.StartsWith("0"))
				{
					//发送返回消息
					sendCallBack("null");
					
				}else{
					if( StaticValue.isPlayerPrefs )
					{
						//读取配置文件临时存储
						analysisJson(resultXmlString);
						
					}else{
						//读取数据库临时存储
						analysisJsonByDB_Reload(resultXmlString);
					}
				}
			}
			
		}
	}


	protected void sendCallBack(string functionPar)
	{
		isRun = false;
		Messenger.Broadcast<string>("msgReceiveDone",functionPar);
	}

	protected void sendReadCallBack(string functionPar)
	{
		isRun = false;
		Messenger.Broadcast<string>("msgReadDone",functionPar);
	}


	protected void sendDeleteCallBack(string functionPar)
	{
		isRun = false;
		Messenger.Broadcast<string>("msgDeleteDone",functionPar);
	}


	protected void onError(string error)
	{
		Debug.Log(error);
		sendCallBack("error");
	}


	//--------------------------------------------------------------

	public virtual void saveInfoNewNum()
	{

	}

	public virtual void removeInfoNewNum()
	{
	
	}

	public virtual string getInfoNewNum()
	{
		return null;
	}



	//-----------------------------------------------------

	protected void analysisJson(string str)
	{
		//添加上父标签
		string newItemRR = "{\"data\":"+str+"}";
		
		JsonNode_Object json = MyJson.Parse(newItemRR) as JsonNode_Object;
		IList<IJsonNode> dataList = json["data"].AsList();
		string[] resultStr = new string[dataList.Count];
		
		int count = 0;
		for( int i=1; i <= dataList.Count; i++)
		{
			string dataOriginalStr = string.Empty;
			IDictionary<string,IJsonNode> oneData = dataList[i-1].asDict();
			
			//判断是否已经阅读无须重复; 已读的不计未读, 已存的不再存
			bool isRead = oneData.ContainsKey("ReadTag") && oneData["ReadTag"].ToString().Equals("1");
			if( StaticValue.dicInfoIDUnCheck.Contains( oneData["MsgID"].ToString() ) || ( isRead && getInfoConfirm().Contains("\"MsgID\":\"" + oneData["MsgID"].ToString() + "\"") ) )
			{
			}
			else
			{
				count++;
				if( !isRead )
					StaticValue.dicInfoIDUnCheck.Add( oneData["MsgID"].ToString() );
				
				dataOriginalStr="{\"MsgID\":\""+oneData["MsgID"].ToString()
					+"\",\"FromPersonName\":\""+ MyTool.getDataEncode( oneData["FromPersonName"].ToString() )
					+"\",\"MsgInfo\":\""+ MyTool.getDataEncode( oneData["MsgInfo"].ToString() )
					+"\",\"SendTime\":\""+oneData["SendTime"].ToString() + "\"}";
				
				//--------------------【注意】info文本---
				resultStr[count-1] = dataOriginalStr;
			}
			oneData = null;
		}
		
		
		saveInfo(resultStr , count);
		//--------------------【注意】new文本---
		saveInfoNewNum();
		
		resultStr = null;
		sendCallBack("ready");
	}




	//公用--Android IOS
	//--------------------------------------------------------------
	public virtual void saveInfo( string[] strArray , int num)
	{

	}
	
	public virtual string getInfoConfirm()
	{
		return null;
	}


	//读取数据库------------------------------------
	public virtual void analysisJsonByDB( string str )
	{

	}

	public virtual void analysisJsonByDB_Reload( string str )
	{

	}

	public virtual void saveInfoByDB(string[] strArray,int num)
	{

	}

	public virtual string getInfoConfirmByDB()
	{
		return null;
	}

	//Android--------------------------------
	//拷贝数据库文件
	protected void copyDB()
	{
		string dbPathOut = UnityControl.GetDBPath();
		
		string dbPathIn = Application.streamingAssetsPath + "/drvSchool.db";

		if(!System.IO.File.Exists(dbPathOut))
		{
			WWW www = new WWW(dbPathIn);
			while(!www.isDone) {}
			System.IO.File.WriteAllBytes(dbPathOut, www.bytes);
		}
	}

	protected bool isHaveDB()
	{
		string dbPathOut = UnityControl.GetDBPath();

		//文件是否存在
		if(!System.IO.File.Exists(dbPathOut))
		{
			return false;
		}
		return true;
	}

	//-------------------------------------------------

	//手机收到推送
	private void UMengPushCallBack(string str)
	{
		UnityControl.SetUMengMessage();
		if(!isRun)
		{
			Debug.Log("UMengPushCallBack:Msg is not Run");
			isRun = true;
			
			string RoleItemDBName = Role.GetInstance.Info[Role.DBName];
			int newDBData = int.Parse( UnityControl.GetMsgCount(RoleItemDBName) );
			if( newDBData >= 1 )
			{
				getInfoFromServerBackground();
			}
			else
			{
				getInfoFromServerBackgroundReload();
			}
		}else{
			Debug.Log("UMengPushCallBack:Msg is Run");
		}
	}
}

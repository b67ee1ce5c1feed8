using UnityEngine;
using static MyJson;
using System.Collections;
using System.Collections.Generic;

/**
 *  消息 Android 
 * */
public class Msg : MsgBase {
	public Msg ()
	{


	}


	public override void init ()
	{
		if( !StaticValue.isPlayerPrefs )
		{
			if( !isHaveDB() )
				copyDB();
		}

		isRun = true;

		//转换----------------------------------start
		int oldDBData = int.Parse( UnityControl.GetMsgCount(string.Empty) );
		//
		string RoleItemDBName = Role.GetInstance.Info[Role.DBName];
		string RoleItemDBName0 = Role.GetInstance.OriginInfo[Role.DBName];
			//
		string RoleItemJXID = Role.GetInstance.OriginInfo[Role.JXID];
		//
		if( oldDBData >= 1 )
		{
			//更新旧信息
			updateOldInfo();
			
			//数据库
			UnityControl.UpdateMsgDBNameAndID( RoleItemDBName0, "6"+RoleItemJXID );
		}
		//转换---------------------------------------end


		int newDBData = int.Parse( UnityControl.GetMsgCount(RoleItemDBName) );



		//未确认列表
		string strNewNum_PlayerPrefs = getInfoNewNum();
		if( !strNewNum_PlayerPrefs.Equals("null") )
		{
			string[] idArray = strNewNum_PlayerPrefs.Split('|');
			for( int idIndex=0;idIndex<=idArray.Length-1;idIndex++)
			{
				StaticValue.dicInfoIDUnCheck.Add( idArray[idIndex] );
			}
		}

		if( newDBData >= 1 )
		{
			getInfoFromServerBackground();
		}
		else
		{
			getInfoFromServerBackgroundReload();
		}
	}


	

	public override void saveInfoNewNum()
	{
		string RoleItemMAC = Role.GetInstance.Info[Role.MAC];
		string RoleItemDBName = Role.GetInstance.Info[Role.DBName];

		string tempInfoNewNum = "null";
		if( StaticValue.dicInfoIDUnCheck.Count > 0 )
		{
			tempInfoNewNum = string.Empty;
			for( int i=0;i<= StaticValue.dicInfoIDUnCheck.Count -1 ;i++)
			{
				if( i == 0 )
				{
					tempInfoNewNum += StaticValue.dicInfoIDUnCheck[i];
				}
				else
				{
					tempInfoNewNum = tempInfoNewNum + "|" + StaticValue.dicInfoIDUnCheck[i];
				}

			}
		}
		PlayerPrefs.SetString(RoleItemMAC+"NewNum_"+RoleItemDBName,tempInfoNewNum);
	}


	public override void removeInfoNewNum()
	{
		string RoleItemMAC = Role.GetInstance.Info[Role.MAC];
		string RoleItemDBName = Role.GetInstance.Info[Role.DBName];

		PlayerPrefs.SetString(RoleItemMAC+"NewNum_"+RoleItemDBName,"null");
	}


	//未确认列表
	public override string getInfoNewNum()
	{
		string RoleItemMAC = Role.GetInstance.Info[Role.MAC];
		string RoleItemDBName = Role.GetInstance.Info[Role.DBName];

		string tempStr = PlayerPrefs.GetString( RoleItemMAC+"NewNum_"+RoleItemDBName , "null" );

		return tempStr;
	}




	//--------------------------------------------------------------
	public override void saveInfo( string[] strArray , int num)
	{
		if( num == 0 )
			return;


		string RoleItemMAC = Role.GetInstance.Info[Role.MAC];
		
		string tempData = PlayerPrefs.GetString(RoleItemMAC,"null");
		string sendData = string.Empty;
		if( tempData.Equals("null") )
		{
			for(int i = num-1 ; i >= 0 ; i--)
			{
				if( i == num-1 )
				{
					//首个
					sendData += strArray[i];
				}
				else
				{
					//非首个
					sendData += ","+strArray[i];
				}
			}

			PlayerPrefs.SetString(RoleItemMAC,sendData);

		}
		else
		{
			sendData = tempData;
			string tempNew = string.Empty;
			for(int i = num-1 ; i >= 0 ; i--)
			{
				tempNew += strArray[i]+",";
			}
			
			sendData = tempNew + sendData;
			PlayerPrefs.SetString(RoleItemMAC,sendData);
		}

	}


	public override string getInfoConfirm()
	{
		string RoleItemMAC = Role.GetInstance.Info[Role.MAC];
		
		string tempData = PlayerPrefs.GetString(RoleItemMAC,"null");
		if( tempData.Equals("null") )
			return "null";
		
		return tempData;
	}


	//读取数据库----------------------------------------------------
	public override void analysisJsonByDB( string str )
	{
		string RoleItemDBName = Role.GetInstance.Info[Role.DBName];

		string RoleItemJXID = "6"+Role.GetInstance.Info[Role.JXID];

		//添加上父标签
		string newItemRR = "{\"data\":"+str+"}";

		JsonNode_Object json = MyJson.Parse(newItemRR) as JsonNode_Object;
		IList<IJsonNode> dataList = json["data"].AsList();
		int UnReadNum = 0;
		string[] resultDBStr = new string[dataList.Count];
		
		for( int i=1; i <= dataList.Count; i++)
		{
			string dataOriginalStr = string.Empty;
			IDictionary<string,IJsonNode> oneData = dataList[i-1].asDict();
			
			//判断是否已经阅读无须重复
			if( StaticValue.dicInfoIDUnCheck.Contains( oneData["MsgID"].ToString() ) )
			{
			}
			else
			{
				UnReadNum++;
				
				StaticValue.dicInfoIDUnCheck.Add( oneData["MsgID"].ToString() );
				
				dataOriginalStr="{\"MsgID\":\""+oneData["MsgID"].ToString() + RoleItemJXID
					+"\",\"FromPersonName\":\""+ MyTool.getDataEncode( oneData["FromPersonName"].ToString() )
					+"\",\"MsgInfo\":\""+ MyTool.getDataEncode( oneData["MsgInfo"].ToString() )
					+"\",\"SendTime\":\""+oneData["SendTime"].ToString() 
					+"\",\"DBName\":\""+RoleItemDBName + "\"}" ;
				resultDBStr[UnReadNum-1] = dataOriginalStr;
			}
			oneData = null;
		}
		
		//json记录未读
		saveInfoByDB( resultDBStr , UnReadNum);
		//rsult记录未读
		saveInfoNewNum();
		
		resultDBStr = null;
		sendCallBack("ready");
	}
	
	public override void analysisJsonByDB_Reload( string str )
	{
		//添加上父标签
		string newItemRR = "{\"data\":"+str+"}";

		string RoleItemDBName = Role.GetInstance.Info[Role.DBName];
		
		string RoleItemJXID = "6"+Role.GetInstance.Info[Role.JXID];

		JsonNode_Object json = MyJson.Parse(newItemRR) as JsonNode_Object;
		IList<IJsonNode> dataList = json["data"].AsList();
		int UnReadNum = 0;
		int ReadNum = 0;
		string[] resultDBStr = new string[dataList.Count];
		
		for( int i=1; i <= dataList.Count; i++)
		{
			string dataOriginalStr = string.Empty;
			IDictionary<string,IJsonNode> oneData = dataList[i-1].asDict();
			
			//判断是否已经阅读无须重复
			if( StaticValue.dicInfoIDUnCheck.Contains( oneData["MsgID"].ToString() ) )
			{
			}
			else
			{
				if( oneData["ReadTag"].ToString().Equals("1") )
				{
					ReadNum++;
				}
				else
				{
					UnReadNum++;
					StaticValue.dicInfoIDUnCheck.Add( oneData["MsgID"].ToString() );
				}

				dataOriginalStr="{\"MsgID\":\""+oneData["MsgID"].ToString() + RoleItemJXID
					+"\",\"FromPersonName\":\""+ MyTool.getDataEncode( oneData["FromPersonName"].ToString() )
					+"\",\"MsgInfo\":\""+ MyTool.getDataEncode( oneData["MsgInfo"].ToString() )
					+"\",\"SendTime\":\""+oneData["SendTime"].ToString() 
					+"\",\"DBName\":\""+RoleItemDBName + "\"}" ;
				resultDBStr[UnReadNum+ReadNum-1] = dataOriginalStr;
			}
			oneData = null;
		}
		
		//json记录未读
		saveInfoByDB( resultDBStr , (UnReadNum+ReadNum));
		//rsult记录未读
		saveInfoNewNum();
		
		resultDBStr = null;
		sendCallBack("ready");
	}
	


	//rsult文件不存储
	public override void saveInfoByDB(string[] strArray,int num)
	{
		if( num == 0 )
		{
			return;
		}


		string oldTempData = string.Empty;
		

		for(int i = 0 ; i <= num-1 ; i++)
		{
			if( i == 0 )
			{
				//首个
				oldTempData += strArray[i];
			}
			else
			{
				//非首个
				oldTempData += "," + strArray[i];
			}
		}

		oldTempData = "{\"data\":["+oldTempData+"]}";

		UnityControl.SetSaveMsg_DBName(oldTempData);
	}


	public override string getInfoConfirmByDB()
	{
		string RoleItemDBName = Role.GetInstance.Info[Role.DBName];

		string sInfoConfirm = UnityControl.GetSaveMsg_DBName(RoleItemDBName);

		if( sInfoConfirm.Equals("null") || sInfoConfirm.Equals(string.Empty))
		{
			return "null";
		}
		return sInfoConfirm;
	}

	//存储方式变化
	private void updateOldInfo()
	{
		string RoleItemMAC = Role.GetInstance.Info[Role.MAC];
		
		string RoleItemDBName = Role.GetInstance.OriginInfo[Role.DBName];
		//rsult文件
		string tempInfoNewNumStr = PlayerPrefs.GetString(RoleItemMAC+"NewNum","null");
		if( tempInfoNewNumStr.Equals("null") )
		{
		}
		else
		{
			PlayerPrefs.SetString(RoleItemMAC+"NewNum_"+RoleItemDBName,tempInfoNewNumStr);
			PlayerPrefs.SetString(RoleItemMAC+"NewNum","null");
		}

	}
}

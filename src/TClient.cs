/*
 * Client side of the account service: it defines the login, user-data and profile-update request
 * and reply messages, sends requests through TSend_Cmd and turns replies into TEventArgs. The
 * constructor registers OnCmdEvent under Cmd_Id, the id every message class here passes to its
 * base constructor. OnCmdEvent routes each reply by job id to an OnRet_ handler, which
 * deserializes the JSON text. The login and update-login handlers store the session id on
 * TSend_Cmd and set TUsers.Instance.Owner. The class also keeps the persisted binding-account type
 * and a cache of sprites keyed by hashed address.
 */
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;
using SimpleJson;
public class TClient {
	//----------------------------------------------------------------------------------
	public class Job_Ids {
		public const string TReq_Login="TReq_Login";              //玩家送出登录申请.
		public const string TRet_Login="TRet_Login";		      //玩家登录成功.
		public const string TReq_User_Data="TReq_User_Data";      //玩家资料请求.
		public const string TRet_User_Data="TRet_User_Data";      //玩家资料响应.
		public const string TReq_Update_Login="TReq_Update_Login"; //玩家升级登入.
		public const string TRet_Update_Login="TRet_Update_Login"; //玩家升级登入.
		public const string TReq_Update_ProFile="TReq_Update_ProFile"; //玩家更新个人资料.
		public const string TRet_Update_ProFile="TRet_Update_ProFile"; //玩家更新个人资料回复.


	} //用于此檔的工作代号.

	public class TReq_Login:TBase_Cmd { //首次登陆.
		public string Device_Id;
		public string Binding_Account;  //标识当前玩家用已什么账号进行登陆,GuestPlayer,GooglePlayer,FacebookPlayer.
		public string Binding_UID;		//Google.FaceBook的ID.
		public string Binding_NickName;	//Google.FaceBook的昵称.
		public string Binding_Image_Url;//Google.FaceBook的图像地址.
		public TReq_Login():base(TClient.Cmd_Id,Job_Ids.TReq_Login) {
		}
	} //TReq_Login;
	public class TCmd_User_Data { //基本玩家资料.
		public int Id; //大于0为正常UID,小于0为GUID.
		public string NickName;   //昵称.
		public string Image_Url;  //头像地址.
		public string Login_DateTime;   //上次登陆时间.
		public string Country;    //国籍.
	} //TCmd_User_Data;
	public class TRet_Login:TBase_Cmd {
		public string Session_Id; //临时ID,当GS重启导致此ID过期时重登,分配一个新的号.
		public TCmd_User_Data User_Data; //玩家基本资料.
		public TRet_Login():base(Cmd_Id,Job_Ids.TRet_Login){}
	} //TRet_Login
	
	//---------------------------------------------.
	public class TReq_User_Data:TBase_Cmd {
		public int UId;	//欲查看的玩家资料.
		public TReq_User_Data():base(Cmd_Id,Job_Ids.TReq_User_Data) {
		}
	} //TReq_User_Data
	public class TRet_User_Data:TBase_Cmd {
		public TCmd_User_Data User_Data; //玩家基本资料.
		public TRet_User_Data():base(Cmd_Id,Job_Ids.TRet_User_Data){}
	} //TRet_User_Data
	
	// 当登陆游戏一段时间,UDP包丢失,SessionId过期时,执行Update_Login,升级为TReq_Login,而不必重新登陆.
	public class TReq_Update_Login:TBase_Cmd {
		/// <summary>
		/// Carries the same fields as TReq_Login, and Req_Update_Login fills them from the same
		/// sources.
		/// </summary>
		public string Device_Id;
		public string Binding_Account;  //标识当前玩家用已什么账号进行登陆,GuestPlayer,GooglePlayer,FacebookPlayer.
		public string Binding_UID;		//Google.FaceBook的ID.
		public string Binding_NickName;	//Google.FaceBook的昵称.
		public string Binding_Image_Url;//Google.FaceBook的图像地址.
		public TReq_Update_Login():base(Cmd_Id,Job_Ids.TReq_Update_Login) {
		}
	} //TReq_Update_Login;
	public class TRet_Update_Login:TBase_Cmd {
		public string Session_Id;	       //临时ID,当GS重启导致此ID过期时重登,分配一个新的号.
		public TCmd_User_Data User_Data;   //玩家基本资料.
		public int Owner_Chip;		       //玩家筹码.
		public int Free_Chip;		       //免费筹码.
		public int KGame_Chip;			   //KGame充值筹码.
		public int Foryu_Chip;			   //Foryu充值筹码.
		public bool KGame_Chip_Flag;
		public bool Foryu_Chip_Flag;
		public int[] Contacts_ary;	       //朋友订阅通知名单.
		public int[] Blocks_ary;	       //黑名单.
		public TRet_Update_Login():base(Cmd_Id,Job_Ids.TRet_Update_Login){}
	} //TRet_Update_Login;

	//---------------------------------------------.
	public class TReq_Update_ProFile:TBase_Cmd { //更新个人资料.
		public string NickName;
		public int Image_Type; //-1,不更新图片,0,相机,1,相簿.
		public TReq_Update_ProFile():base(Cmd_Id,Job_Ids.TReq_Update_ProFile) {
		}
	} //TReq_Update_ProFile;
	public class TRet_Update_ProFile:TBase_Cmd {
		public TCmd_User_Data User_Data; //玩家基本资料.
		public TRet_Update_ProFile():base(Cmd_Id,Job_Ids.TRet_Update_ProFile){}
	} //TRet_Update_ProFile;

	//---------------------------------------------.
	//---------------------------------------------------------------------------------
	public const string GUESTPLAYER="GuestPlayer";       //匿名玩家,设备端登录时,有n个.
	public const string GOOGLEPLAYER="GooglePlayer";     //Google玩家,设备端登录时,仅有1个.
	public const string FACEBOOKPLAYER="FacebookPlayer"; //FaceBook玩家,设备端登录时,仅有1个.
	//----------------------------------------------------------------------------------
	public const string Cmd_Id="TClient_Service";
	private static TClient FInstance;
	public int Free_Life;//玩家临时保存.
	/// <summary>
	/// Keyed by THelper.MD5Hash of the address rather than the address itself; both accessors below
	/// hash the same way, so lookups have to go through them.
	/// </summary>
	Dictionary<string,Sprite> FUrl_Sprite_Dict=new Dictionary<string,Sprite>();
	/// <summary>
	/// Each construction registers another OnCmdEvent handler for Cmd_Id, so going through Instance
	/// keeps it to one registration.
	/// </summary>
	public TClient() {
		TSend_Cmd.Add_OnCmdEvent(Cmd_Id,OnCmdEvent);
	}
	/// <summary>
	/// Creates the single instance on first access, without any locking.
	/// </summary>
	public static TClient Instance {
		get {
			if(FInstance==null) { 
				FInstance=new TClient();
			}
			return FInstance;
		}
	}
	//-----------------------------------------------------------.
	public TEventArgs OnCmdEvent(string _job_id,string _str) {
		TEventArgs _ret_e=null;
		switch(_job_id) { //子工作代号.
		case Job_Ids.TRet_Login:
			_ret_e=OnRet_Login(_str);
			break;	
		case Job_Ids.TRet_User_Data:
			_ret_e=OnRet_User_Data(_str);
			break;
	    case Job_Ids.TRet_Update_Login:
			_ret_e=OnRet_Update_Login(_str);
			break;
		case Job_Ids.TRet_Update_ProFile:
			_ret_e=OnRet_Update_ProFile(_str);
			break;
		} //switch(_job_id);	
		//-------------------------------.
		return _ret_e;
	} //OnCmdEvent;

	public Sprite Get_Url_Sprite(string _url) { //智查看有没此头像,没就返回.
		string _key=THelper.MD5Hash(_url);
		Sprite _spr=null;
		// Returns null both when nothing is cached and when null was stored for the key, so
		// callers cannot tell the two apart.
		if(FUrl_Sprite_Dict.TryGetValue(_key,out _spr)) {
			return _spr;
		}
		return null;
	}
	/// <summary>
	/// A non-null sprite replaces any entry already stored under the same hashed address; a null one
	/// keeps it.
	/// </summary>
	public void Add_Url_Sprite(string _url,Sprite _spr) {
		string _key=THelper.MD5Hash(_url);
		Sprite _check=Get_Url_Sprite(_url);
		// With a null sprite the existing entry is written back; if there is none, the key is
		// stored with null.
		if(_spr==null) {
			FUrl_Sprite_Dict[_key]=_check;
		}else{
			FUrl_Sprite_Dict[_key]=_spr;
		} //if(_spr==null);
	}
	//-----------------------------.
	public string Binding_Account {
		get {
			// PlayerPrefs is read only while the backing field is still empty, so the saved value,
			// GUESTPLAYER on first run, is loaded once; the setter writes through so the choice
			// persists across runs.
			if(FBinding_Account==string.Empty) {
				FBinding_Account=PlayerPrefs.GetString("Binding_Account",GUESTPLAYER); //默认为匿名玩家访问.
			}
			return FBinding_Account;
		}
		set {
			FBinding_Account=value;
			PlayerPrefs.SetString("Binding_Account",FBinding_Account);
		}
	}
	//-----------------------------------------------------------.
	string FBinding_Account=string.Empty;  //标识当前玩家用已什么账号进行登陆,GuestPlayer,GooglePlayer,FacebookPlayer.
	/// <summary>
	/// Unlike Binding_Account these are not persisted; they start empty each run and are copied as
	/// they stand into both login requests.
	/// </summary>
	public string Binding_Image_Url=string.Empty;
	public string Binding_UID=string.Empty;
	public string Binding_NickName=string.Empty;
	/// <summary>
	/// Builds the first-login request from the device id and the current binding fields and sends
	/// it with a null second argument; the reply comes back later through OnCmdEvent as TRet_Login.
	/// </summary>
	public void Req_Login() {
		TReq_Login e=new TReq_Login() {			
			Device_Id=THelper.Get_Device_ID(),
			Binding_Account=Binding_Account,
			Binding_UID=Binding_UID,
			Binding_NickName=Binding_NickName,
			Binding_Image_Url=Binding_Image_Url
		};
		TSend_Cmd.Send_Cmd(e,null);
	} //Req_Login;
	//--------------------------------------------------.
	public TEventArgs OnRet_Login(string _str) {	
		TRet_Login e=SimpleJson.SimpleJson.DeserializeObject<TRet_Login>(_str);
		// On text that does not deserialize it returns null and leaves the session id and owner
		// unchanged.
		if(e==null) { return null; }
		// Stores the session id issued in the reply and replaces TUsers.Instance.Owner with the
		// decoded user; the returned event carries no data.
		TSend_Cmd.Session_Id=e.Session_Id; 
		TUsers.Instance.Owner=TUsers.Instance.Decode_Data(e.User_Data); //设置持有者.
		TEventArgs _ret_e=new TEventArgs(TEventArgs.IDs.Ret_Login);
		return _ret_e;
	}
	
	//---------------------.
	//--------------------------------------.
	public void Req_User_Data(int _uid) {
		TReq_User_Data e=new TReq_User_Data() {
			UId=_uid
		};
		TSend_Cmd.Send_Cmd(e,null);
	}//Req_User_Data.
	/// <summary>
	/// Unlike the login handlers it does not change Owner; it returns the decoded user and its Id
	/// under "Data" and "UId", or null when decoding gives no user.
	/// </summary>
	public TEventArgs OnRet_User_Data(string _str) {	
		TRet_User_Data e=SimpleJson.SimpleJson.DeserializeObject<TRet_User_Data>(_str);
		if(e==null) { return null; }
		TUser _user=TUsers.Instance.Decode_Data(e.User_Data);
		if(_user!=null) {
			TEventArgs _ret_e=new TEventArgs(TEventArgs.IDs.Ret_User_Data);
			_ret_e.Add("UId",_user.Id);
			_ret_e.Add("Data",_user);
			return _ret_e;
		}
		return null;
	} //OnRet_User_Data;
	//--------------------------------------.
	public void Req_Update_Login() {
		TReq_Update_Login e=new TReq_Update_Login();
		e.Device_Id=THelper.Get_Device_ID();
		e.Binding_Account=Binding_Account;
		e.Binding_UID=Binding_UID;
		e.Binding_NickName=Binding_NickName;
		e.Binding_Image_Url=Binding_Image_Url;
		// Clears TSend_Cmd.Session_Id before the send; it is set again from the reply by
		// OnRet_Update_Login.
		TSend_Cmd.Session_Id=string.Empty; //此命令为错误代表SessionId,用于从新登陆游戏,
		TSend_Cmd.Send_Cmd(e,null);
	} //Req_Update_Login;
	/// <summary>
	/// Same steps as OnRet_Login but raises Ret_Update_Login; of the reply's fields, only
	/// Session_Id and User_Data are read here.
	/// </summary>
	public TEventArgs OnRet_Update_Login(string _str) {
		TRet_Update_Login e=SimpleJson.SimpleJson.DeserializeObject<TRet_Update_Login>(_str);
		if(e==null) { return null; }
		TSend_Cmd.Session_Id=e.Session_Id;
		TUsers.Instance.Owner=TUsers.Instance.Decode_Data(e.User_Data); //设置持有者.
		TEventArgs _ret_e=new TEventArgs(TEventArgs.IDs.Ret_Update_Login);
		return _ret_e;
	}

	//--------------------------------------------.
	public void Req_Update_ProFile(string _nickname,int _image_type,byte[] _image_bytes) {
		TReq_Update_ProFile _cmd=new TReq_Update_ProFile() {
		    NickName=_nickname,
			Image_Type=_image_type
		};
		TSend_Cmd.Send_Cmd(_cmd,_image_bytes);
	} //Req_Update_ProFile;
	//--------------------------------------.
	TEventArgs OnRet_Update_ProFile(string _str) {
		TRet_Update_ProFile e=SimpleJson.SimpleJson.DeserializeObject<TRet_Update_ProFile>(_str);
		if(e==null) { return null; }
		TUser _user=TUsers.Instance.Decode_Data(e.User_Data);
		TEventArgs _ret_e=new TEventArgs(TEventArgs.IDs.Ret_Update_ProFile);
		_ret_e.Add("UId",_user.Id);
		return _ret_e;
	}//OnRet_Update_ProFile;
	//------------------------------------.
} //class TClient;

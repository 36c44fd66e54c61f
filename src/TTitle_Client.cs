using UnityEngine;
using Ionic.Zlib; //http://dotnetzip.codeplex.com/ // http://en.csharp-online.net/Other_File_Computations


#if !UNITY_WEBPLAYER
using System.Net;//レスポンスヘッダー解析
#endif

//----------------------------------------------------
//-- Class: TTitle_Client
//-- Desc: タイトル用クライアント
//----------------------------------------------------
public class TTitle_Client
{
  //定義----------------------------------------
  public class Job_Ids
  {
    //要求
    public const string TReq_Title_Data = "TReq_Title_Data";
    //応答
    public const string TRet_Title_Data = "TRet_Title_Data";
  };

  //定義----------------------------------------
  public const string Cmd_Id = "TTitle_Service"; //コマンド識別id

  //シングルトン定義
  static private TTitle_Client  FInstance = null;
  
  //ゲーム内変数
  public int Enemy_CC = 0; //現在の敵撃墜数

  //コンストラクタ
  public TTitle_Client()
  {
    //コマンドイベント追加
    TSend_Cmd.Add_OnCmdEvent( Cmd_Id, OnCmdEvent );
  }

  //シングルトンアクセス
  static public TTitle_Client Instance
  {
    get
    {
      if ( FInstance == null ) FInstance = new TTitle_Client();
      return FInstance;
    }
  }

  //コマンドイベント応答
  public TEventArgs OnCmdEvent( string _job_id, string _str )
  {
    TEventArgs rEvArg = null;
    switch( _job_id )
    {
      case Job_Ids.TRet_Title_Data: //タイトル用データの応答
       rEvArg = OnRet_Title_Data( _str );
      break;            
    }
    return rEvArg;
  }

//------------------------------
//-- 要求 to Contents_Server.rb
//------------------------------
  public class TReq_Title_Data : TBase_Cmd
  {
    public TReq_Title_Data() : base(Cmd_Id, Job_Ids.TReq_Title_Data)
    {}
  }
  public void Req_Title_Data()
  {
    TReq_Title_Data Cmd = new TReq_Title_Data();
    TSend_Cmd.Send_Cmd( Cmd, null );
  }

//------------------------------
//-- 応答 to Contents_Server.rb
//------------------------------
//タイトルデータ
  public class TRet_Title_Data : TBase_Cmd
  {
    public int Enemy_CC;
    public TRet_Title_Data() : base(Cmd_Id, Job_Ids.TRet_Title_Data)
    {
    }
  }
  public TEventArgs OnRet_Title_Data( string _str )
  {
    TRet_Title_Data Cmd = SimpleJson.SimpleJson.DeserializeObject<TRet_Title_Data>( _str );
    if( Cmd == null ) return null;

    Enemy_CC = Cmd.Enemy_CC;

    return new TEventArgs( TEventArgs.IDs.Ret_Title_Data );
  }
};

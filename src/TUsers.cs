/*
 * Lazily created, shared cache of TUser records keyed by Id, which also holds the signed-in Owner.
 * Get serves records and starts TClient fetches for unknown or stale ones. Decode_Data writes a
 * server reply into the cached record and marks it loaded.
 */
using UnityEngine;
using System.Collections.Generic;
using Ionic.Zlib;
using LitJson;

public class TUsers
{
    private static TUsers FInstance;
    private readonly List<TUser> FItems;
    public readonly List<int> Contacts_List;
    public readonly List<int> Blocks_List;
    public readonly List<int> Message_Contacts_List;
    public TUser Owner;
    public int Owner_Rank;
    public int Owner_Level;
    public int Owner_Win;
    public int Owner_Times;
    public string Owner_Rank_Update_DateTime;

    public TUsers()
    {
        this.FItems = new List<TUser>();
        this.Contacts_List = new List<int>();
        this.Blocks_List = new List<int>();
        this.Message_Contacts_List = new List<int>();
    }

    public static TUsers Instance
    {
        get
        {
            if (FInstance == null) FInstance = new TUsers();
            return FInstance;
        }
    }

    public void Clear()
    {
        this.FItems.Clear();
    }

    /// <summary>
    /// Id 0 returns null. A miss adds a placeholder with Flag -1 and requests its data, so callers
    /// get an object that fills in later. A loaded record older than 180 s is marked 2 and
    /// refetched once; Flag 2 blocks further requests until Decode_Data sets it back to 1.
    /// </summary>
    public TUser Get(int _id)
    {
        if (_id == 0) return null;
        TUser Result = null;
        for (int i = 0; i < this.FItems.Count; i++)
        {
            Result = this.FItems[i];
            if (Result.Id == _id)
            {
                break;
            }
            else
            {
                Result = null;
            }
        }
        if (Result == null)
        {
            Result = new TUser();
            Result.Id = _id;
            Result.Flag = -1;
            TClient.Instance.Req_User_Data(_id);
            FItems.Add(Result);
        }
        else
        {
            float Elapsed = Time.time - Result.Update_Time;
            if ((Result.Flag == 1) && (Elapsed > 180f))
            {
                Result.Flag = 2;
                TClient.Instance.Req_User_Data(_id);
            }
        }
        return Result;
    }

    public TUser Get_From_WWW(int _id)
    {
        if (_id == 0) return null;
        TUser Result = this.Get(_id);
        if (Result == null)
        {
            Result = new TUser();
            Result.Id = _id;
            this.FItems.Add(Result);
            TClient.Instance.Req_User_Data(_id);
            return null;
        }
        else
        {
            return Result;
        }
    }

    /// <summary>
    /// Goes through Get, so a reply for an Id not yet cached first creates a placeholder, which
    /// issues one more request, and then fills it.
    /// </summary>
    public TUser Decode_Data(TClient.TCmd_User_Data _data)
    {
        TUser Result = this.Get(_data.Id);
        Result.NickName = _data.NickName;
        Result.Image_Url = _data.Image_Url;
        Result.Country = _data.Country;
        Result.Flag = 1;
        Result.Update_Time = Time.time;
        Result.Login_DateTime = _data.Login_DateTime;
        return Result;
    }

    /// <summary>
    /// Scopes a key to the current owner: Owner Id 42 with key "Vol" gives "User_42_Vol". With no
    /// Owner the id part is 0.
    /// </summary>
    public string Get_User_Key(string _key)
    {
        int id = this.Owner == null ? 0 : this.Owner.Id;
        return string.Format("User_{0}_{1}", id, _key);
    }
}

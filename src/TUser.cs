/*
 * Cached user profile plus a window of chat entries addressed by Chat_Idx. Disp_Prv grows the
 * window backward and Disp_Next grows it forward; each adds Flag 0 entries that carry only their
 * index and this user's Id. User_Chat_List therefore stays in ascending Chat_Idx order, Total_CC
 * bounds the newest index, and Get_By_Idx finds an entry by that index.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System.Xml.Serialization;
public class TUser
{
    public int Id;
    public bool Error;
    public string Image_Url = string.Empty;
    /// <summary>
    /// Time.time of the last decode; TUsers.Get refetches loaded records older than 180 s.
    /// </summary>
    public float Update_Time;
    /// <summary>
    /// Set by TUsers: -1 while the first fetch is pending, 1 once loaded, 2 while a refresh is
    /// pending.
    /// </summary>
    public int Flag;
    public string NickName;
    public string Country;
    public string Login_DateTime;
    public int New_CC;
    public List<TUser_Chat_Data> User_Chat_List;
    public int Total_CC;

    public TUser()
    {
        User_Chat_List = new List<TUser_Chat_Data>();
    }

    /// <summary>
    /// Adds up to 11 earlier indexes (iTo - 10 through iTo) at the front. With the first entry at
    /// 25 it inserts 24 down to 14, each at position 0, leaving 14..25 in ascending order. An empty
    /// list starts from the newest, Total_CC - 1. Returns false when there is nothing earlier.
    /// </summary>
    public bool Disp_Prv()
    {
        bool Result = false;
        int iFrom;
        int iTo;
        if (User_Chat_List.Count > 0)
        {
            iTo = User_Chat_List[0].Chat_Idx - 1;
            if (iTo >= 0)
            {
                iFrom = iTo - 10;
                if (iFrom < 0)
                {
                    iFrom = 0;
                }
                TUser_Chat_Data item;
                for (int i = iTo; i >= iFrom; i--)
                {
                    item = new TUser_Chat_Data();
                    item.Slave_UId = this.Id;
                    item.Chat_Idx = i;
                    item.Flag = 0;
                    User_Chat_List.Insert(0, item);
                    Result = true;
                }
            }
        }
        else
        {
            iTo = Total_CC - 1;
            if (iTo >= 0)
            {
                iFrom = iTo - 10;
                if (iFrom < 0)
                {
                    iFrom = 0;
                }
                TUser_Chat_Data item;
                for (int i = iTo; i >= iFrom; i--)
                {
                    item = new TUser_Chat_Data();
                    item.Slave_UId = this.Id;
                    item.Chat_Idx = i;
                    item.Flag = 0;
                    User_Chat_List.Insert(0, item);
                    Result = true;
                }
            }
        }
        return Result;
    }

    /// <summary>
    /// Appends every index after the last one held, up to Total_CC - 1; an empty list starts with
    /// the 10 newest. With Total_CC 30 and 25 last held it adds 26..29. New_CC is reset even when
    /// nothing is added.
    /// </summary>
    public bool Disp_Next()
    {
        bool Result = false;
        int iFrom;
        int iTo = Total_CC - 1;
        if (User_Chat_List.Count > 0)
        {
            iFrom = User_Chat_List[User_Chat_List.Count - 1].Chat_Idx + 1;
        }
        else
        {
            iFrom = Total_CC - 10;
            if (iFrom < 0)
            {
                iFrom = 0;
            }
        }
        if (iTo >= 0)
        {
            TUser_Chat_Data item;
            for (int i = iFrom; i <= iTo; i++)
            {
                item = new TUser_Chat_Data();
                item.Slave_UId = this.Id;
                item.Chat_Idx = i;
                item.Flag = 0;
                User_Chat_List.Add(item);
                Result = true;
            }
        }
        this.New_CC = 0;
        return Result;
    }

    /// <summary>
    /// Matches on Chat_Idx, not list position; returns null when absent.
    /// </summary>
    public TUser_Chat_Data Get_By_Idx(int _idx)
    {
        TUser_Chat_Data Result = null;
        for (int i = 0; i < this.User_Chat_List.Count; i++)
        {
            if (this.User_Chat_List[i].Chat_Idx == _idx)
            {
                Result = this.User_Chat_List[i];
                break;
            }
        }
        return Result;
    }
}

/*
 * Keeps one lazily created, shared list of battle entries. The Decode_Data overloads that take a
 * UId array rebuild the list as empty placeholders, one per distinct UId, in array order. The
 * single-record overload then fills the matching entry and sets its Flag to 1. Cells read entries
 * by index or UId, and use IndexOfData for the rank they display.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class TBattle_Data
{
    public int UId;
    public int Level;
    public int Win;
    public int Lost;
    public int Times;
    public int Winner_Point;
    /// <summary>
    /// 0 for a placeholder made from a UId list, -1 once a cell has requested its details, and 1
    /// once the single-record Decode_Data has filled it.
    /// </summary>
    public int Flag;
    public string Update_DateTime;
}

public class TBattle_Datas
{
    private static TBattle_Datas FInstance;
    public string Update_DateTime;
    private List<TBattle_Data> FItems = new List<TBattle_Data>();

    public TBattle_Datas()
    {
        FItems = new List<TBattle_Data>();
    }

    public static TBattle_Datas Instance
    {
        get
        {
            if (FInstance == null) FInstance = new TBattle_Datas();
            return FInstance;
        }
    }

    public int Count
    {
        get
        {
            return FItems.Count;
        }
    }

    public void Clear()
    {
        FItems.Clear();
    }

    /// <summary>
    /// Clearing first and checking Get_By_UId before each add drops repeated UIds, so [7, 3, 7]
    /// yields two entries, 7 then 3. A null array leaves the list empty.
    /// </summary>
    public void Decode_Data(TBattle_Client.TRet_Enemy_Datas _ret)
    {
        TBattle_Data Result = null;
        FItems.Clear();
        int iUId;
        if (_ret.UId_ary != null)
        {
            for (int i = 0; i < _ret.UId_ary.Length; i++)
            {
                iUId = _ret.UId_ary[i];
                Result = this.Get_By_UId(iUId);
                if (Result == null)
                {
                    Result = new TBattle_Data();
                    Result.UId = iUId;
                    FItems.Add(Result);
                }
            }
        }
    }

    /// <summary>
    /// Same rebuild as the overload above, for the battle-list reply type.
    /// </summary>
    public void Decode_Data(TBattle_Client.TRet_Battle_Datas _ret)
    {
        TBattle_Data Result = null;
        FItems.Clear();
        int iUId;
        if (_ret.UId_ary != null)
        {
            for (int i = 0; i < _ret.UId_ary.Length; i++)
            {
                iUId = _ret.UId_ary[i];
                Result = this.Get_By_UId(iUId);
                if (Result == null)
                {
                    Result = new TBattle_Data();
                    Result.UId = iUId;
                    FItems.Add(Result);
                }
            }
        }
    }

    /// <summary>
    /// A reply for a UId not in the current list changes nothing and returns null.
    /// </summary>
    public TBattle_Data Decode_Data(TBattle_Client.TRet_Battle_Data _ret)
    {
        TBattle_Data Result = this.Get_By_UId(_ret.UId);
        if (Result != null)
        {
            Result.Flag = 1;
            Result.UId = _ret.UId;
            Result.Level = _ret.Level;
            Result.Win = _ret.Win;
            Result.Lost = _ret.Lost;
            Result.Times = _ret.Times;
            Result.Winner_Point = _ret.Winner_Point;
            Result.Update_DateTime = _ret.Update_DateTime;
        }
        return Result;
    }

    /// <summary>
    /// An index below 0 or past the end returns null instead of throwing.
    /// </summary>
    public TBattle_Data Get_By_Idx(int _idx)
    {
        TBattle_Data Result = null;
        if ((_idx < 0) || (_idx >= FItems.Count)) return Result;
        Result = FItems[_idx];
        return Result;
    }

    /// <summary>
    /// Linear scan. Result is reset to null on each miss, so a full pass without a match returns
    /// null.
    /// </summary>
    public TBattle_Data Get_By_UId(int _uid)
    {
        TBattle_Data Result = null;
        for (int i = 0; i < this.FItems.Count; i++)
        {
            Result = this.FItems[i];
            if (Result.UId == _uid)
            {
                break;
            }
            else
            {
                Result = null;
            }
        }
        return Result;
    }

    /// <summary>
    /// Returns -1 when the item is not in the list, as List.IndexOf does.
    /// </summary>
    public int IndexOfData(TBattle_Data _item)
    {
        return FItems.IndexOf(_item);
    }
}

/*
 * Caches leaderboard rows by 1-based rank, growing the list on demand with placeholder rows that
 * TLeaderBoard_Client fills from server replies. A row's Flag is 0 for an untouched placeholder
 * and is set to 1 when Decode_Data copies a reply into it.
 */
using System.Collections.Generic;
using UnityEngine;

public class TLeaderBoard_Datas
{
    private static TLeaderBoard_Datas FInstance;

    private List<TLeaderBoard_Data> FItems = new List<TLeaderBoard_Data>();

    public string Update_DateTime;

    public int Total_CC;

    public TLeaderBoard_Datas()
    {
        FItems = new List<TLeaderBoard_Data>();
    }

    public static TLeaderBoard_Datas Instance
    {
        get
        {
            if (FInstance == null)
            {
                FInstance = new TLeaderBoard_Datas();
            }

            return FInstance;
        }
    }

    public int Count { get { return FItems.Count; } }

    public void Clear()
    {
        FItems.Clear();
    }

    public TLeaderBoard_Data Decode_Data(TLeaderBoard_Client.TRet_LeaderBoard_Data _ret)
    {
        TLeaderBoard_Data _data = Get_By_Rank(_ret.Rank);
        if (_data != null)
        {
            _data.Flag = 1;

            _data.UId = _ret.UId;
            _data.Level = _ret.Level;
            _data.Win = _ret.Win;
            _data.Times = _ret.Times;
            _data.Update_DateTime = _ret.Update_DateTime;
        }

        return _data;
    }

    public TLeaderBoard_Data Get_By_Rank(int _rank)
    {
        int _index = _rank - 1;
        // Ranks outside 1..Total_CC return null, so Total_CC must be set before rows are looked
        // up.
        if (_index < 0 || _index >= Total_CC)
        {
            Debug.Log("Error!!!" + _index);
            return null;
        }

        // Fills gaps up to the requested rank: with 3 rows cached, rank 6 appends rows ranked 4, 5
        // and 6 and returns the last one.
        while (_index >= FItems.Count)
        {
            TLeaderBoard_Data _item = new TLeaderBoard_Data();

            _item.Rank = FItems.Count + 1;
            _item.Flag = 0;

            FItems.Add(_item);
        }

        Debug.Log(FItems.Count);
        Debug.Log(_index);

        return FItems[_index];
    }
}

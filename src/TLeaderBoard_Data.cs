/*
 * Holds one leaderboard row as plain public fields; the empty constructor leaves every value at
 * its default for callers to fill in.
 */
using DG.Tweening;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using Facebook.Unity;

using System.IO.Compression;

using UnityEngine.Advertisements;
using UnityEngine;
using UnityEngine.UI;



public class TLeaderBoard_Data
{
    public int Rank;           //순위 
    public int Flag;             //국가 플래그
    public int UId;             //유저의 아이디
    public int Level;            //클리어한 레벨
    public int Win;
    public int Times;
    public string Update_DateTime;  //성공한 시간

    public TLeaderBoard_Data() { }
}

/*
 * Empty type with no members, carrying no data of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;

public class TLeaderBoard_Title_Data
{

}

/*
 * Keeps the player's and the current opponent's match stats in one shared object that is created
 * on first use. Other scripts read and write it, for example the bar scripts choose glove sprites
 * from the body types.
 */
using UnityEngine;

public class GameData {
	public int Level;
	public bool Level_Up;
	public int Win;
	public int Lost;
	public int Times;
	public int Point;
	public int Winner_Point;
	public int Body_Type;
	public int Strength_Point;
	public int Speed_Point;
	public int Physical_Point;
	public int Agility_Point;
	public int Force_Point;
	public int Awake_Point;
	public int Level_Point;
	public string Update_DateTime;

	public int Enemy_UId;
	public int Enemy_Level;
	public int Enemy_Body_Type;
	public int Enemy_Strength_Point;
	public int Enemy_Speed_Point;
	public int Enemy_Physical_Point;
	public int Enemy_Agility_Point;
	public int Enemy_Force_Point;
	public int Enemy_Awake_Point;

	/// <summary>
	/// The constructor is private, so the only way to get an instance is through Instance.
	/// </summary>
	private GameData()
	{
		
	}
	
	private static GameData _instance=null;
	
	public static GameData Instance
	{
		get{
			// The first read creates the object, and every later read returns that same one.
			if(_instance==null)
			{
				_instance = new GameData();
			}
			return _instance;
		}
	}

	public int MapBtnClickState
	{
		get{
			// Reads the stored int under "MapBtnClick" and returns 0 while that key has never been
			// saved.
			return PlayerPrefs.GetInt("MapBtnClick",0);
		}
	}
}

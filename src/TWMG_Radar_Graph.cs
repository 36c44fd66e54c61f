using UnityEngine;

//----------------------------------------------------
//-- Class: TWMG_Radar_Graph
//-- Desc: Choose Plane WMG_Radar_Graph クラス
//----------------------------------------------------
public class TWMG_Radar_Graph : MonoBehaviour 
{
  // Use this for initialization
  void Start () 
  {
  }

  // Update is called once per frame
  void Update () 
  {
  }
}

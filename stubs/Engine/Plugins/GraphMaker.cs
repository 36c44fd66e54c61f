// Stand-in for Graph Maker's radar graph (WMG_Radar_Graph): the number of points and the data
// series; a redraw is recorded in Engine.Host.Log.
using System.Collections.Generic;
using UnityEngine;

public class WMG_Radar_Graph : MonoBehaviour
{
    public int numPoints;
    public List<List<float>> Datas_List = new List<List<float>>();

    public void DataSeriesChanged() { Engine.Host.Record("graph " + name + " redraw"); }
}

/*
 * Empty data class with no fields or behavior.
 */
using UnityEngine;

public class TBattle_Title_Data
{
    public TBattle_Title_Data()
    {
    }
}

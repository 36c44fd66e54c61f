/*
 * Calls THelper.Exit as soon as the component starts.
 */
using UnityEngine;

public class TExitGame_Manger : MonoBehaviour
{
    void Start()
    {
        THelper.Exit();
    }

    void Update()
    {
    }
}

using UnityEngine;

/// <summary>
/// Holder of both fighters in the fight scene; their transforms are parented under this one.
/// </summary>
public class TFighter_Object : MonoBehaviour
{
    private static TFighter_Object FInstance;
    public static TFighter_Object Instance
    {
        get { return FInstance; }
    }

    void Awake()
    {
        FInstance = this;
    }

    void OnDestroy()
    {
        FInstance = null;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hiden()
    {
        gameObject.SetActive(false);
    }
}

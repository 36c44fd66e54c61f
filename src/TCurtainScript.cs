/*
 * Plays a curtain animation before leaving a scene and remembers the scene it leaves so
 * GoToPrvScene can go back. Both public calls set FAction_Flag, so later requests to the same
 * instance are ignored. They place the Circle child at the given point and fire CurtainDown, and
 * GoToScene2 loads whatever NextScene holds. FPrvScene is static and so outlives this object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TCurtainScript : MonoBehaviour {
    Animator Anim;
    GameObject Circle;
    string NextScene = "Level0";

    static TCurtainScript FInstance = null;
    static string FPrvScene = "Title";

    bool FAction_Flag = false;

    public static TCurtainScript Instance
    {
        get { return FInstance; }
    }

	// Use this for initialization
	void Start () {
        FInstance = this;
        Anim = GetComponent<Animator>();
        Circle = gameObject.transform.FindChild("Circle").gameObject;
    }

    void OnDestroy()
    {
        FInstance = null;
    }

    // Update is called once per frame
    void Update () {
	
	}

    public void GoToScene(string _scene_name, Vector2 _vec)
    {
        if (FAction_Flag) return;

        FAction_Flag = true;
        // Last sibling so the curtain draws over the other children of its parent.
        transform.SetAsLastSibling();

        FPrvScene = SceneManager.GetActiveScene().name;
        // Resets timeScale to 1 so that a game paused with timeScale 0 does not freeze an Animator
        // that uses scaled time.
        Time.timeScale = 1;
        NextScene = _scene_name;
        Anim.SetTrigger("CurtainDown");
        Circle.transform.position = _vec;
    }

    public void GoToPrvScene(Vector2 _vec)
    {
        if (FAction_Flag) return;

        transform.SetAsLastSibling();
        FAction_Flag = true;
        Time.timeScale = 1;
        if (string.IsNullOrEmpty(FPrvScene))
        {
            // Falls back to Title when no previous scene was recorded.
            NextScene = "Title";
        }
        else
        {
            NextScene = FPrvScene;
        }
        Anim.SetTrigger("CurtainDown");
        Circle.transform.position = _vec;
    }

    void GoToScene2()
    {
        SceneManager.LoadScene(NextScene);
    }
}

/*
 * Sets up one level button from its own GameObject name: Awake finds the child images and texts,
 * reads the level number from the name and shows it in Level_Text, then Start calls Refish.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class TLevel_Button : MonoBehaviour{

    private UnityEngine.UI.Image Locked_Image;

    private UnityEngine.UI.Text Level_Text;

    private TProFile_Image ProFile_Image;

    private UnityEngine.UI.Image Button_Image;

    private UnityEngine.UI.Button Self_Button;

    private UnityEngine.UI.Text Level_Pass_CC_Text;

    private UnityEngine.UI.Image Diamond_Image;

    private int FLevel;

    private void Awake()
    {
        Locked_Image = THelper.GetChild_Component<Image>(gameObject, "Locked_Image");

        Level_Text = THelper.GetChild_Component<Text>(gameObject, "Level_Text");

        ProFile_Image = THelper.GetChild_Component<TProFile_Image>(gameObject, "ProFile_Image");

        Button_Image = THelper.GetChild_Component<Image>(gameObject, "Image");

        Level_Pass_CC_Text = THelper.GetChild_Component<Text>(gameObject, "Level_Pass_CC_Text");

        Diamond_Image = THelper.GetChild_Component<Image>(gameObject, "Diamond_Image");

        System.Text.RegularExpressions.MatchCollection Level_Matches;
        // Names like "Level_Button12" give level 12; the first match anywhere in the name is used,
        // and a name without the pattern gives level 0.
        Level_Matches = System.Text.RegularExpressions.Regex.Matches(this.name, @"Level_Button(\d+)");
        if (Level_Matches.Count != 0)
        {
            // Digits too large for an int would make int.Parse throw here.
            FLevel = int.Parse(Level_Matches[0].Groups[1].Value);
        }
        else
        {
            FLevel = 0;
        }

        Level_Text.text = string.Format("{0}", FLevel);

        Self_Button = GetComponent<Button>();
    }


    // Use this for initialization
    void Start () {
        // Runs after Awake, so all child references and FLevel are already set when Refish is
        // called.
        Refish();
    }
	
	// Update is called once per frame
	void Update () {
    }

    public void Refish()
    {
    }
}

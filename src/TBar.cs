/*
 * Drives an animated vertical bar on a UI Image. Show sets the total and grows the bar's height
 * from zero over two seconds. Each later write to Point animates the displayed value from its
 * current figure to the new target, at a speed set by the visible height. Update advances both
 * timers every frame, rescales the fill, and fades a flash image while the value sits above the
 * visible height.
 */
using UnityEngine;
using UnityEngine.UI;

public class TBar : MonoBehaviour {
    Image FSelf_Image;
    Image Bar_Image;
    Image Flash_Image;
    float FFrom_Point = 1.0f, FTo_Point = 1.0f;
    float FShow_Time0, FShow_Time1, FTotal_Point, FShow_Point, FPoint;

    float FValue_Time0, FValue_Time1;

	void Awake() 
    {
        FSelf_Image = GetComponent<Image>();

        Bar_Image = THelper.GetChild_Component<Image>(gameObject, "Bar_Image", true);
        Flash_Image = THelper.GetChild_Component<Image>(gameObject, "Flash_Image", true);


        // The bar starts 32 wide and 0 high, and the Show timer grows its height.
        FSelf_Image.rectTransform.sizeDelta = new Vector2(32.0f, 0.0f);
        Bar_Image.fillAmount = 1.0f;
	}
	
	void Start() 
    {
        Flash_Image.gameObject.SetActive(false);
	}
	
	void Update() 
    {
        if (FShow_Time1 > 0.0f)
        {
            FShow_Time1 -= Time.deltaTime;
            if (FShow_Time1 < 0.0f)
                FShow_Time1 = 0.0f;

            FSelf_Image.rectTransform.sizeDelta = new Vector2(32.0f, Mathfx.linear(0.0f, FShow_Point, 1.0f - FShow_Time1 / FShow_Time0));
        }

        if (FValue_Time1 > 0.0f)
        {
            FValue_Time1 -= Time.deltaTime;
            if (FValue_Time1 < 0.0f)
                FValue_Time1 = 0.0f;

            // Progress runs from 0 to 1 as the timer drains, and the int cast drops the fraction,
            // so the shown value moves in whole points.
            FPoint = (int)Mathfx.linear(FFrom_Point, FTo_Point, 1.0f - FValue_Time1 / FValue_Time0);

            if (FPoint > FShow_Point)
            {
                if (!Flash_Image.gameObject.activeSelf)
                    Flash_Image.gameObject.SetActive(true);

                // Alpha is the fraction of the animation still left, so the flash fades out and
                // hides once it reaches zero.
                float _alpha = FValue_Time1 / FValue_Time0;
                Flash_Image.color = new Color(1.0f, 1.0f, 1.0f, _alpha);
                if (_alpha == 0.0f)
                    Flash_Image.gameObject.SetActive(false);
            }
            else
            {
                Bar_Image.fillAmount = Mathf.Min(FPoint, FShow_Point) / FShow_Point;
                if (Flash_Image.gameObject.activeSelf)
                    Flash_Image.gameObject.SetActive(false);
            }
        }
	}

    public void Show(float _total_point = 300, bool _full = true)
    {
        float _ratio = (float)Screen.width / (float)Screen.height;
        // At 16:9 the ratio is about 1.778, giving 450 / 1.778 ≈ 253.1, so with the default total
        // of 300 the visible height is 253.1.
        float _height = 720.0f * 0.625f / _ratio;

        FShow_Time0 = FShow_Time1 = 2.0f;
        FShow_Point = Mathf.Min(_height, _total_point);

        FValue_Time1 = FValue_Time0 = 0.0f;
        if (_full)
        {
            FTotal_Point = FPoint = FTo_Point = FFrom_Point = _total_point;
            Bar_Image.fillAmount = 1.0f;
        }
        else
        {
            FTotal_Point = _total_point;
            FPoint = FTo_Point = FFrom_Point = 0.0f;
            Bar_Image.fillAmount = 0.0f;
        }
    }

    public float Total_Point
    {
        get
        {
            return FTotal_Point;
        }
    }

    public float Point
    {
        get
        {
            return FTo_Point;
        }
        set
        {
            // This starts from the displayed value rather than the old target, so a change during
            // an animation continues from where the bar currently is.
            FFrom_Point = FPoint;
            FTo_Point = Mathf.Clamp(value, 0.0f, FTotal_Point);

            // The duration is the distance divided by the visible height: going from 300 to 200
            // with a height of 253.1 takes about 0.4 s.
            FValue_Time1 = FValue_Time0 = Mathf.Abs(FFrom_Point - FTo_Point) / FShow_Point;
        }
    }

    public float fillAmount
    {
        get
        {
            return Bar_Image.fillAmount;
        }
    }
}

/*
 * Implements a stat-allocation panel for six stats and a body type. Awake finds the child widgets
 * by name and wires every button. Show copies the saved values from GameData into private working
 * fields and plots the saved stats as radar series 0. The add and subtract buttons change only the
 * working fields, and Update_Text redraws the labels, button states and radar series 1 from them.
 * OK sends the working values through TLevel_Client, and watching an ad requests extra points;
 * both replies arrive through the TEventArgs handler, which hides the busy window that each
 * request opened.
 */
#region Using

using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

#endregion

public class TStrength_Plane : MonoBehaviour
{
  /// <summary>
  /// Placement ID passed to Advertisement.Show when the point button is pressed.
  /// </summary>
  private const string UNITY3D_ADS_ID = "rewardedVideo";
  /// <summary>
  /// Set in Awake and cleared in OnDestroy, so Instance is null before Awake and after the panel is
  /// destroyed.
  /// </summary>
  private static TStrength_Plane FInstance;

  private Button Back_Button;
  private Text Level_Text;
  private Text Point_Text;
  private Button Point_Button;

  private Text Strength_Point_Text;
  private Button Sub_Strength_Point_Button;
  private Button Add_Strength_Point_Button;
  private Text Speed_Point_Text;
  private Button Sub_Speed_Point_Button;
  private Button Add_Speed_Point_Button;
  private Text Physical_Point_Text;
  private Button Sub_Physical_Point_Button;
  private Button Add_Physical_Point_Button;
  private Text Agility_Point_Text;
  private Button Sub_Agility_Point_Button;
  private Button Add_Agility_Point_Button;
  private Text Force_Point_Text;
  private Button Sub_Force_Point_Button;
  private Button Add_Force_Point_Button;
  private Text Awake_Point_Text;
  private Button Sub_Awake_Point_Button;
  private Button Add_Awake_Point_Button;
  private Button OK_Button;

  public AudioClip Click_Button_AudioClip;
  public AudioClip GetPoint_AudioClip;

  private Button Body_Type_Button0;
  private Button Body_Type_Button1;

  /// <summary>
  /// Holds two series of six values: index 0 is the saved stats and index 1 is the pending stats
  /// being edited.
  /// </summary>
  private WMG_Radar_Graph RadarGraph;
  public AudioClip Show_AudioClip;

  public AudioClip Player0_AudioClip;
  public AudioClip Player1_AudioClip;

  public static TStrength_Plane Instance
  {
    get { return FInstance; }
  }

  void Awake()
  {
    FInstance = this;

    // Every widget is found by its child object name, so renaming a child in the scene breaks the
    // matching lookup here.
    RadarGraph = THelper.GetChild_Component<WMG_Radar_Graph>(this.gameObject, "RadarGraph");
    
    // Back_Button
    Back_Button = THelper.GetChild_Component<Button>(this.gameObject, "Back_Button");
    // Leaving does not save or revert the working fields; the next Show reloads them from
    // GameData.
    Back_Button.onClick.AddListener
    (
      delegate()
      {
        // 放音效
        TTitle_Manger.Instance.PlaySound(TTitle_Manger.TAudioClip_Ids.Press_Button);
        // 返回标题界面
        TTitle_Manger.Instance.Plane_Id = TTitle_Manger.TPlane_Ids.Logo_Plane;
      }
    );

    // Level_Text
    Level_Text = THelper.GetChild_Component<Text>(this.gameObject, "Level_Text");

    // Point_Text
    Point_Text = THelper.GetChild_Component<Text>(this.gameObject, "Point_Text");

    // Point_Button
    Point_Button = THelper.GetChild_Component<Button>(this.gameObject, "Point_Button");
    // The ad result is handled in HandleShowResult, which requests the extra points.
    Point_Button.onClick.AddListener
    (
      delegate()
      {
         // 声明广告选项
         ShowOptions Options = new ShowOptions();
         Options.resultCallback = HandleShowResult;
         // 播放广告
         Advertisement.Show(UNITY3D_ADS_ID, Options);
      }
    );

    // Strength_Point_Text
    Strength_Point_Text = THelper.GetChild_Component<Text>(this.gameObject, "Strength_Point_Text");
    
    // Sub_Strength_Point_Button
    Sub_Strength_Point_Button = THelper.GetChild_Component<Button>(this.gameObject, "Sub_Strength_Point_Button");
    Sub_Strength_Point_Button.onClick.AddListener
    (
      delegate()
      {
        // A stat can't drop below its saved value, so only points spent since the last Show can be
        // taken back.
        if(FStrength_Point > GameData.Instance.Strength_Point)
        {
          FStrength_Point--;

          Update_Text();

          // 放音效
          THelper.PlaySound(Click_Button_AudioClip);

          // Runs after Update_Text has written the new value into series 1, so the graph redraws
          // with current data.
          RadarGraph.DataSeriesChanged();
        }
      }
    );

    // Add_Strength_Point_Button
    Add_Strength_Point_Button = THelper.GetChild_Component<Button>(this.gameObject, "Add_Strength_Point_Button");
    Add_Strength_Point_Button.onClick.AddListener
    (
      delegate()
      {
        // Adding needs at least one unspent point from Get_Point, and the cap of 100 keeps the
        // Lerp factor in Update_Text within 0 to 1.
        if(Get_Point() > 0 && FStrength_Point < 100)
        {
          FStrength_Point++;

          Update_Text();

          // 放音效
          THelper.PlaySound(Click_Button_AudioClip);

          RadarGraph.DataSeriesChanged();
        }
      }
    );

    // Speed_Point_Text
    Speed_Point_Text = THelper.GetChild_Component<Text>(this.gameObject, "Speed_Point_Text");

    // Sub_Speed_Point_Button
    Sub_Speed_Point_Button = THelper.GetChild_Component<Button>(this.gameObject, "Sub_Speed_Point_Button");
    // The remaining five stats repeat the strength pattern: the subtract button is floored at the
    // saved GameData value, and the add button is capped by the unspent points and by 100.
    Sub_Speed_Point_Button.onClick.AddListener
    (
      delegate()
      {
        if(FSpeed_Point > GameData.Instance.Speed_Point)
        {
          FSpeed_Point--;

          Update_Text();

          // 放音效
          THelper.PlaySound(Click_Button_AudioClip);

          RadarGraph.DataSeriesChanged();
        }
      }
    );

    // Add_Speed_Point_Button
    Add_Speed_Point_Button = THelper.GetChild_Component<Button>(this.gameObject, "Add_Speed_Point_Button");
    Add_Speed_Point_Button.onClick.AddListener
    (
      delegate()
      {
        if(Get_Point() > 0 && FSpeed_Point < 100)
        {
          FSpeed_Point++;

          Update_Text();

          // 放音效
          THelper.PlaySound(Click_Button_AudioClip);

          RadarGraph.DataSeriesChanged();
        }
      }
    );

    // Physical_Point_Text
    Physical_Point_Text = THelper.GetChild_Component<Text>(this.gameObject, "Physical_Point_Text");

    // Sub_Physical_Point_Button
    Sub_Physical_Point_Button = THelper.GetChild_Component<Button>(this.gameObject, "Sub_Physical_Point_Button");
    Sub_Physical_Point_Button.onClick.AddListener
    (
      delegate()
      {
        if(FPhysical_Point > GameData.Instance.Physical_Point)
        {
          FPhysical_Point--;

          Update_Text();

          // 放音效
          THelper.PlaySound(Click_Button_AudioClip);

          RadarGraph.DataSeriesChanged();
        }
      }
    );

    // Add_Physical_Point_Button
    Add_Physical_Point_Button = THelper.GetChild_Component<Button>(this.gameObject, "Add_Physical_Point_Button");
    Add_Physical_Point_Button.onClick.AddListener
    (
      delegate()
      {
        if(Get_Point() > 0 && FPhysical_Point < 100)
        {
          FPhysical_Point++;

          Update_Text();

          // 放音效
          THelper.PlaySound(Click_Button_AudioClip);

          RadarGraph.DataSeriesChanged();
        }
      }
    );

    // Agility_Point_Text
    Agility_Point_Text = THelper.GetChild_Component<Text>(this.gameObject, "Agility_Point_Text");

    // Sub_Agility_Point_Button
    Sub_Agility_Point_Button = THelper.GetChild_Component<Button>(this.gameObject, "Sub_Agility_Point_Button");
    Sub_Agility_Point_Button.onClick.AddListener
    (
      delegate()
      {
        if(FAgility_Point > GameData.Instance.Agility_Point)
        {
          FAgility_Point--;

          Update_Text();

          // 放音效
          THelper.PlaySound(Click_Button_AudioClip);

          RadarGraph.DataSeriesChanged();
        }
      }
    );

    // Add_Agility_Point_Button
    Add_Agility_Point_Button = THelper.GetChild_Component<Button>(this.gameObject, "Add_Agility_Point_Button");
    Add_Agility_Point_Button.onClick.AddListener
    (
      delegate()
      {
        if(Get_Point() > 0 && FAgility_Point < 100)
        {
          FAgility_Point++;

          Update_Text();

          // 放音效
          THelper.PlaySound(Click_Button_AudioClip);

          RadarGraph.DataSeriesChanged();
        }
      }
    );

    // Force_Point_Text
    Force_Point_Text = THelper.GetChild_Component<Text>(this.gameObject, "Force_Point_Text");

    // Sub_Force_Point_Button
    Sub_Force_Point_Button = THelper.GetChild_Component<Button>(this.gameObject, "Sub_Force_Point_Button");
    Sub_Force_Point_Button.onClick.AddListener
    (
      delegate()
      {
        if(FForce_Point > GameData.Instance.Force_Point)
        {
          FForce_Point--;

          Update_Text();

          // 放音效
          THelper.PlaySound(Click_Button_AudioClip);

          RadarGraph.DataSeriesChanged();
        }
      }
    );

    // Add_Force_Point_Button
    Add_Force_Point_Button = THelper.GetChild_Component<Button>(this.gameObject, "Add_Force_Point_Button");
    Add_Force_Point_Button.onClick.AddListener
    (
      delegate()
      {
        if(Get_Point() > 0 && FForce_Point < 100)
        {
          FForce_Point++;

          Update_Text();

          // 放音效
          THelper.PlaySound(Click_Button_AudioClip);

          RadarGraph.DataSeriesChanged();
        }
      }
    );

    // Awake_Point_Text
    Awake_Point_Text = THelper.GetChild_Component<Text>(this.gameObject, "Awake_Point_Text");

    // Sub_Awake_Point_Button
    Sub_Awake_Point_Button = THelper.GetChild_Component<Button>(this.gameObject, "Sub_Awake_Point_Button");
    Sub_Awake_Point_Button.onClick.AddListener
    (
      delegate()
      {
        if(FAwake_Point > GameData.Instance.Awake_Point)
        {
          FAwake_Point--;

          Update_Text();

          // 放音效
          THelper.PlaySound(Click_Button_AudioClip);

          RadarGraph.DataSeriesChanged();
        }
      }
    );

    // Add_Awake_Point_Button
    Add_Awake_Point_Button = THelper.GetChild_Component<Button>(this.gameObject, "Add_Awake_Point_Button");
    Add_Awake_Point_Button.onClick.AddListener
    (
      delegate()
      {
        if(Get_Point() > 0 && FAwake_Point < 100)
        {
          FAwake_Point++;

          Update_Text();

          // 放音效
          THelper.PlaySound(Click_Button_AudioClip);

          RadarGraph.DataSeriesChanged();
        }
      }
    );

    // OK_Button
    OK_Button = THelper.GetChild_Component<Button>(this.gameObject, "OK_Button");
    // Sends the body type and all six working values together; the busy window stays up until the
    // Ret_Update_Point reply hides it.
    OK_Button.onClick.AddListener
    (
      delegate()
      {
        // 避免重复提交请求
        TBusy_Window.Instance.Show();

        // 提交请求
        TLevel_Client.Instance.Req_Update_Point(FBody_Type, FStrength_Point, FSpeed_Point, FPhysical_Point, FAgility_Point, FForce_Point, FAwake_Point);
      }
    );

    // The body type buttons only set FBody_Type and refresh; the radar graph does not depend on
    // it, so no DataSeriesChanged call is made.
    Body_Type_Button0 = THelper.GetChild_Component<Button>(this.gameObject, "Body_Type_Button0");
    Body_Type_Button0.onClick.AddListener
    (
      delegate()
      {
        // 放音效
        THelper.PlaySound(Player0_AudioClip);

        // 记下数值
        FBody_Type = 0;

        Update_Text();
      }
    );

    Body_Type_Button1 = THelper.GetChild_Component<Button>(this.gameObject, "Body_Type_Button1");
    Body_Type_Button1.onClick.AddListener
    (
      delegate()
      {
        // 放音效
        THelper.PlaySound(Player1_AudioClip);

        // 记下数值
        FBody_Type = 1;

        Update_Text();
      }
    );
  }

  // Use this for initialization
  void Start()
  {
    // 注册事件
    TEventArgs.OnEventArgs += new TEventArgs.OnEventArgsHandler(OnEventArgs);

  }

  // 销毁时注销事件
  void OnDestroy()
  {
    // Removing a new delegate works because delegates compare equal when their target and method
    // match, so the handler added in Start is the one removed.
    TEventArgs.OnEventArgs -= new TEventArgs.OnEventArgsHandler(OnEventArgs);
    FInstance = null;
  }

  // TEvent事件系统返回接口
  void OnEventArgs(TEventArgs e)
  {
    // Handles the replies to the two requests this panel sends. Each case first hides the busy
    // window opened before its request.
    switch (e.ID)
    {
      // Reply to the ad request; the number of points granted is read from the "Add_Point" entry
      // and shown on the thank-you panel.
      case TEventArgs.IDs.Ret_Add_Point:
      {
        // 无繁忙状态
        TBusy_Window.Instance.Hiden();
        
        // 显示感谢面板
        TThank_You_Plane.Instance.Show(e.Get<int>("Add_Point"));

        break;
      }

      // Reply to the OK request. Update_Text compares the working values with GameData again, so
      // the colours and the OK button reflect whatever GameData now holds.
      case TEventArgs.IDs.Ret_Update_Point:
      {
        // 无繁忙状态
        TBusy_Window.Instance.Hiden();

        // 更新文本
        Update_Text();

        // 打开强化面板
        TPower_Up_Plane.Instance.Show();

        break;
      }
    }
  }
  
  // Update is called once per frame
  void Update()
  {
    // 获得了属性点
    if (FPoint_Text_Time > 0.0f)
    {
      // Counts the bounce timer down from 1 second. The clamp makes the last frame use an easing
      // argument of exactly 1.0, after which the block stops running.
      FPoint_Text_Time -= Time.deltaTime;
      if (FPoint_Text_Time < 0.0f)
      {
        FPoint_Text_Time = 0.0f;
      }

      // 缩放弹跳
      float Scale = Mathfx.easeInOutBounce(1.5f, 1.0f, 1.0f - FPoint_Text_Time);

      // The easing argument is 1 minus the remaining time, so it rises from 0 to 1 while the timer
      // counts down.
      Point_Text.transform.localScale = new Vector3(Scale, Scale, Scale);
    }
  }

  // 视频广告结果
  private void HandleShowResult(ShowResult result)
  {
    // 避免重复提交请求
    TBusy_Window.Instance.Show();

    // 请求增加属性点
    TLevel_Client.Instance.Req_Add_Point();
  }

  // 属性点文本动画剩余时间
  private float FPoint_Text_Time = 0.0f;

  // 外观形态
  private int FBody_Type = 0;

  // 力量
  private int FStrength_Point = 0;

  // 速度
  private int FSpeed_Point = 0;

  // 体魄
  private int FPhysical_Point = 0;

  // 敏捷
  private int FAgility_Point = 0;

  // 格斗
  private int FForce_Point = 0;

  // 悟性
  private int FAwake_Point = 0;

  /// <summary>
  /// Restarts the bounce animation on the point label for one second and refreshes the displayed
  /// count.
  /// </summary>
  public void Show_Add_Point()
  {
    // 放音效
    THelper.PlaySound(GetPoint_AudioClip);

    FPoint_Text_Time = 1.0f;

    Update_Text();
  }

  // 获取属性点
  private int Get_Point()
  {
    // Unspent points are the saved pool minus everything added since Show. For example, with Point
    // 5, strength saved 10 and working 12, and speed saved 8 and working 9, the result is 5 - 2 -
    // 1 = 2.
    return GameData.Instance.Point - (FStrength_Point - GameData.Instance.Strength_Point) - (FSpeed_Point - GameData.Instance.Speed_Point)
      - (FPhysical_Point - GameData.Instance.Physical_Point) - (FAgility_Point - GameData.Instance.Agility_Point)
      - (FForce_Point - GameData.Instance.Force_Point) - (FAwake_Point - GameData.Instance.Awake_Point);
  }

  // 更新文本显示
  public void Update_Text()
  {
    // The result is computed once here and reused for the label and for every add button.
    int Point = Get_Point();
    Level_Text.text = string.Format("Lv{0}", GameData.Instance.Level);
    Point_Text.text = string.Format("{0}", Point);
    // The point count is green when nothing has been spent and red once any point is pending.
    Point_Text.color = (GameData.Instance.Point == Point) ? Color.green : Color.red;
    Strength_Point_Text.text = string.Format("{0}", FStrength_Point);
    // Each stat turns yellow when it differs from its saved value.
    Strength_Point_Text.color = (GameData.Instance.Strength_Point == FStrength_Point)
      ? Color.green : Color.yellow;
    Speed_Point_Text.text = string.Format("{0}", FSpeed_Point);
    Speed_Point_Text.color = (GameData.Instance.Speed_Point == FSpeed_Point)
      ? Color.green : Color.yellow;
    Physical_Point_Text.text = string.Format("{0}", FPhysical_Point);
    Physical_Point_Text.color = (GameData.Instance.Physical_Point == FPhysical_Point)
      ? Color.green : Color.yellow;
    Agility_Point_Text.text = string.Format("{0}", FAgility_Point);
    Agility_Point_Text.color = (GameData.Instance.Agility_Point == FAgility_Point)
      ? Color.green : Color.yellow;
    Force_Point_Text.text = string.Format("{0}", FForce_Point);
    Force_Point_Text.color = (GameData.Instance.Force_Point == FForce_Point)
      ? Color.green : Color.yellow;
    Awake_Point_Text.text = string.Format("{0}", FAwake_Point);
    Awake_Point_Text.color = (GameData.Instance.Awake_Point == FAwake_Point)
      ? Color.green : Color.yellow;

    // These enable rules mirror the checks inside the click handlers, so a disabled button matches
    // a press that would do nothing.
    Sub_Strength_Point_Button.interactable = (FStrength_Point > GameData.Instance.Strength_Point);
    Add_Strength_Point_Button.interactable = (Point > 0 && FStrength_Point < 100);
    Sub_Speed_Point_Button.interactable = (FSpeed_Point > GameData.Instance.Speed_Point);
    Add_Speed_Point_Button.interactable = (Point > 0 && FSpeed_Point < 100);
    Sub_Physical_Point_Button.interactable = (FPhysical_Point > GameData.Instance.Physical_Point);
    Add_Physical_Point_Button.interactable = (Point > 0 && FPhysical_Point < 100);
    Sub_Agility_Point_Button.interactable = (FAgility_Point > GameData.Instance.Agility_Point);
    Add_Agility_Point_Button.interactable = (Point > 0 && FAgility_Point < 100);
    Sub_Force_Point_Button.interactable = (FForce_Point > GameData.Instance.Force_Point);
    Add_Force_Point_Button.interactable = (Point > 0 && FForce_Point < 100);
    Sub_Awake_Point_Button.interactable = (FAwake_Point > GameData.Instance.Awake_Point);
    Add_Awake_Point_Button.interactable = (Point > 0 && FAwake_Point < 100);
    // OK is enabled only when something would change. Because stats can't go below their saved
    // values, a differing point count means at least one point was spent.
    OK_Button.interactable = (Point != GameData.Instance.Point) || (FBody_Type != GameData.Instance.Body_Type);

    List<float> Series = RadarGraph.Datas_List[1];
    // Maps 0–100 onto 20–100 so a zero stat still draws a visible spoke. For example, 50 gives 20
    // + 80 × 0.5 = 60. The 100.0f divisor forces float division.
    Series[0] = Mathf.Lerp(20.0f, 100.0f, FStrength_Point / 100.0f);
    Series[1] = Mathf.Lerp(20.0f, 100.0f, FSpeed_Point / 100.0f);
    Series[2] = Mathf.Lerp(20.0f, 100.0f, FPhysical_Point / 100.0f);
    Series[3] = Mathf.Lerp(20.0f, 100.0f, FAgility_Point / 100.0f);
    Series[4] = Mathf.Lerp(20.0f, 100.0f, FForce_Point / 100.0f);
    Series[5] = Mathf.Lerp(20.0f, 100.0f, FAwake_Point / 100.0f);

    // Only the button for the body type not currently chosen is clickable.
    Body_Type_Button0.interactable = (FBody_Type == 1);
    Body_Type_Button1.interactable = (FBody_Type == 0);
  }

  // 进入面板
  public void Show()
  {
    // 放音效
    THelper.PlaySound(Show_AudioClip);

    // Stretches the panel over its whole parent, leaving 64 units free along the bottom edge.
    RectTransform Trans = gameObject.GetComponent<RectTransform>();
    Trans.anchorMax = new Vector2(1.0f, 1.0f);
    Trans.anchorMin = new Vector2(0.0f, 0.0f);
    Trans.offsetMax = new Vector2(0.0f, 0.0f);
    Trans.offsetMin = new Vector2(0.0f, 64.0f);
    gameObject.SetActive(true);

    // 播放音乐
    THelper.PlayMusic("bgm/strength", 1.0f, 1.0f, true);

    // 属性数据
    if (RadarGraph.Datas_List.Count == 0)
    {
      // On the first Show, the graph is given six axes and two series of six zeros; Update_Text
      // indexes series 1, so it relies on this having run.
      RadarGraph.numPoints = 6;
      for (int i = 0; i < 2; ++ i)
      {
        List<float> Empty_Series = new List<float>();
        for (int j = 0; j < 6; ++ j)
        {
          Empty_Series.Add(0.0f);
        }

        RadarGraph.Datas_List.Add(Empty_Series);
      }
    }

    // The saved stats go into series 0 before the working fields are copied, and Update_Text below
    // then fills series 1 from the working fields, so the pending shape starts equal to the saved
    // one.
    List<float> Series = RadarGraph.Datas_List[0];
    Series[0] = Mathf.Lerp(20.0f, 100.0f, GameData.Instance.Strength_Point / 100.0f);
    Series[1] = Mathf.Lerp(20.0f, 100.0f, GameData.Instance.Speed_Point / 100.0f);
    Series[2] = Mathf.Lerp(20.0f, 100.0f, GameData.Instance.Physical_Point / 100.0f);
    Series[3] = Mathf.Lerp(20.0f, 100.0f, GameData.Instance.Agility_Point / 100.0f);
    Series[4] = Mathf.Lerp(20.0f, 100.0f, GameData.Instance.Force_Point / 100.0f);
    Series[5] = Mathf.Lerp(20.0f, 100.0f, GameData.Instance.Awake_Point / 100.0f);

    // Copying from GameData discards any edits left over from an earlier visit.
    FBody_Type = GameData.Instance.Body_Type;
    FStrength_Point = GameData.Instance.Strength_Point;
    FSpeed_Point = GameData.Instance.Speed_Point;
    FPhysical_Point = GameData.Instance.Physical_Point;
    FAgility_Point = GameData.Instance.Agility_Point;
    FForce_Point = GameData.Instance.Force_Point;
    FAwake_Point = GameData.Instance.Awake_Point;

    Update_Text();
  }

  // 离开面板
  public void Hiden()
  {
    // Only deactivates the panel; the working fields keep their values until the next Show
    // overwrites them.
    gameObject.SetActive(false);
  }
};

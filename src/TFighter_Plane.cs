/*
 * Builds the on-screen fight controls. Awake sets the singleton, finds the control buttons under
 * the Canvas and attaches pointer callbacks that write press flags onto
 * TPlayBoxer_Manger.Instance.Boxer_Fighter1. Strike buttons only raise their flag on pointer down.
 * Guard and both move buttons also lower it on pointer up, so they act as held inputs. Start hides
 * the panel, and Show later stretches it over its parent below a strip of THelper.AD_Height.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class TFighter_Plane : MonoBehaviour {

	private static TFighter_Plane FInstance;

	[HideInInspector]
	public GameObject Button_Groups;

	private Button Hook_Right_Button, Guard_Button, Hook_Left_Button, Jab_Button, Uppercut_Button, Move_Right_Button, Move_Left_Button;

	public static TFighter_Plane Instance{
		get { return FInstance; }
	}
	
	void Awake () { 
		FInstance = this;

		GameObject _canvas = THelper.Get_GameObject ("Canvas", true);
		Button_Groups = THelper.GetChild_GameObject (_canvas, "Button_Groups", true);

		Hook_Right_Button = THelper.GetChild_Component<Button> (_canvas, "Hook_Right_Button", true);
		// Each button must already carry an EventTrigger, because a null result here would fail
		// inside AddEventTrigger.
		EventTrigger _event_trigger0 = Hook_Right_Button.GetComponent<EventTrigger> ();
		// The lambda looks up TPlayBoxer_Manger.Instance when the pointer event fires, not during
		// Awake, so the manager only has to exist by the time a button is touched.
		AddEventTrigger(_event_trigger0, EventTriggerType.PointerDown, () => { TPlayBoxer_Manger.Instance.Boxer_Fighter1.Hook_Right_Button_Down = true; } );

		Hook_Left_Button = THelper.GetChild_Component<Button> (_canvas, "Hook_Left_Button", true);
		EventTrigger _event_trigger1 = Hook_Left_Button.GetComponent<EventTrigger> ();
		AddEventTrigger(_event_trigger1, EventTriggerType.PointerDown, () => { TPlayBoxer_Manger.Instance.Boxer_Fighter1.Hook_Left_Button_Down = true; } );

		Jab_Button = THelper.GetChild_Component<Button> (_canvas, "Jab_Button", true);
		EventTrigger _event_trigger2 = Jab_Button.GetComponent<EventTrigger> ();
		AddEventTrigger(_event_trigger2, EventTriggerType.PointerDown, () => { TPlayBoxer_Manger.Instance.Boxer_Fighter1.Jab_Button_Down = true; } );

		Uppercut_Button = THelper.GetChild_Component<Button> (_canvas, "Uppercut_Button", true);
		EventTrigger _event_trigger3 = Uppercut_Button.GetComponent<EventTrigger> ();
		AddEventTrigger(_event_trigger3, EventTriggerType.PointerDown, () => { TPlayBoxer_Manger.Instance.Boxer_Fighter1.Uppercut_Button_Down = true; } );

		Guard_Button = THelper.GetChild_Component<Button> (_canvas, "Guard_Button", true);
		EventTrigger _event_trigger4 = Guard_Button.GetComponent<EventTrigger> ();
		// Unlike the strike buttons above, Guard also clears its flag on PointerUp, so it stays
		// true only while held; nothing in this class resets the strike flags.
		AddEventTrigger(_event_trigger4, EventTriggerType.PointerDown, () => { TPlayBoxer_Manger.Instance.Boxer_Fighter1.Guard_Button_Down = true; } );
		AddEventTrigger(_event_trigger4, EventTriggerType.PointerUp, () => { TPlayBoxer_Manger.Instance.Boxer_Fighter1.Guard_Button_Down = false; } );

		Move_Right_Button = THelper.GetChild_Component<Button> (_canvas, "Move_Right_Button", true);
		EventTrigger _event_trigger5 = Move_Right_Button.GetComponent<EventTrigger> ();
		AddEventTrigger(_event_trigger5, EventTriggerType.PointerDown, () => { TPlayBoxer_Manger.Instance.Boxer_Fighter1.Move_Right_Button_Down = true; } );
		AddEventTrigger(_event_trigger5, EventTriggerType.PointerUp, () => { TPlayBoxer_Manger.Instance.Boxer_Fighter1.Move_Right_Button_Down = false; } );

		Move_Left_Button = THelper.GetChild_Component<Button> (_canvas, "Move_Left_Button", true);
		EventTrigger _event_trigger6 = Move_Left_Button.GetComponent<EventTrigger> ();
		AddEventTrigger(_event_trigger6, EventTriggerType.PointerDown, () => { TPlayBoxer_Manger.Instance.Boxer_Fighter1.Move_Left_Button_Down = true; } );
		AddEventTrigger(_event_trigger6, EventTriggerType.PointerUp, () => { TPlayBoxer_Manger.Instance.Boxer_Fighter1.Move_Left_Button_Down = false; } );
	}

	/// <summary>
	/// Wraps a parameterless action in a TriggerEvent that ignores the BaseEventData and appends it
	/// as a new entry. Existing entries are kept, so adding the same type twice fires the action
	/// twice.
	/// </summary>
	void AddEventTrigger (EventTrigger eventTrigger, EventTriggerType triggerType, UnityEngine.Events.UnityAction action) {
		EventTrigger.TriggerEvent trigger_event = new EventTrigger.TriggerEvent ();
		trigger_event.AddListener ((eventData) => action.Invoke());

		EventTrigger.Entry entry = new EventTrigger.Entry { callback = trigger_event, eventID = triggerType };
		eventTrigger.triggers.Add(entry);
	}
	
	void Start () {
		Hiden ();
	}
	
	void Update () {
	}

	public void Show () {
		RectTransform _rect = this.gameObject.GetComponent <RectTransform> ();
        _rect.anchoredPosition = Vector2.zero;
        _rect.anchorMax = new Vector2 (1f, 1.0f);
        _rect.anchorMin = new Vector2 (0.0f, 0.0f);
		// Anchors 0..1 stretch the panel over its parent, and only the top edge is inset; e.g.
		// AD_Height 100 puts the top 100 units below the parent's top.
		_rect.offsetMax = new Vector2 (0, -THelper.AD_Height);
		_rect.offsetMin = new Vector2 (0, 0);
		this.gameObject.SetActive (true);
	}
	
	public void Hiden () {
		this.gameObject.SetActive (false);
	}
}

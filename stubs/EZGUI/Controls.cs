// Stand-in for EZ GUI's controls: the control interfaces, POINTER_INFO, the delegates, and
// AutoSpriteControlBase with UIButton, UIStateToggleBtn, UITextField, UISlider and UIProgressBar.
// Controls keep their text, state, hidden flag, colour and delegates; a tap comes from
// UIManager.Tap, a slider's drag from UIManager.Drag, which check visibility, input locks and
// the enabled flag first.
using System;
using UnityEngine;

public interface IUIObject
{
	bool controlIsEnabled { get; set; }
	GameObject gameObject { get; }
	Transform transform { get; }
	string name { get; set; }
}

public interface IControl
{
}

public interface IKeyFocusable
{
	string Content { get; set; }
	// Enter: hands the content to the commit delegate.
	void Commit();
}

public interface IEZDragDrop
{
	object Data { get; set; }
}

public struct POINTER_INFO
{
	public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, TAP, MOVE, MOVE_OFF, RELEASE_OFF, DRAG }

	public INPUT_EVENT evt;
	public IUIObject targetObj;
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);
public delegate void EZValueChangedDelegate(IUIObject obj);
public delegate void EZKeyboardCommitDelegate(IKeyFocusable control);

public abstract class AutoSpriteControlBase : SpriteBase, IControl, IUIObject
{
	// The label; when set, Text reads and writes it.
	public SpriteText spriteText;
	// Sprites drawn over the control (state highlights).
	public SpriteRoot[] layers = new SpriteRoot[0];
	public string text = "";
	bool isEnabled = true;
	EZInputDelegate inputDelegate;
	protected EZValueChangedDelegate changeDelegate;

	public virtual bool controlIsEnabled
	{
		get { return isEnabled; }
		set { isEnabled = value; }
	}

	public string Text
	{
		get { return spriteText != null ? spriteText.Text : text; }
		set
		{
			text = value;
			if (spriteText != null)
				spriteText.Text = value;
		}
	}

	public override void Hide(bool tf)
	{
		base.Hide(tf);
		if (spriteText != null)
			spriteText.Hide(tf);
	}

	public void SetInputDelegate(EZInputDelegate del)
	{
		inputDelegate = del;
	}

	public void SetValueChangedDelegate(EZValueChangedDelegate del)
	{
		changeDelegate = del;
	}

	internal virtual bool Disabled
	{
		get { return !controlIsEnabled; }
	}

	internal virtual void OnTap()
	{
		DeliverTap();
	}

	// The input delegate sees the tap first and may rewrite ptr.evt; true while it is still a tap.
	protected bool DeliverTap()
	{
		return Deliver(POINTER_INFO.INPUT_EVENT.TAP);
	}

	protected internal bool Deliver(POINTER_INFO.INPUT_EVENT evt)
	{
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.evt = evt;
		ptr.targetObj = this;
		if (inputDelegate != null)
			inputDelegate(ref ptr);
		return ptr.evt == evt;
	}
}

public class UIButton : AutoSpriteControlBase, IEZDragDrop
{
	public enum CONTROL_STATE { NORMAL, OVER, ACTIVE, DISABLED }

	public AudioSource soundOnOver;
	public AudioSource soundOnClick;
	CONTROL_STATE controlState;

	public object Data { get; set; }

	public override bool controlIsEnabled
	{
		get { return base.controlIsEnabled; }
		set
		{
			base.controlIsEnabled = value;
			controlState = value ? CONTROL_STATE.NORMAL : CONTROL_STATE.DISABLED;
		}
	}

	public void SetControlState(CONTROL_STATE s)
	{
		controlState = s;
	}

	internal override bool Disabled
	{
		get { return base.Disabled || controlState == CONTROL_STATE.DISABLED; }
	}

	internal override void OnTap()
	{
		if (DeliverTap())
			Clicked();
	}

	protected virtual void Clicked()
	{
		if (soundOnClick != null)
			soundOnClick.Play();
		if (changeDelegate != null)
			changeDelegate(this);
	}
}

public class UIStateToggleBtn : AutoSpriteControlBase
{
	// State names in toggle order, e.g. "On", "Off", "Disable".
	public string[] states = new string[0];
	int curState;

	public string StateName
	{
		get { return states[curState]; }
	}

	public int GetStateIndex(string stateName)
	{
		return Array.IndexOf(states, stateName);
	}

	public void SetToggleState(int s)
	{
		if (s >= 0 && s < states.Length)
			curState = s;
	}

	public void SetToggleState(string stateName)
	{
		SetToggleState(GetStateIndex(stateName));
	}

	public void ToggleState()
	{
		curState = (curState + 1) % states.Length;
	}

	// The state has already moved on when the delegates see the tap.
	internal override void OnTap()
	{
		ToggleState();
		if (DeliverTap() && changeDelegate != null)
			changeDelegate(this);
	}
}

public class UITextField : AutoSpriteControlBase, IKeyFocusable
{
	EZKeyboardCommitDelegate commitDelegate;

	public string Content
	{
		get { return Text; }
		set { Text = value; }
	}

	public void SetCommitDelegate(EZKeyboardCommitDelegate del)
	{
		commitDelegate = del;
	}

	public void Commit()
	{
		if (commitDelegate != null)
			commitDelegate(this);
	}

	internal override void OnTap()
	{
		UIManager.instance.FocusObject = this;
		DeliverTap();
	}
}

public class UISlider : AutoSpriteControlBase
{
	public float defaultValue;
	float value;

	public float Value
	{
		get { return value; }
		set { this.value = Math.Clamp(value, 0f, 1f); }
	}

	void Start()
	{
		Value = defaultValue;
	}

	// The knob moved to v: the value-changed delegate hears the move, the input delegate the release.
	internal void DragTo(float v)
	{
		Value = v;
		if (changeDelegate != null)
			changeDelegate(this);
		Deliver(POINTER_INFO.INPUT_EVENT.RELEASE);
	}
}

public class UIProgressBar : AutoSpriteControlBase
{
	float value;

	public float Value
	{
		get { return value; }
		set { this.value = Math.Clamp(value, 0f, 1f); }
	}
}

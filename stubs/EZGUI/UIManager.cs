// Stand-in for EZ GUI's UIManager: the singleton that owns input (a lock counter behind
// blockInput, the keyboard focus). Its own host-facing members Tap(name), Drag(name, value) and
// Type(text) play a player's tap on a control, drag of a slider and typing into the focused
// field, logging "[ezgui] ..." lines.
using System.Collections.Generic;
using UnityEngine;

public class UIManager : MonoBehaviour
{
	static UIManager inst;

	public IKeyFocusable FocusObject;
	int inputLocks;

	// The scene's UIManager, or one made on first use and kept across scenes.
	public static UIManager instance
	{
		get
		{
			if (inst == null)
				inst = EZAnimator.Spawn<UIManager>("UIManager");
			return inst;
		}
	}

	public bool blockInput
	{
		get { return inputLocks > 0; }
	}

	void Awake()
	{
		inst = this;
	}

	public void LockInput()
	{
		inputLocks++;
	}

	public void UnlockInput()
	{
		if (inputLocks > 0)
			inputLocks--;
	}

	// Taps the active, visible control whose GameObject is named so (the newest such object); like
	// a pointer ray, it needs the control's collider, if it has one, to be enabled.
	public bool Tap(string name)
	{
		AutoSpriteControlBase control = Reach("tap " + name, name);
		if (control == null)
			return false;
		control.OnTap();
		return true;
	}

	// Drags the knob of the slider named so to value (0 to 1) and lets go there, like Tap's checks.
	public bool Drag(string name, float value)
	{
		UISlider slider = Reach("drag " + name + " to " + value.ToString(System.Globalization.CultureInfo.InvariantCulture), name) as UISlider;
		if (slider == null)
			return false;
		slider.DragTo(value);
		return true;
	}

	// The control a pointer reaches, or null after logging why it is refused.
	AutoSpriteControlBase Reach(string action, string name)
	{
		AutoSpriteControlBase control = null;
		List<GameObject> objects = new List<GameObject>(Engine.SceneObjects());
		for (int i = objects.Count - 1; i >= 0 && control == null; i--)
		{
			if (objects[i].name != name || !objects[i].activeInHierarchy)
				continue;
			AutoSpriteControlBase c = objects[i].GetComponent<AutoSpriteControlBase>();
			if (c != null && !c.IsHidden())
				control = c;
		}
		Collider hitBox = control != null ? control.GetComponent<Collider>() : null;
		string refusal = control == null ? "no active visible control"
			: blockInput ? "input locked"
			: control.Disabled ? "control disabled"
			: hitBox != null && !hitBox.enabled ? "collider disabled"
			: null;
		Engine.Output("[ezgui] " + action + (refusal != null ? " refused: " + refusal : ""));
		return refusal != null ? null : control;
	}

	// Puts the text into the focused field and commits it, as typing and Enter would.
	public bool Type(string text)
	{
		Component field = FocusObject as Component;
		AutoSpriteControlBase control = field as AutoSpriteControlBase;
		string refusal = field == null || !field.gameObject.activeInHierarchy ? "no focused field"
			: blockInput ? "input locked"
			: control != null && control.Disabled ? "field disabled"
			: null;
		Engine.Output("[ezgui] type " + text + (refusal != null ? " refused: " + refusal : ""));
		if (refusal != null)
			return false;
		FocusObject.Content = text;
		FocusObject.Commit();
		return true;
	}
}

// Stand-in for EZ GUI's UIManager: the singleton that owns input (a lock counter behind
// blockInput, the keyboard focus). Its own host-facing members Tap(name), Hover(name),
// Drag(name, value) and Type(text) play a player's press and release on a control, the pointer
// moving onto a control and off it, the drag of a slider and typing into the focused field,
// logging "[ezgui] ..." lines. A name "NAME#N" picks the N-th of the active controls so named.
using System.Collections.Generic;
using UnityEngine;

public class UIManager : MonoBehaviour
{
	static UIManager inst;

	public IKeyFocusable FocusObject;
	int inputLocks;
	AutoSpriteControlBase over;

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

	// Presses and releases the active, visible control whose GameObject is named so (the newest
	// such object): PRESS, then TAP. Like a pointer ray, it needs the control's collider, if it has
	// one, to be enabled.
	public bool Tap(string name)
	{
		AutoSpriteControlBase control = Reach("tap " + name, name);
		if (control == null)
			return false;
		// Like Unity, an exception in the game's delegates is logged and the frame goes on.
		try
		{
			control.Deliver(POINTER_INFO.INPUT_EVENT.PRESS);
			control.OnTap();
		}
		catch (System.Exception e)
		{
			Debug.LogException(e);
		}
		return true;
	}

	// Moves the pointer onto the control named so (MOVE), or with no name off the control it is
	// over (MOVE_OFF).
	public bool Hover(string name)
	{
		if (over != null)
		{
			Engine.Output("[ezgui] move off " + over.name);
			over.Deliver(POINTER_INFO.INPUT_EVENT.MOVE_OFF);
			over = null;
		}
		if (string.IsNullOrEmpty(name))
			return true;
		over = Reach("move onto " + name, name);
		if (over == null)
			return false;
		over.Deliver(POINTER_INFO.INPUT_EVENT.MOVE);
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

	// The active, visible control named so ("NAME#N": the N-th of them, else the newest), or null.
	public AutoSpriteControlBase Find(string name)
	{
		int mark = name.LastIndexOf('#'), nth = 0;
		if (mark > 0 && int.TryParse(name.Substring(mark + 1), out nth))
			name = name.Substring(0, mark);
		List<AutoSpriteControlBase> found = new List<AutoSpriteControlBase>();
		foreach (GameObject go in Engine.SceneObjects())
		{
			if (go.name != name || !go.activeInHierarchy)
				continue;
			AutoSpriteControlBase c = go.GetComponent<AutoSpriteControlBase>();
			if (c != null && !c.IsHidden())
				found.Add(c);
		}
		if (nth > 0)
			return nth <= found.Count ? found[nth - 1] : null;
		return found.Count > 0 ? found[found.Count - 1] : null;
	}

	// The control a pointer reaches, or null after logging why it is refused.
	AutoSpriteControlBase Reach(string action, string name)
	{
		AutoSpriteControlBase control = Find(name);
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
		try
		{
			FocusObject.Commit();
		}
		catch (System.Exception e)
		{
			Debug.LogException(e);
		}
		return true;
	}
}

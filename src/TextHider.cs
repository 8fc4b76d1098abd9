/*
 * When enabled, deactivates its own GameObject if the parent control is hidden, otherwise matches
 * the parent GameObject's active state.
 */
using UnityEngine;

public class TextHider : MonoBehaviour {	
	private IControl parentControl;

	public TextHider()
	{
		
	}

	public IControl Parent {
		get {
			return this.parentControl;
		}
		set {
			this.parentControl = value;
		}
	}

	void OnEnable()
	{		
		if(parentControl == null)	{
			return;
		}
		if (parentControl is AutoSpriteControlBase) {
			AutoSpriteControlBase ascb = (AutoSpriteControlBase) parentControl;
			if (ascb.IsHidden()) {
				this.gameObject.SetActive(false);
			} else {
				this.gameObject.SetActive(this.gameObject.activeInHierarchy);
			}
		} else {
			// Any other parent is cast to Component, so it must be one.
			this.gameObject.SetActive(((Component) parentControl).gameObject.activeInHierarchy);
		}
	}
}

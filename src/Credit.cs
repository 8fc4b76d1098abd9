using UnityEngine;

/// <summary>
/// Credits screen cycling through the pages on each click, then wrapping back to the first.
/// </summary>
public class Credit : MonoBehaviour {
	public UIButton btnOK;
	public UIButton[] pages;
	protected int idx = 0;
	protected int sequence;
	// Use this for initialization
	void Start () {
		btnOK.SetValueChangedDelegate(new EZValueChangedDelegate(CloseCredit));
		
		btnOK.soundOnClick = SettingStructure.btnGlobal;
		btnOK.soundOnOver = SettingStructure.btnGlobal;
		
		foreach(UIButton btn in pages) {
			btn.SetValueChangedDelegate(new EZValueChangedDelegate(ClickBG));
		}
		
		pages[idx].Hide(false);
	}
	
	void OnSpawned() {
		SettingStructure.BringInObject(gameObject);
		sequence = 0;
	}
	
	/// <summary>
	/// Input stays locked until the outgoing page's fade finishes, so rapid clicks cannot start
	/// overlapping fades.
	/// </summary>
	void ClickBG(IUIObject obj) {
		UIManager.instance.LockInput();
		FadeSprite.Do(pages[idx], EZAnimation.ANIM_MODE.FromTo, new Color(1, 1, 1, 1), new Color(1, 1, 1, 0), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0, null, HideSprite);
		// With 3 pages idx goes 0,1,2,0; an empty pages array would divide by zero here.
		idx = (idx+1) % pages.Length;
		pages[idx].Hide(false);
		FadeSprite.Do(pages[idx], EZAnimation.ANIM_MODE.By, new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0, null, null);
	}
	
	/// <summary>
	/// Unlocks input before hiding the page that has faded out.
	/// </summary>
	void HideSprite(EZAnimation anim) {
		UIManager.instance.UnlockInput();
		UIButton btn = anim.GetSubject() as UIButton;
		if(btn != null)
			btn.Hide(true);
	}

	void CloseCredit(IUIObject obj) {
		CloseCredit();
	}
	
	void CloseCredit() {
		SettingStructure.DismissObject(gameObject);
		// Returns key handling to the Options screen.
		Options.Instance.sequence = 0;
		sequence = 100;
	}
	
	// Update is called once per frame
	void Update () {
		switch (sequence) {
		case 0 :	//SHOW
			if (Input.GetKeyUp (KeyCode.Escape) && !UIManager.instance.blockInput) {
	            CloseCredit();
	            sequence = 100;
			}
			break;
		case 100 :	//HIDE
			break;
		}
	}
}

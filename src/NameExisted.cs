/*
 * Handles an OK dialog that closes on its button or on Escape, Return or keypad Enter. Closing
 * dismisses the dialog, resets CreateNewUser's sequence to 0 and returns focus to its text field.
 */
using UnityEngine;

public class NameExisted : MonoBehaviour 
{
	public UIButton btnOK;
	
	protected int sequence;
	
	void Start () 
	{
		btnOK.SetValueChangedDelegate(ConfirmOK);
		
		btnOK.soundOnClick = SettingStructure.btnGlobal;
		btnOK.soundOnOver = SettingStructure.btnGlobal;
	}
	
	void ConfirmOK(IUIObject obj)
	{
		SettingDefaultWhenClose();
	}
	
	void SettingDefaultWhenClose()
	{
		SettingStructure.DismissObject(gameObject);
		
		CreateNewUser.Instance.sequence = 0;
		UIManager.instance.FocusObject = CreateNewUser.Instance.txtField;
	}
	
	#region Update Method
	
	void OnSpawned()
	{
		SettingStructure.BringInObject(gameObject);
		
		sequence = 0;
	}
	
	public void Update()
	{
		switch(sequence)
		{
			case 0:
				if(Input.GetKeyUp(KeyCode.Escape) || 
				   Input.GetKeyUp(KeyCode.Return) || 
				   Input.GetKeyUp(KeyCode.KeypadEnter))
				{
					// Keys are ignored while UIManager blocks input. Moving to 100 makes the key
					// close happen once per spawn.
					if(!UIManager.instance.blockInput)
					{
						SettingDefaultWhenClose();
						sequence = 100;
					}
				}
				break;
			case 100:
				break;
		}
	}
	#endregion
}

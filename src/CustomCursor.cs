using UnityEngine;

/// <summary>
/// The game's mouse cursor: a sprite that follows the mouse in front of uiCamera while the system
/// cursor is hidden. Index 0 is the game's cursor, 1 the plain system cursor (scenes without this
/// object, like the movie, show the system cursor themselves). It starts with the saved setting.
/// </summary>
public class CustomCursor : MonoBehaviour {
	
	protected static CustomCursor instance;
	public static CustomCursor Instance {
		get {
			return instance;
		}
	}
	
	public GameObject cursorSprite;
	public Camera uiCamera;
	public float distanceFromCamera = 1f;
	
	protected bool isCustomCursor;
	
	void Awake() {
		instance = this;
	}
	
	void Start() {
		SetCurrentCursor(SettingStructure.customCursor ? 0 : 1);
	}
	
	public void SetCurrentCursor(int idx) {
		isCustomCursor = idx == 0;
		cursorSprite.SetActive(isCustomCursor);
		Screen.showCursor = !isCustomCursor;
	}
	
	void LateUpdate() {
		if(isCustomCursor) {
			Vector3 mouse = Input.mousePosition;
			cursorSprite.transform.position = uiCamera.ScreenToWorldPoint(new Vector3(mouse.x, mouse.y, distanceFromCamera));
		}
	}
}

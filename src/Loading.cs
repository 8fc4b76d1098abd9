/*
 * Loading screen that loads the next scene additively while a progress bar follows the load. Start
 * shows the chosen loading image and fades in the bar, and the end of that fade starts the async
 * load and switches LateUpdate into tracking. When the bar reaches 1, everything fades out and the
 * parent object is destroyed, leaving only the loaded scene.
 */
using UnityEngine;

public class Loading : MonoBehaviour {
	protected static Loading instance;
	public static Loading Instance {get{return instance;}}
	public exSprite bgLoading;
	public exSprite imageLoading;
	public UIProgressBar barLoading;
	protected AsyncOperation loadingScene;
	
	protected int sequence = 0;
	protected float loadProgress = 0.02f;
	void Awake() {
		AudioMaxi.PlayBGM(string.Empty);
	}
	// Use this for initialization
	void Start () {
		instance = this;
		
		Application.backgroundLoadingPriority = ThreadPriority.Normal;
		
		barLoading.Value = 0f;
		
		// The image index comes from GlobalDefines and is set before this scene loads. If the
		// resource is missing, the as cast yields null.
		imageLoading.renderer.material.mainTexture = Resources.Load("Loading/image" + GlobalDefines.Instance.IdxImageLoading) as Texture;	
		FadeSpriteEx2d.Do(imageLoading, Ex2dAnimation.ANIM_MODE.To, new Color(1, 1, 1, 1), new Ex2dAnimation.Interpolator(Ex2dAnimation.linear), 0f, 0, null, null);
		FadeSprite.Do(barLoading.GetComponentInChildren<PackedSprite>(), EZAnimation.ANIM_MODE.To, new Color(1, 1, 1, 1), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0, null, StartLoadLevel);
	}
	
	void StartLoadLevel(EZAnimation anim) {
		sequence = 100;
		loadingScene = Application.LoadLevelAdditiveAsync(GlobalDefines.Instance.LevelToLoad);
	}
	
	void FadeOutLoading() {
		FadeSpriteEx2d.Do(imageLoading, Ex2dAnimation.ANIM_MODE.To, new Color(1, 1, 1, 0), new Ex2dAnimation.Interpolator(Ex2dAnimation.linear), 0.5f, 0, null, null);
		FadeSpriteEx2d.Do(bgLoading, Ex2dAnimation.ANIM_MODE.To, new Color(1, 1, 1, 0), new Ex2dAnimation.Interpolator(Ex2dAnimation.linear), 0.5f, 0, null, DestroyLoading);
		FadeSprite.Do(barLoading.GetComponentInChildren<PackedSprite>(), EZAnimation.ANIM_MODE.To, new Color(1, 1, 1, 0), new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0, null, null);
	}
	
	void DestroyLoading(Ex2dAnimation anim) {
		// The load is additive, so this screen's objects stay alive until this removes the parent.
		Destroy(transform.parent.gameObject);
	}
	
	void LateUpdate() {
		switch(sequence) {
		case 0 :
			break;
		case 100 :
			if(barLoading.Value < 1) {
				// The bar advances only while it is behind the load progress, gaining (value +
				// progress) per second. At value 0.3, progress 0.6 and deltaTime 0.02, it gains
				// 0.018 and reaches 0.318.
				if(barLoading.Value < loadingScene.progress) {
					loadProgress = loadingScene.progress;
					barLoading.Value += (barLoading.Value + loadProgress) * Time.deltaTime; 
				}
			}
			else {
				sequence = 500;
			}
			break;
		case 500 :
			// Moving to 600, which has no case, makes sure the fade-out starts only once.
			FadeOutLoading();
			sequence = 600;
			break;
		}
	}
}

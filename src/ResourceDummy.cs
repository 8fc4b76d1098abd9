/*
 * Tracks a placed resource through processResourceSequence: 50 resets its progress bar, 100 fills
 * it over timeProcessResource seconds, and 200 marks it finished. Objects not tagged Resources
 * stay at 0. When the bar fills, non-FlowerMana objects are upgraded through LevelEditor and then
 * despawned to the pool or destroyed. It also runs a white or red blink highlight on the object's
 * button, stopped after blinkTime by Invoke or through ForceStopBlink, and turns path points red
 * while its collider overlaps a path.
 */
using UnityEngine;
using PathologicalGames;

public class ResourceDummy : MonoBehaviour {

	[HideInInspector]
	public  bool				goblinAtBlockBigGold				= false;
	[HideInInspector]
	public  bool				enemyMarkThisTarget					= false;
	[HideInInspector]
	public	bool				isHitPath							= false;
	/// <summary>
	/// The running highlight animation, kept so a later blink or ForceStopBlink can stop it.
	/// </summary>
	protected FadeSprite		objBlink							= null;

	public int					processResourceSequence				= 0;
												// waktu dalam memproses
												// akan di bounding di bawah
	public UIProgressBar		progressBarResource;

	protected int				blinkTime							= 3;		// dalam detik
	/// <summary>
	/// Default duration; Start overrides it with 20 for food and 0 for FlowerMana.
	/// </summary>
	protected float				timeProcessResource					= 15.0f;
	protected float				timeProcessEachFrame				= 0.0f;

	protected int				idxHit								= -1;

	public void Start() {
		if (gameObject.tag.Contains("Resources")) {
			// Food names with a 0 after the type are cut back to the bare type and start their
			// timer at 50. Other direct food names are also cut back but start finished at 200, as
			// does any other tagged resource.
			if (name.Contains("DirectSmallFood0") || name.Contains("DirectBigFood0")) {
				if (name.Contains("DirectSmallFood0"))
					name = "DirectSmallFood";
				else if (name.Contains("DirectBigFood0"))
					name = "DirectBigFood";
				
				processResourceSequence = 50;
			}
			else if (name.Contains("DirectSmallFood") || name.Contains("DirectBigFood")) {
				if (name.Contains("DirectSmallFood"))
					name = "DirectSmallFood";
				else if (name.Contains("DirectBigFood"))
					name = "DirectBigFood";
				
				processResourceSequence = 200;
			}
			else
				processResourceSequence = 200;
		}

		// seberapa cepat resource di processing
		if (name.Contains("BigFood"))
			timeProcessResource = 20.0f;
		else if (name.Contains("SmallFood"))
			timeProcessResource = 20.0f;
		// panda di tanam di atas bunga mana
		else if (name.Contains("FlowerMana"))
			timeProcessResource = 0.0f;
	}

	public void BlinkThisObjectNow() {
		BlinkThisObjectNow(false);
	}

	public void BlinkThisObjectNow(bool isRed) {
		if (UserInterface.Instance.sequence > 0)
			return;

		// timeProcessResource default 15 detik
		if (processResourceSequence == 0 || processResourceSequence == 200) {
			if (objBlink != null && gameObject != null)
				CancelInvoke("StopBlinkObj");

			// A white blink needs the button enabled; a red blink does not.
			if (!isRed && !GetComponent<UIButton>().controlIsEnabled)
				return;

			if (gameObject == null)
				return;

			if (name.Contains("FlowerMana"))
				return;

			// ini buat efek highlight
			objBlink = (!isRed ? FadeSprite.Do(GetComponent<UIButton>(), EZAnimation.ANIM_MODE.By, new Color(1, 1, 1, 0f), new Color(1, 1, 1, 1), EZAnimation.expInOut, -0.5f, 0, null, null) :
											FadeSprite.Do(GetComponent<UIButton>(), EZAnimation.ANIM_MODE.By, new Color(1, 0, 0, 0f), new Color(1, 0, 0, 0.6f), EZAnimation.expInOut, -0.15f, 0, null, null));
			// Ping-pong keeps the fade looping until StopBlinkObj runs blinkTime seconds later.
			objBlink.pingPong = true;

			Invoke("StopBlinkObj", blinkTime);
		}
	}

	/// <summary>
	/// Cancelling here and on pool despawn keeps a queued StopBlinkObj from running on a removed or
	/// reused object.
	/// </summary>
	private void OnDestroy() {
		CancelInvoke("StopBlinkObj");
	}

	private void OnDespawned() {
		CancelInvoke("StopBlinkObj");
	}

	private void StopBlinkObj() {
		ForceStopBlink();
	}

	public void ForceStopBlink() {
		ForceStopBlink(0.5f);
	}

	/// <summary>
	/// Ends the blink and, for idle or finished resources, fades the button to transparent over
	/// value seconds. A value of 0 or less sets it transparent at once.
	/// </summary>
	public void ForceStopBlink(float value) {
		if (objBlink != null) {
			objBlink.Stop();
			objBlink.End();

			var objSprite = objBlink.GetSubject() as UIButton;
			if (objSprite != null) {
				if (processResourceSequence == 200 || processResourceSequence == 0) {
					if (value <= 0)
						objSprite.SetColor(new Color(1, 1, 1, 0));
					else
						FadeSprite.Do(objSprite, EZAnimation.ANIM_MODE.To, new Color(1, 1, 1, 0), EZAnimation.expInOut, value, 0, null, null);
				}
			}
		}
	}

	public void HideResourceTimer(bool hide) {
		// Acts only during processing and while UserInterface.Instance.sequence is 0. A FlowerMana
		// bar is never shown again.
		if (processResourceSequence == 100 && UserInterface.Instance.sequence == 0) {
			if (hide) {
				if (!progressBarResource.IsHidden())
					progressBarResource.Hide(true);
			}
			else {
				if (progressBarResource.IsHidden() && !name.Contains("FlowerMana"))
					progressBarResource.Hide(false);
			}
		}
	}

	// hanya replacer yg di copot path nya
	// sisanya di lepas satu satu
	private void OnTriggerStay(Collider other) {
		// Mud and food objects do not mark paths.
		if (name.Contains("Mud"))
			return;

		if (name.Contains("BigFood"))
			return;

		if (name.Contains("SmallFood"))
			return;

		isHitPath = true;
		// The parent name from its tenth character on is parsed as a 1-based path index, and every
		// point from there to the end turns red, keeping its alpha. For example, index 4 of 6
		// colours list entries 3 to 5. A non-numeric suffix makes int.Parse throw.
		idxHit = int.Parse(other.transform.parent.name.Substring (9));	// path, 9 char
		for (int i=idxHit; i<=LevelEditor.Instance.listOfPathPoint.Count; i++)
			LevelEditor.Instance.listOfPathPoint[i - 1].SetColor(new Color(1, 0, 0, LevelEditor.Instance.listOfPathPoint[i - 1].color.a));
	}

	private void OnTriggerExit(Collider other) {
		// 1. next sudah dipilih, jika user jalanin kembali, akan jadi danger
		isHitPath = false;
	}

	public void LateUpdate () {
		switch (processResourceSequence) {
			// reset timer ketika baru di tanam 
			case 50 :
					// Food keeps the progressBarResource already set on it; other objects take the
					// first bar among their children.
					if (!name.Contains("BigFood") && !name.Contains("SmallFood"))
						progressBarResource = GetComponentInChildren<UIProgressBar>();
					
					progressBarResource.Value = 0;

					// The fixedDeltaTime factors cancel, leaving 1 / timeProcessResource per
					// second, so 20 s gives 0.05 per second. FlowerMana's 0 gives float infinity,
					// so its bar is full on the first processing frame.
					timeProcessEachFrame = (1.0f / (timeProcessResource / Time.fixedDeltaTime) / Time.fixedDeltaTime);
					processResourceSequence = 100;
				break;

			// proses timer resource, panda enable setelah mencapai 100%
			case 100 :
				if (UserInterface.Instance.sequence == 0) {
					progressBarResource.Value += timeProcessEachFrame * Time.deltaTime;

					if (progressBarResource.Value >= 1.0f) {
						progressBarResource.Hide(true);

						processResourceSequence = 200;

						if (!name.Contains("FlowerMana")) {
							// Names containing Auto go back to the PoolObject pool; all others are
							// destroyed.
							LevelEditor.Instance.UpgradeResourceForm(GetComponent<UIButton>(), 1);

							if (name.Contains("Auto"))
								PoolManager.Pools["PoolObject"].Despawn(gameObject.transform);
							else
								Destroy(gameObject);
						}
					}
				}
				break;
		}
	}
}

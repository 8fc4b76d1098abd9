/*
 * Runs the level's power-up bar. A shared progress bar fills slowly over time and jumps when mana
 * is added. Up to three power-up icons placed along the bar become clickable as the fill passes
 * their trigger points. GeneratePowerUp must run at level start: it reads the level's power-up
 * list, spawns the icons and computes their trigger fractions, and Update then fills the bar and
 * calls CheckAvailablePowerUp. ClickIcon switches a LevelEditor bonus flag on through
 * SetBonusStatus and lowers the bar as the cost. Update drains the active icon and switches the
 * flag off when it empties. listPowerUpCollection, timerPowerUpIconSequence, timerToEmptyIcon and
 * triggerPowerUpLoc share one index per icon.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using PathologicalGames;

public class PowerUpBehave : MonoBehaviour {

	public UIProgressBar				timerPowerUpProgressBar;
	public GameObject					powerUpIconHolder;
	public PackedSprite					powerUpBarEffect;

	/// <summary>
	/// Seconds of fill that the whole bar stands for. Trigger positions, mana increments and
	/// Update's fill rate are all computed from it.
	/// </summary>
	protected  float					timeToFullTimerPowerUp			= 240.0f;

	// after panda eat mana
	// timerPowerUp will be increased by this value
	protected  float					timeToAddWhenGotMana			= 2.0f;

	// when the bonus is active
	// it will decrease after x seconds, and then the bonus will be gone
	protected  float					timeToEmptyPowerUpAxe			= 30.0f;
	protected  float					timeToEmptyPowerUpDuplicate		= 20.0f;
	protected  float					timeToEmptyPowerUpFreeze		= 10.0f;
	/// <summary>
	/// Gold drains at 0.09031792 / 0.1 ≈ 0.9 per second, so its bonus flag stays on for only about
	/// 1.1 seconds.
	/// </summary>
	protected  float					timeToEmptyPowerUpGold			= 1.0f;
	protected  float					timeToEmptyPowerUpGoldenShoes	= 30.0f;
	protected  float					timeToEmptyPowerUpHourglass		= 20.0f;
	protected  float					timeToEmptyPowerUpMagnet		= 30.0f;
	protected  float					timeToEmptyPowerUpMultiplier	= 35.0f;
	protected  float					timeToEmptyPowerUpTeleport		= 45.0f;
	protected  float					timeToEmptyPowerUpTimeController= 40.0f;

	/// <summary>
	/// State of the main bar: 100 makes Update fill it, and any other value leaves it still. Levels
	/// below 2 get 100 in Start.
	/// </summary>
	protected  int						timerPowerUpSequence			= 0;
	/// <summary>
	/// Time.time of the last press seen by OverIcon, reset to 0 once a hold longer than 0.3 s has
	/// been handled.
	/// </summary>
	protected  float					timeElapsedWhenPressed			= 0;
	[HideInInspector]
    public    bool                      isSafeToClickTimeController     = true;  // click it, wait until end time controller, then click again

	// kumpulan power up yang bisa di klik
	protected  List<UIProgressBar>		listPowerUpCollection			= new List<UIProgressBar>();

	// sequence ketika dalam item power up active
	// apabila sequence 100, berarti item tersebut active, sedangkan 00 tidak active
	protected  List<int>				timerPowerUpIconSequence		= new List<int>();

	// durasi waktu active power up
	protected  List<float>				timerToEmptyIcon				= new List<float>();
	/// <summary>
	/// Per-level power-up lists filled in GeneratePowerUp. Entry n holds level n+1, so the current
	/// level is read at NowLevel - 1, and entry 0 stays empty.
	/// </summary>
	protected  string[]					stringPowerUpList				= new string[45];
	/// <summary>
	/// Trigger seconds for levels with one, two or three power-ups, indexed by count minus one.
	/// With 240 seconds they are 80, then 60,160, then 50,120,200.
	/// </summary>
	protected  string[]					stringPowerUpPos				= new string[3];
	/// <summary>
	/// Each icon's trigger as a fraction of the bar, e.g. 160 / 240 ≈ 0.667. There are only three
	/// slots, so a level holds at most three power-ups.
	/// </summary>
	protected  float[]					triggerPowerUpLoc				= new float[3];

	/// <summary>
	/// Set in Start, so Instance is whichever object last ran Start.
	/// </summary>
	protected  static PowerUpBehave		instance						= null;
	public     static PowerUpBehave		Instance						{ get { return instance; }}

	public void Start() {
		instance = this;

		if (GlobalDefines.Instance.NowLevel < 2)
			timerPowerUpSequence = 100;

		// posisi timer power up muncul pada detik ke berapa
		// disesuiakan banyaknya power up yang dimiliki
		stringPowerUpPos[0] = (timeToFullTimerPowerUp / 3.0f).ToString(CultureInfo.InvariantCulture);
		stringPowerUpPos[1] = (timeToFullTimerPowerUp / 4.0f).ToString(CultureInfo.InvariantCulture) + "," +
							  (timeToFullTimerPowerUp / 1.5f).ToString(CultureInfo.InvariantCulture);
		stringPowerUpPos[2] = (timeToFullTimerPowerUp / 4.8f).ToString(CultureInfo.InvariantCulture) + "," +
							  (timeToFullTimerPowerUp / 2.0f).ToString(CultureInfo.InvariantCulture) + "," +
							  (timeToFullTimerPowerUp / 1.2f).ToString(CultureInfo.InvariantCulture);

		// The bar stays hidden until GeneratePowerUp decides whether this level shows it.
		timerPowerUpProgressBar.Hide(true);
	}

	public void GeneratePowerUp() {
		// di generate selalu pada awal level
		stringPowerUpList[0] = string.Empty;
		for (int i=1; i<stringPowerUpList.Length; i++) {
			// The text key is one ahead of the index. Plus signs become commas, matching the
			// comma-separated form of stringPowerUpPos that the same Module helpers read.
			stringPowerUpList[i] = TextPowerUp.Instance.GetText("Level" + ((i + 1).ToString(CultureInfo.InvariantCulture)), 2);
			stringPowerUpList[i] = stringPowerUpList[i].Replace("+", ",");
			stringPowerUpList[i] = stringPowerUpList[i].TrimEnd(' ');
		}

		for (int i=0; i<triggerPowerUpLoc.Length; i++)
			triggerPowerUpLoc[i] = 0.0f;

		// clear list, di siapkan buat kedalaman level baru
		// power up selalu di reset di level awal
		listPowerUpCollection.Clear();
		timerPowerUpIconSequence.Clear();
		timerToEmptyIcon.Clear();

		// Level 1 has no power-ups: the lists stay empty, the fill state is untouched and the bar
		// stays hidden from Start.
		if (GlobalDefines.Instance.NowLevel == 1)
			return;

		for (int i=0; i<Module.GetItemCount(stringPowerUpList[GlobalDefines.Instance.NowLevel - 1]); i++) {
			// The prefab is loaded by the lowercased item name, while the object name keeps the
			// original case. A missing prefab gives null and that item is skipped.
			UIProgressBar objProgBar =
				Instantiate(Resources.Load("PowerUpIcon/PowerUp" +
										   Module.GetItemPos(stringPowerUpList[GlobalDefines.Instance.NowLevel - 1].ToLower(), i + 1), typeof(UIProgressBar)))
			      as UIProgressBar;
			if (objProgBar != null) {
				objProgBar.name = "PowerUp" + Module.GetItemPos(stringPowerUpList[GlobalDefines.Instance.NowLevel - 1], i + 1);
				objProgBar.transform.parent = powerUpIconHolder.transform;
				objProgBar.Value = 0;

				// dimasukan ke dalam list untuk di check satu satu ketika kena sentuh
				listPowerUpCollection.Add(objProgBar);
				timerPowerUpIconSequence.Add(0);

				// goldenshoes is tested before gold because its name also contains gold.
				// SetBonusStatus keeps the same order.
				if (objProgBar.name.ToLower().Contains("axe"))
					timerToEmptyIcon.Add(timeToEmptyPowerUpAxe);
				else if (objProgBar.name.ToLower().Contains("duplicator"))
					timerToEmptyIcon.Add(timeToEmptyPowerUpDuplicate);
				else if (objProgBar.name.ToLower().Contains("freeze"))
					timerToEmptyIcon.Add(timeToEmptyPowerUpFreeze);
				else if (objProgBar.name.ToLower().Contains("goldenshoes"))
					timerToEmptyIcon.Add(timeToEmptyPowerUpGoldenShoes);
				else if (objProgBar.name.ToLower().Contains("gold"))
					timerToEmptyIcon.Add(timeToEmptyPowerUpGold);
				else if (objProgBar.name.ToLower().Contains("hourglass"))
					timerToEmptyIcon.Add(timeToEmptyPowerUpHourglass);
				else if (objProgBar.name.ToLower().Contains("magnet"))
					timerToEmptyIcon.Add(timeToEmptyPowerUpMagnet);
				else if (objProgBar.name.ToLower().Contains("multiplier"))
					timerToEmptyIcon.Add(timeToEmptyPowerUpMultiplier);
				else if (objProgBar.name.ToLower().Contains("teleport"))
					timerToEmptyIcon.Add(timeToEmptyPowerUpTeleport);
				else if (objProgBar.name.ToLower().Contains("timecontroller"))
					timerToEmptyIcon.Add(timeToEmptyPowerUpTimeController);

				// di bagi disini, supaya ketika trigger menyala, value progress bar tidak berubah, tetap loncat
				int lastPosition = Module.GetItemCount(stringPowerUpList[GlobalDefines.Instance.NowLevel - 1]) - 1;
				// Takes item i+1 of the position string for this icon count and turns it into a
				// fraction of the bar. With two power-ups, the second gets 160 / 240 ≈ 0.667 and
				// sits at x ≈ 180 on the 270-unit bar.
				triggerPowerUpLoc[i] = float.Parse(Module.GetItemPos(stringPowerUpPos[lastPosition], i + 1), CultureInfo.InvariantCulture) / timeToFullTimerPowerUp;
				objProgBar.transform.localPosition = new Vector3(triggerPowerUpLoc[i] * 270.0f, 0, -2);
			}
		}

		// sisanya di default kan
		foreach (var obj in powerUpIconHolder.GetComponentsInChildren<UIProgressBar>()) {
			// Every button under the holder reports its clicks to ClickIcon.
			obj.GetComponentInChildren<UIButton>().SetValueChangedDelegate(ClickIcon);
		}

		timerPowerUpProgressBar.Value = 0;
		// Flips the fill state: 0 becomes 100 so the bar starts filling, and 100 becomes 0.
		timerPowerUpSequence = (timerPowerUpSequence == 0 ? 100 : 0);
		// The bar is visible only from level 2 onward.
		timerPowerUpProgressBar.Hide((GlobalDefines.Instance.NowLevel <= 1));
		powerUpBarEffect.Hide (true);

		for (int i=0; i<timerPowerUpIconSequence.Count; i++)
			timerPowerUpIconSequence[i] = 0;
	}

	/// <summary>
	/// Tears down the level's power-ups: it empties the parallel lists, stops and hides the bar,
	/// destroys every icon under the holder and clears the trigger points, so that GeneratePowerUp
	/// can rebuild them.
	/// </summary>
	public void DestroyPowerUpIcon() {
		// bersihkan list atau reset
		listPowerUpCollection.Clear();
		timerPowerUpIconSequence.Clear();
		timerToEmptyIcon.Clear();

		timerPowerUpSequence = 0;
		timerPowerUpProgressBar.Value = 0;
		timerPowerUpProgressBar.Hide(true);

		foreach (var obj in powerUpIconHolder.GetComponentsInChildren<UIProgressBar>()) {
			obj.Value = 1;
			Destroy(obj.gameObject);
		}

		for (int i=0; i<triggerPowerUpLoc.Length; i++)
			triggerPowerUpLoc[i] = 0.0f;
	}

	/// <summary>
	/// Outside the editor, rewrites pointer events by hold time. A tap ending more than 0.3 s after
	/// the press becomes MOVE_OFF. A press still held past 0.3 s reports MOVE once, after which the
	/// stored time is reset.
	/// </summary>
	private void OverIcon(ref POINTER_INFO ptr) {
		if (GlobalDefines.Instance.GameStatus != GameStatus.Editor) {
			// ketika pertama kali di klik
			if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
				timeElapsedWhenPressed = Time.time;
			// ketika user terus memencet item power upnya
			else if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
				if (Time.time - timeElapsedWhenPressed > 0.3f) {
					ptr.evt = POINTER_INFO.INPUT_EVENT.MOVE_OFF;
					timeElapsedWhenPressed = 0;
				}
			}
			// jika onpress lagi atau user melepas tekanannya
			else if (ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE) {
				if (timeElapsedWhenPressed > 0.0f) {
					if (Time.time - timeElapsedWhenPressed > 0.3f) {
						ptr.evt = POINTER_INFO.INPUT_EVENT.MOVE;
						timeElapsedWhenPressed = 0;
					}
				}
			}
		}
	}

	private void ClickIcon(IUIObject obj) {
		// Only a full icon responds; SetIconClickable is what sets it to 1.
		if (obj.transform.parent.GetComponent<UIProgressBar>().Value >= 1.0f) {
            if (obj.name.Contains("TimeController") && !isSafeToClickTimeController)
                return;
            
            // Dropping the icon to 0.99 makes the check above reject further clicks, and Update
            // starts draining from this value.
            obj.transform.parent.GetComponent<UIProgressBar>().Value = 0.99f;
            AudioMaxi.PlaySFX("clickBonus");
			SetBonusStatus(obj.name, true);

			var btn = obj as UIButton;
			if (btn != null)
				btn.SetControlState(UIButton.CONTROL_STATE.NORMAL);

			for (int i=0; i<listPowerUpCollection.Count; i++) {
				// Each button is named FilledBar plus its icon's name, which is how the click is
				// matched back to its list index.
				if (obj.name == "FilledBar" + listPowerUpCollection[i].name) {
					// Using a power-up costs fill: its trigger fraction plus the button width /
					// 250 times its 1-based position, e.g. the third icon pays
					// triggerPowerUpLoc[2] + 3 · width / 250. CheckAvailablePowerUp may then
					// revoke other icons whose trigger the bar has fallen below.
					timerPowerUpProgressBar.Value -= triggerPowerUpLoc[i];

					if (btn != null)
						timerPowerUpProgressBar.Value -= (btn.width / 250) * (i + 1);

					// 200 marks the icon as active, so Update drains it.
					timerPowerUpIconSequence[i] = 200;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Maps an icon name to its LevelEditor mode flag by case-insensitive substring. The first
	/// match wins, and a name matching none changes nothing.
	/// </summary>
	private void SetBonusStatus(string itemName, bool status) {
		if (itemName.ToLower().Contains("axe")) {
			LevelEditor.Instance.isBuildUpMode = status;
		}
		else if (itemName.ToLower().Contains("duplicator")) {
			LevelEditor.Instance.isDuplicateMode = status;
		}
		else if (itemName.ToLower().Contains("freeze")) {
			LevelEditor.Instance.isFreezeMode = status;
		}
		else if (itemName.ToLower().Contains("goldenshoes")) {
			LevelEditor.Instance.isSpeedUpMode = status;
		}
		else if (itemName.ToLower().Contains("gold")) {
			LevelEditor.Instance.isGoldFullMode = status;
		}
		else if (itemName.ToLower().Contains("hourglass")) {
			LevelEditor.Instance.isHourGlassMode = status;
		}
		else if (itemName.ToLower().Contains("magnet")) {
			LevelEditor.Instance.isMagnetMode = status;
		}
		else if (itemName.ToLower().Contains("multiplier")) {
			LevelEditor.Instance.isDoubleProductionMode = status;
		}
		else if (itemName.ToLower().Contains("teleport")) {
			LevelEditor.Instance.isTeleportMode = status;
		}
		else if (itemName.ToLower().Contains("timecontroller")) {
			LevelEditor.Instance.isTimeControllerToNightMode = status;
		}
	}

	private void SetIconClickable(UIProgressBar objProgBar) {
		AudioMaxi.PlaySFX("powerFull");
		objProgBar.Value = 1.0f;
	}

	private void SetIconUnClickable(UIProgressBar objProgBar) {
		objProgBar.Value = 0;
	}

	/// <summary>
	/// Called when mana is collected. It restarts the bar effect and adds 2 / 240 ≈ 0.0083 to the
	/// bar, clamped at 1.
	/// </summary>
	public void AddManaToTimerPowerUp() {
		AudioMaxi.PlaySFX("addPowerUp");

		powerUpBarEffect.StopAnim ();
		powerUpBarEffect.Hide (false);

		// HideAnim hides the effect again once the animation completes.
		powerUpBarEffect.SetAnimCompleteDelegate (HideAnim);
		powerUpBarEffect.PlayAnim (0);

		// ketika di inject mana ke power up, nilainya di tambah secara loncat
		timerPowerUpProgressBar.Value += timeToAddWhenGotMana / timeToFullTimerPowerUp;
		if (timerPowerUpProgressBar.Value >= 1.0f)
			timerPowerUpProgressBar.Value = 1.0f;
	}

	private void HideAnim(SpriteBase sprite) {
		powerUpBarEffect.Hide (true);
	}

	/// <summary>
	/// Compares the main bar with each icon's trigger and moves icons between 0 (waiting) and 100
	/// (clickable). Active icons (200) are left to Update.
	/// </summary>
	private void CheckAvailablePowerUp() {
		for (int i=0; i<timerPowerUpIconSequence.Count; i++) {
			if (timerPowerUpProgressBar.Value >= triggerPowerUpLoc[i] && timerPowerUpIconSequence[i] == 0) {
				// When the bar reaches an icon, it jumps ahead by the button width on the 270-unit
				// scale used for placement, so the fill skips past the icon.
				timerPowerUpProgressBar.Value += listPowerUpCollection[i].GetComponentInChildren<UIButton>().width / 270;

				SetIconClickable(listPowerUpCollection[i]);
				timerPowerUpIconSequence[i] = 100;
			}
			else if (timerPowerUpProgressBar.Value < triggerPowerUpLoc[i] && timerPowerUpIconSequence[i] == 100) {
				SetIconUnClickable(listPowerUpCollection[i]);
				timerPowerUpIconSequence[i] = 0;
			}
		}
	}

	public void Update() {
		// progress bar mengumpulkan mana
		switch (timerPowerUpSequence) {
			case 100 :
				if (UserInterface.Instance.sequence == 0) {
					// Fills at 0.09031792 / 24 ≈ 0.00376 per second, so an empty bar takes about
					// 266 seconds to fill. It fills only while UserInterface.Instance.sequence is
					// 0.
					timerPowerUpProgressBar.Value += (0.09031792f / (timeToFullTimerPowerUp / 10)) * Time.deltaTime;
	
					CheckAvailablePowerUp();
	
					if (timerPowerUpProgressBar.Value >= 1.0f)
						timerPowerUpProgressBar.Value = 1.0f;
				}
				break;
		}

		for (int i=0; i<listPowerUpCollection.Count; i++) {
			switch (timerPowerUpIconSequence[i]) {
				case 200 :
					if (UserInterface.Instance.sequence == 0) {
						// Same rate formula, using the icon's own duration. A 30-second icon loses
						// about 0.0301 per second, so from 0.99 it empties in about 33 seconds.
						listPowerUpCollection[i].Value -= (0.09031792f / (timerToEmptyIcon[i] / 10)) * Time.deltaTime;

						if (listPowerUpCollection[i].Value <= 0) {
							listPowerUpCollection[i].Value = 0;

							// When the icon empties, its bonus ends. The icon is clickable again
							// only if the bar is strictly past its trigger; otherwise it waits for
							// the bar to reach it.
							SetBonusStatus(listPowerUpCollection[i].name, false);

							if (timerPowerUpProgressBar.Value > triggerPowerUpLoc[i]) {
								SetIconClickable(listPowerUpCollection[i]);
								timerPowerUpIconSequence[i] = 100;
							}
							else {
								SetIconUnClickable(listPowerUpCollection[i]);
								timerPowerUpIconSequence[i] = 0;
							}
						}
					}
					break;
			}
		}
	}
}

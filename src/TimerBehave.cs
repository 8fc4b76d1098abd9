using UnityEngine;
using System.Globalization;

/// <summary>
/// The level timer. Each run starts with EditorStructure.timerLeft seconds when play begins
/// (UserInterface sequence 0) and counts down on TimeHourGlassKeeper's clock, in time mode only;
/// at zero it stays at zero. The "+"-separated day and night list of the level splits the time
/// into equal parts: idxPointerTime is the part the pointer is in, from 1, and day or night
/// follows it from level 3 on, as PlayPressed sets it for the first part. Sequence 0 waits for
/// play, 100 runs and 200 is stopped once the level is won, until the next click-to-start.
/// </summary>
public class TimerBehave : MonoBehaviour {
	public Transform pointer;
	public SpriteText timeText;
	
	[HideInInspector]
	public int sequence = 0;
	[HideInInspector]
	public int idxPointerTime = 1;
	[HideInInspector]
	public float timeLeft;
	
	protected bool isFrozen = false;
	
	protected static TimerBehave instance;
	public static TimerBehave Instance {
		get {
			return instance;
		}
	}
	
	void Awake() {
		instance = this;
		// The keepers are static, so a new level resets whatever the last one left behind.
		TimeSpeedKeeper.timescale = 1f;
		TimeBuildKeeper.timescale = 1f;
		TimeFreezeKeeper.timescale = 1f;
		TimeHourGlassKeeper.timescale = 1f;
		timeLeft = EditorStructure.timerLeft;
	}
	
	/// <summary>
	/// The hourglass power-up holds the countdown until it ends, whatever the keeper is set to.
	/// </summary>
	public void FreezeTimer(bool freeze) {
		isFrozen = freeze;
	}
	
	/// <summary>
	/// Counts one for every minute of play, so paused time is not counted.
	/// </summary>
	public void CountSlowMoAchievement() {
		InvokeRepeating("CountSlowMo", 60f, 60f);
	}
	
	public void StopCountSlowMoAchievement() {
		CancelInvoke("CountSlowMo");
	}
	
	void CountSlowMo() {
		UserInterface.Instance.AddAndCheckAchievement("33_SlowMo", "TROPHY_SLOWMO_INFO");
	}
	
	void Update() {
		if (UserInterface.Instance == null)
			return;
		
		// A new click-to-start, or going back to editing (100), makes the next run start afresh.
		if (UserInterface.Instance.sequence == 200 || (sequence == 100 && UserInterface.Instance.sequence == 100))
			sequence = 0;
		
		switch (sequence) {
		case 0:
			timeLeft = EditorStructure.timerLeft;
			idxPointerTime = 1;
			if (UserInterface.Instance.sequence == 0)
				sequence = 100;
			break;
		case 100:
			if (!isFrozen && GlobalDefines.Instance.GameLevel == GameLevel.Time)
				timeLeft = Mathf.Max(0f, timeLeft - TimeHourGlassKeeper.deltaTime);
			MovePointer();
			break;
		case 200:
			break;
		}
		
		if (timeText != null)
			timeText.Text = ((int)timeLeft / 60).ToString(CultureInfo.InvariantCulture) + ":" + ((int)timeLeft % 60).ToString("00", CultureInfo.InvariantCulture);
	}
	
	protected void MovePointer() {
		float passed = EditorStructure.timerLeft > 0 ? 1f - timeLeft / EditorStructure.timerLeft : 1f;
		if (pointer != null)
			pointer.localEulerAngles = new Vector3(0f, 0f, -360f * passed);
		
		string dayAndNight = UserInterface.Instance.dayAndNight.Text;
		int parts = Module.GetItemCount(dayAndNight, "+");
		int idx = Mathf.Min(parts, 1 + (int)(passed * parts));
		// The night power-up keeps its own night and puts back what it found when it ends; the part
		// the timer has reached meanwhile is switched to after it.
		if (parts < 1 || idx == idxPointerTime || LevelEditor.Instance.isTimeControllerToNightMode)
			return;
		
		idxPointerTime = idx;
		bool isNight = Module.GetItemPos(dayAndNight, idxPointerTime, "+").ToLower().Contains("n");
		if (GlobalDefines.Instance.NowLevel > 2 && isNight != LevelEditor.Instance.isNightMode)
			LevelEditor.Instance.SetDayTime();
	}
}

using UnityEngine;
using System.Globalization;

/// <summary>
/// The results screen spawned at a win. The win is rated by the share of time left on the level
/// timer: gold from EditorStructure.goldTimer, silver from silverTimer, bronze below. Outside the
/// editor the level keeps its best rating, the next level opens (45 at most) and the save is
/// written at once. Continue goes to the world map with the next level chosen (after 45 that is
/// 46, which GoBackToWorldMap turns into the ending); replay plays the level again. In the editor
/// continue closes the screen and goes back to editing.
/// </summary>
public class Statistic : MonoBehaviour {
	public UIButton continueBtn;
	public UIButton replayBtn;
	public SpriteText timeText;
	// Bronze, silver and gold; only the one earned is shown.
	public PackedSprite[] medals;
	
	protected static Statistic instance;
	public static Statistic Instance {
		get {
			return instance;
		}
	}
	
	void Start() {
		continueBtn.SetValueChangedDelegate(Continue);
		replayBtn.SetValueChangedDelegate(Replay);
		
		continueBtn.soundOnClick = SettingStructure.btnGlobal;
		continueBtn.soundOnOver = SettingStructure.btnGlobal;
		replayBtn.soundOnClick = SettingStructure.btnGlobal;
		replayBtn.soundOnOver = SettingStructure.btnGlobal;
	}
	
	void OnSpawned() {
		instance = this;
		SettingStructure.BringInObject(gameObject);
		
		float timeLeft = TimerBehave.Instance.timeLeft;
		float share = EditorStructure.timerLeft > 0 ? timeLeft / EditorStructure.timerLeft : 1f;
		LevelStatus medal = share >= EditorStructure.goldTimer ? LevelStatus.Gold : (share >= EditorStructure.silverTimer ? LevelStatus.Silver : LevelStatus.Bronze);
		
		timeText.Text = ((int)timeLeft / 60).ToString(CultureInfo.InvariantCulture) + ":" + ((int)timeLeft % 60).ToString("00", CultureInfo.InvariantCulture);
		for (int i = 0; i < medals.Length; i++)
			medals[i].Hide(i != Rank(medal) - 1);
		
		if (GlobalDefines.Instance.GameStatus == GameStatus.Editor)
			return;
		
		int idx = GlobalDefines.Instance.NowLevel - 1;
		if (idx < SaveStructure.levelStatuses.Length && Rank(medal) > Rank(SaveStructure.levelStatuses[idx]))
			SaveStructure.levelStatuses[idx] = medal;
		SaveStructure.openedLevel = Mathf.Max(SaveStructure.openedLevel, Mathf.Min(GlobalDefines.Instance.NowLevel + 1, 45));
		SaveStructure.Save();
	}
	
	void OnDespawned() {
		instance = null;
	}
	
	protected static int Rank(LevelStatus status) {
		if (status == LevelStatus.Gold)
			return 3;
		if (status == LevelStatus.Silver)
			return 2;
		return status == LevelStatus.Bronze ? 1 : 0;
	}
	
	void Continue(IUIObject obj) {
		if (GlobalDefines.Instance.GameStatus == GameStatus.Editor) {
			SettingStructure.DismissObject(gameObject);
			LevelEditor.Instance.StopPressed();
			return;
		}
		
		GlobalDefines.Instance.NowLevel += 1;
		SaveStructure.levelNow = Mathf.Min(GlobalDefines.Instance.NowLevel, 45);
		SaveStructure.Save();
		UserInterface.Instance.FadeInBlackTexture();
	}
	
	void Replay(IUIObject obj) {
		UserInterface.Instance.FadeInBlackTexture(true, false);
	}
}

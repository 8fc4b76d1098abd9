/*
 * Runs the world map screen. Start loads save data when needed, shows the stage banners and level
 * dots that the save has unlocked, wires the unlocked level buttons and creates one hover label
 * per level. Update drifts the clouds, scrolls the map camera by pointer position or swipe, and
 * waits for a click to dismiss the end-of-demo panel. Clicking a level sets the current level, and
 * a second click within 0.2 s takes the Play path. vectorToMove is shared state: Swipe and Update
 * both write it, and Update turns it into camera movement.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public class WorldMap : MonoBehaviour
{
    public GameObject levelWhenOverHolder;
    public PackedSprite[] animClickParticle;
    public Camera worldMapCam;
    public Transform[] cloudAnim;
    public Camera particleCam;
    public GameObject[] dotLevelStat;
    public UIButton dotLevelEditor;
    public EZScreenPlacement screenUpLeft;
    public EZScreenPlacement screenDownLeft;
    public EZScreenPlacement screenUpRight;
    public EZScreenPlacement screenDownRight;
    public GameObject endOfDemo;
    public UIButton menuBtn;
    public UIButton playBtn;

    protected int sequence;
    protected int endOfDemoSequence;
    protected bool isOverLevel;
    protected int clickCount;
    /// <summary>
    /// Half-width of camera travel: wide screens clamp to ±158, other screens to ±316.
    /// </summary>
    protected float limitToMove = 158f;
    /// <summary>
    /// Camera speed in units per second when vectorToMove has length 1.
    /// </summary>
    protected float moveSpeed = 125f;
    protected float cloudSpeed = 6f;
    protected bool isWideScreen = true;
    /// <summary>
    /// Its x is the scroll velocity factor; 0 means the map stands still.
    /// </summary>
    protected Vector3 vectorToMove = Vector3.left;
    /// <summary>
    /// Left end of the scroll range: -158 on wide screens, -316 otherwise. Start puts the camera
    /// here.
    /// </summary>
    protected Vector3 destToMove = Vector3.zero;
    /// <summary>
    /// One banner per stage of ten levels.
    /// </summary>
    protected GameObject[] banner = new GameObject[5];
    /// <summary>
    /// One hover label per level, at index level number minus one.
    /// </summary>
    protected UIButton[] objShowLevel = new UIButton[45];

    /// <summary>
    /// Start sets this, so the most recently started WorldMap is the one returned.
    /// </summary>
    protected static WorldMap instance = null;
    public static WorldMap Instance { get { return instance; } }

    // Use this for initialization
    void Start()
    {
        instance = this;

        //terminal : move editor to outside world.
        if (GlobalDefines.Instance.GameIsRelease)
        {
            // Release builds park the editor button at y -1000, out of view.
            dotLevelEditor.transform.localPosition = new Vector3(0, -1000, 0);
        }

        // When returning from pause, NowLevel is capped at 7. The end-of-demo panel is shown once:
        // its flag is cleared, the panel is brought in at z -96, and endOfDemoSequence 100 makes
        // Update wait for a mouse release.
        if (GlobalDefines.Instance.PreviousGameStatus == GameStatus.PauseScreen)
        {
            if (GlobalDefines.Instance.NowLevel > 7)
            {
                GlobalDefines.Instance.NowLevel = 7;
            }

            if (GlobalDefines.Instance.ShowEndOfDemo)
            {
                GlobalDefines.Instance.ShowEndOfDemo = false;
                endOfDemo.transform.localPosition = new Vector3(0, 0, -96);
                endOfDemoSequence = 100;
            }
        }

        AudioMaxi.PlayBGM("BGM1");
        AudioMaxi.FadeInBGM();

        // With no object tagged GameController present, profile and save data load here and
        // SettingStructure is created from Resources. The name is set so the new object does not
        // carry the "(Clone)" suffix.
        if (GameObject.FindGameObjectWithTag("GameController") == null)
        {
            ProfileStructure.Load();
            SaveStructure.Load();

            (Instantiate(Resources.Load("SettingStructure")) as GameObject).name = "SettingStructure";
        }

        // Widths above 1024 count as wide. For example, 1280 starts the camera at -158, while 1024
        // starts it at -316.
        isWideScreen = Screen.width > 1024;
        destToMove = isWideScreen ? new Vector3(limitToMove * -1f, 0, 0) : new Vector3(limitToMove * 2f * -1f, 0, 0);
        vectorToMove = Vector3.left;

        for (int a = 0; a < banner.Length; a++)
        {
            // Banners spawn off view at y -1000 under this object's parent. Only the banners for
            // reached stages are moved onto the map below.
            banner[a] = Instantiate(Resources.Load("WorldMap/Stage" + (a + 1)), new Vector3(0, -1000, 800), Quaternion.identity) as GameObject;

            if (banner[a] != null)
            {
                banner[a].name = "Stage" + (a + 1);
                banner[a].transform.parent = transform.parent;
            }
        }

        // Stage banners appear when openedLevel passes 10, 20, 30 and 40; stage 1 is always
        // placed. For example, openedLevel 25 shows banners 1 to 3.
        if (SaveStructure.openedLevel > 40)
            banner[4].transform.localPosition = new Vector3(662, 287, 400);

        if (SaveStructure.openedLevel > 30)
            banner[3].transform.localPosition = new Vector3(415, -113, 400);

        if (SaveStructure.openedLevel > 20)
            banner[2].transform.localPosition = new Vector3(55, 250, 400);

        if (SaveStructure.openedLevel > 10)
            banner[1].transform.localPosition = new Vector3(-355, 195, 400);

        banner[0].transform.localPosition = new Vector3(-415, -190, 400);

        // Dot index is level minus one, so levelStatuses needs at least as many entries as there
        // are dots.
        for (int index = 0; index < dotLevelStat.Length; index++)
        {
            SetColorDotLevel(dotLevelStat[index], SaveStructure.levelStatuses[index]);
        }

        // If level 45 is open and no longer Present, it has been finished and keeps its medal
        // texture. Otherwise the highest opened dot gets the present texture, which replaces any
        // medal.
        if (SaveStructure.openedLevel == 45 && SaveStructure.levelStatuses[44] != LevelStatus.Present)
        {
            //Don't set level present
        }
        else
        {
            dotLevelStat[SaveStructure.openedLevel - 1].renderer.material.mainTexture = Resources.Load("WorldMap/level_present") as Texture;
        } //end if else

        // Only the first openedLevel buttons move 400 units along -z and get click and hover
        // delegates. Locked levels stay behind and do not react.
        for (int count = 0; count < SaveStructure.openedLevel; count++)
        {
            dotLevelStat[count].transform.parent.transform.localPosition += Vector3.back * 400;
            dotLevelStat[count].transform.parent.GetComponent<UIButton>().SetValueChangedDelegate(ClickLevel);
            dotLevelStat[count].transform.parent.GetComponent<UIButton>().SetInputDelegate(OverLevel);
        }

        // The editor dot shares ClickLevel, which tells it apart by the word Editor in its name.
        dotLevelEditor.SetValueChangedDelegate(ClickLevel);

        // The names set here are what ClickButton matches on.
        if (menuBtn != null)
        {
            menuBtn.name = "MenuButton";
            menuBtn.SetValueChangedDelegate(ClickButton);
            menuBtn.soundOnClick = SettingStructure.btnGlobal;
            menuBtn.soundOnOver = SettingStructure.btnGlobal;
        }

        if (playBtn != null)
        {
            playBtn.name = "PlayButton";
            playBtn.SetValueChangedDelegate(ClickButton);
            playBtn.soundOnClick = SettingStructure.btnGlobal;
            playBtn.soundOnOver = SettingStructure.btnGlobal;
        }

        // Puts the click particles over NowLevel's button: one unit along -z and 18 up, with the
        // second one offset by (-4, -13). NowLevel must lie between 1 and the dot count.
        animClickParticle[0].transform.localPosition = dotLevelStat[GlobalDefines.Instance.NowLevel - 1].transform.parent.localPosition + Vector3.back + Vector3.up * 18;
        animClickParticle[1].transform.localPosition = dotLevelStat[GlobalDefines.Instance.NowLevel - 1].transform.parent.localPosition + Vector3.back + Vector3.up * 18 + new Vector3(-4, -13, 0);
        worldMapCam.transform.localPosition = destToMove;

        GlobalDefines.Instance.ClickToEditor = false;


        // Creates 45 labels off view under the holder, each reading the localized "Level" plus its
        // number. OverLevel picks them by index lvNumber minus one.
        for (int index = 0; index < 45; index++)
        {
            objShowLevel[index] = Instantiate(Resources.Load("WorldMap/LevelWhenOver", typeof(UIButton)), new Vector3(0, -1000, 0), Quaternion.identity) as UIButton;
            objShowLevel[index].transform.parent = levelWhenOverHolder.transform;
            objShowLevel[index].Text = TextManager.GetText("Level", false) + " " + (index + 1).ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Shows and hides the hover label. The level number is parsed from the button name starting at
    /// character 8, so names must follow that layout or int.Parse throws. isOverLevel keeps only
    /// one label up: MOVE places it 50 below the button at z 200 and fades it in, and MOVE_OFF
    /// parks it and fades it out.
    /// </summary>
    void OverLevel(ref POINTER_INFO ptr)
    {
        int lvNumber = int.Parse(ptr.targetObj.name.Substring(8)); // Level 1 => 1
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE)
        {
            if (!isOverLevel)
            {
                isOverLevel = true;

                objShowLevel[lvNumber - 1].transform.position = new Vector3(ptr.targetObj.transform.position.x, ptr.targetObj.transform.position.y - 50, 200);

                FadeSprite.Do(objShowLevel[lvNumber - 1], EZAnimation.ANIM_MODE.FromTo, new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), EZAnimation.linear, 0, 0, null, null);
                FadeText.Do(objShowLevel[lvNumber - 1].spriteText, EZAnimation.ANIM_MODE.FromTo, new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), EZAnimation.linear, 0, 0, null, null);
            }
        }
        else if (ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF)
        {

            if (isOverLevel)
            {
                isOverLevel = false;

                objShowLevel[lvNumber - 1].transform.position = new Vector3(0, -1000, 0);

                FadeSprite.Do(objShowLevel[lvNumber - 1], EZAnimation.ANIM_MODE.FromTo, new Color(1, 1, 1, 1), new Color(1, 1, 1, 0), EZAnimation.linear, 0, 0, null, null);
                FadeText.Do(objShowLevel[lvNumber - 1].spriteText, EZAnimation.ANIM_MODE.FromTo, new Color(1, 1, 1, 1), new Color(1, 1, 1, 0), EZAnimation.linear, 0, 0, null, null);
            }
        }

    }

    /// <summary>
    /// Chooses the action by object name. Menu fades with (false, true). Play first restores
    /// PreviousGameStatus and then fades with (true, false). Both set checkPauseSequence to 100.
    /// </summary>
    void ClickButton(IUIObject obj)
    {
        if (obj.name == "MenuButton")
        {
            UserInterface.Instance.FadeInBlackTexture(false, true);
            UserInterface.Instance.checkPauseSequence = 100;
        }
        else if (obj.name == "PlayButton")
        {
            // "lastest open level" or "continuing from last time."
            GlobalDefines.Instance.GameStatus = GlobalDefines.Instance.PreviousGameStatus;
            UserInterface.Instance.FadeInBlackTexture(true, false);
            UserInterface.Instance.checkPauseSequence = 100;
        }
    }

    /// <summary>
    /// Any status other than these four leaves the dot's current texture unchanged.
    /// </summary>
    private void SetColorDotLevel(GameObject obj, LevelStatus levelStatus)
    {
        if (levelStatus == LevelStatus.Bronze)
        {
            obj.renderer.material.mainTexture = Resources.Load("WorldMap/level_bronze") as Texture;
        }
        else if (levelStatus == LevelStatus.Silver)
        {
            obj.renderer.material.mainTexture = Resources.Load("WorldMap/level_silver") as Texture;
        }
        else if (levelStatus == LevelStatus.Gold)
        {
            obj.renderer.material.mainTexture = Resources.Load("WorldMap/level_gold") as Texture;
        }
        else if (levelStatus == LevelStatus.Present)
        {
            obj.renderer.material.mainTexture = Resources.Load("WorldMap/level_present") as Texture;
        }
    }

    /// <summary>
    /// Plays the choose sound and moves the particles to the clicked button with the same offsets
    /// Start uses. The editor dot starts the editor at level 1. Any other dot sets NowLevel and
    /// levelNow from its name.
    /// </summary>
    void ClickLevel(IUIObject obj)
    {
        AudioMaxi.PlaySFX("chooseLevel");
        animClickParticle[0].transform.localPosition = obj.transform.localPosition + Vector3.back + Vector3.up * 18;
        animClickParticle[1].transform.localPosition = obj.transform.localPosition + Vector3.back + Vector3.up * 18 + new Vector3(-4, -13, 0);

        if (obj.name.Contains("Editor"))
        {
            GlobalDefines.Instance.NowLevel = 1;
            GlobalDefines.Instance.GameStatus = GameStatus.Editor;
            GlobalDefines.Instance.ClickToEditor = true;
            UserInterface.Instance.FadeInBlackTexture(true, false);

            UserInterface.Instance.checkPauseSequence = 100;
        }
        else
        {
            // Uses the same name layout as OverLevel.
            int lvNumber = int.Parse(obj.name.Substring(8)); // Level 1 => 1


            GlobalDefines.Instance.NowLevel = lvNumber;
            SaveStructure.levelNow = GlobalDefines.Instance.NowLevel;
            // Choosing a level from the map always clears SkipTutorial.
            GlobalDefines.Instance.SkipTutorial = false;
        }

        // Double click: the first click makes clickCount 1 and starts a 0.2 s reset timer. A
        // second click before the reset makes it 2, which clears the count and runs the Play path
        // through playBtn.
        clickCount += 1;
        if (clickCount >= 2)
        {
            clickCount = 0;
            ClickButton(playBtn);
        }
        else
        {
            // Stopping by name before starting restarts the 0.2 s window instead of stacking
            // timers. StopCoroutine with a string only stops coroutines that were started by name.
            StopCoroutine("WaitToResetClickCount");
            StartCoroutine("WaitToResetClickCount");
        }
    }

    IEnumerator WaitToResetClickCount()
    {
        yield return new WaitForSeconds(0.2f);
        clickCount = 0;
    }

    /// <summary>
    /// After 1 s, fades the label's sprite and text out over 0.2 s. WaitBeforeMoveOut then parks
    /// the label only once it is fully transparent.
    /// </summary>
    IEnumerator WaitBeforeFadeOut(UIButton obj)
    {
        yield return new WaitForSeconds(1f);
        EZAnimation.ANIM_MODE anim_mode = EZAnimation.ANIM_MODE.FromTo;

        FadeSprite.Do(obj, anim_mode, new Color(1, 1, 1, 1), new Color(1, 1, 1, 0), EZAnimation.linear, 0.2f, 0, null, null);
        FadeText.Do(obj.spriteText, anim_mode, new Color(1, 1, 1, 1), new Color(1, 1, 1, 0), EZAnimation.linear, 0.2f, 0, null, null);
        StartCoroutine(WaitBeforeMoveOut(obj));
    }

    IEnumerator WaitBeforeMoveOut(UIButton obj)
    {
        yield return new WaitForSeconds(0.2f);
        obj.transform.position = new Vector3(0, -1000, 0);
    }

    /// <summary>
    /// A swipe right moves the camera left, and the speed factor is distance / 400. For example, a
    /// 200 swipe gives 0.5, which is 62.5 units per second at moveSpeed 125. "right" is checked
    /// first, so a string holding both words counts as right.
    /// </summary>
    public void Swipe(string direction, float distance)
    {
        if (direction.Contains("right"))
        {
            vectorToMove = Vector3.left * (distance / 400f);
        }
        else if (direction.Contains("left"))
        {
            vectorToMove = Vector3.right * (distance / 400f);
        }
    }

    // Update is called once per frame
    void Update()
    {
        //cloud part
        foreach (Transform transformObj in cloudAnim)
        {
            // Each cloud moves at 6 times a random 1 or 2 (the integer Range excludes 3), drawn
            // again every frame. Past x 1025 it wraps to -1050.
            transformObj.Translate(Vector3.right * (cloudSpeed * UnityEngine.Random.Range(1, 3)) * Time.deltaTime);

            if (transformObj.localPosition.x > 1025)
            {
                transformObj.localPosition = new Vector3(-1050, 0, 10);
            }
        }

        //world map part
        switch (sequence)
        {
            // Sequence 0 only hands over to 100 on the next frame.
            case 0:
                sequence = 100;
                break;
            case 100:
                isWideScreen = Screen.width > 1024;
                destToMove = isWideScreen ? new Vector3(limitToMove * -1f, 0, 0) : new Vector3(limitToMove * 2f * -1f, 0, 0);

                // A pointer within 70 pixels of either edge scrolls at full speed and overrides
                // any swipe. Otherwise the velocity decays toward zero by 1 per second and snaps
                // to zero below 0.01, so a 0.5 swipe coasts for about 0.5 s.
                if (Input.mousePosition.x < 70)
                {
                    vectorToMove = Vector3.left;
                }
                else if (Input.mousePosition.x > Screen.width - 70)
                {
                    vectorToMove = Vector3.right;
                }
                else
                {
                    if (vectorToMove.x < 0)
                    {
                        vectorToMove = new Vector3(vectorToMove.x + 1f * Time.deltaTime, 0, 0);
                    }
                    else if (vectorToMove.x > 0)
                    {
                        vectorToMove = new Vector3(vectorToMove.x - 1f * Time.deltaTime, 0, 0);
                    }

                    if (Math.Abs(vectorToMove.x) < 0.01f)
                    {
                        vectorToMove = Vector3.zero;
                    }
                }



                // The particle camera moves at 1/12 of the map camera's rate, and the clamps below
                // keep that ratio.
                worldMapCam.transform.Translate(vectorToMove * moveSpeed * Time.deltaTime);
                particleCam.transform.Translate(vectorToMove / 12f * moveSpeed * Time.deltaTime);

                // Clamping resets y and z to 0. The particle camera is clamped to about ±13.17 on
                // wide screens and ±26.33 otherwise.
                if (isWideScreen)
                {
                    if (worldMapCam.transform.localPosition.x < limitToMove * -1f)
                    {
                        worldMapCam.transform.localPosition = new Vector3(limitToMove * -1f, 0, 0);
                        particleCam.transform.localPosition = new Vector3(limitToMove / 12f * -1f, 0, 0);
                    }
                    if (worldMapCam.transform.localPosition.x > limitToMove)
                    {
                        worldMapCam.transform.localPosition = new Vector3(limitToMove, 0, 0);
                        particleCam.transform.localPosition = new Vector3(limitToMove / 12f, 0, 0);
                    }
                }
                else
                {
                    if (worldMapCam.transform.localPosition.x < limitToMove * -2f)
                    {
                        worldMapCam.transform.localPosition = new Vector3(limitToMove * -2f, 0, 0);
                        particleCam.transform.localPosition = new Vector3(limitToMove / 12f * -2f, 0, 0);
                    }
                    if (worldMapCam.transform.localPosition.x > limitToMove * 2f)
                    {
                        worldMapCam.transform.localPosition = new Vector3(limitToMove * 2f, 0, 0);
                        particleCam.transform.localPosition = new Vector3(limitToMove / 12f * 2f, 0, 0);
                    }
                }
                break;
        }

        // Releasing the left mouse button fades out and sets the sequence to 0, so this happens
        // once.
        switch (endOfDemoSequence)
        {
            case 100:
                if (Input.GetMouseButtonUp(0))
                {
                    UserInterface.Instance.FadeInBlackTexture(false, true);
                    endOfDemoSequence = 0;
                }
                break;
        }
    }
}

/*
 * Runs a building's production cycle: a timer set from the object's name fills a progress bar in
 * LateUpdate. When the bar is full, a resource item of the matching kind is taken from the pool
 * and placed at the building. The building then waits until that item is no longer active before
 * starting over. Poison pauses the cycle, and names containing Frozen never start it. Tower
 * buildings use the same bar as a reload timer, while a second state value decides when they may
 * fire at goblins or witches in range.
 */
using UnityEngine;
using System;
using System.Collections;
using PathologicalGames;

public class BuildingDummy : MonoBehaviour
{
    [HideInInspector]
    public int upgradedLevel;
    [HideInInspector]
    public bool enemyMarkThisTarget;
    [HideInInspector]
    public bool isAlreadyAddToAchievementWhenUpgrade;

    protected FadeSprite objBlink;
    /// <summary>
    /// Production state read in LateUpdate: 0 checks whether to start, 50 resets the bar, 100 fills
    /// it, 200 waits for the spawned item or the next shot, and 300 waits out poison.
    /// </summary>
    public int processBuildingSequence;
    [HideInInspector]
    public SpawnItemBehavior refSpawnObject;
    protected int blinkTime = 2;
    protected UIProgressBar progressBarBuilding;
    /// <summary>
    /// Seconds for one full bar; 20 stays when Start matches none of its names.
    /// </summary>
    protected float timeProcessBuilding = 20;
    protected float timeProcessEachFrame;
    protected string nameToCall = string.Empty;
    protected Vector3 posResource;

    public PackedSprite radiusTower;
    /// <summary>
    /// Distance within which a tower hits a character; stays 10 unless Start matches a tower level.
    /// </summary>
    protected float towerArea = 10;
    protected BlockBehaviour thisBlockBehave;
    /// <summary>
    /// Tower state: 0 for non-towers, 100 until upgraded, 200 ready to fire, 300 after a shot until
    /// the reload bar fills again.
    /// </summary>
    protected int towerSequence;

    public Animation icon;
    public UIButton frozenRef;
    public FadeSprite frozenFadeAlphaRef;
    [HideInInspector]
    public UpgradeStarNotice refStar;

    public void Start()
    {
        progressBarBuilding = GetComponentInChildren<UIProgressBar>();
        thisBlockBehave = GetComponent<BlockBehaviour>();
        // The first keyword found decides, and within a kind the digits are checked as 1, 2, 3 in
        // that order, so a Gold2 name gets 9 seconds.
        if (gameObject.name.Contains("Food"))
            timeProcessBuilding = 10;
        else if (gameObject.name.Contains("Wood"))
            timeProcessBuilding = 10;
        else if (gameObject.name.Contains("Stone"))
        {
            if (gameObject.name.Contains("1"))
                timeProcessBuilding = 10;
            else if (gameObject.name.Contains("2"))
                timeProcessBuilding = 8;
            else if (gameObject.name.Contains("3"))
                timeProcessBuilding = 7;
        }
        else if (gameObject.name.Contains("House"))
        {
            if (gameObject.name.Contains("1"))
                timeProcessBuilding = 12;
            else if (gameObject.name.Contains("2"))
                timeProcessBuilding = 11;
            else if (gameObject.name.Contains("3"))
                timeProcessBuilding = 10;
        }
        else if (gameObject.name.Contains("Gold"))
        {
            if (gameObject.name.Contains("1"))
                timeProcessBuilding = 10;
            else if (gameObject.name.Contains("2"))
                timeProcessBuilding = 9;
            else if (gameObject.name.Contains("3"))
                timeProcessBuilding = 8;
        }
        else if (gameObject.name.Contains("Tower"))
        {
            // For towers the time is the reload between shots and towerArea is the range, so a
            // Tower2 reloads in 0.75 seconds and hits within 80 units.
            if (gameObject.name.Contains("1"))
            {
                timeProcessBuilding = 2f;
                towerArea = 50;
            }
            else if (gameObject.name.Contains("2"))
            {
                timeProcessBuilding = 0.75f;
                towerArea = 80;
            }
            else if (gameObject.name.Contains("3"))
            {
                timeProcessBuilding = 0.5f;
                towerArea = 100;
            }
            // An already upgraded tower starts with its range marker hidden; towerSequence 100
            // then waits in LateUpdate for upgradedLevel above zero.
            if (upgradedLevel > 0)
                radiusTower.Hide(true);
            towerSequence = 100;
        }
    }

    public void BlinkThisObjectNow()
    {
        if (UserInterface.Instance.sequence > 0)
        {
            return;
        }
        // Cancelling the pending stop lets a repeated call restart the two-second window instead
        // of being cut short by the earlier timer.
        if (objBlink != null)
            CancelInvoke("StopBlinkObj");
        if (GetComponent<UIButton>().controlIsEnabled)
        {
            // Ping-pong fade on the button's alpha, ended after blinkTime seconds through
            // StopBlinkObj.
            objBlink = FadeSprite.Do(GetComponent<UIButton>(), EZAnimation.ANIM_MODE.By, new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), new EZAnimation.Interpolator(EZAnimation.expInOut), -0.5f, 0f, null, null);
            objBlink.pingPong = true;
            Invoke("StopBlinkObj", blinkTime);
        }
    }
    void OnDestroy()
    {
        CancelInvoke("StopBlinkObj");
    }
    void StopBlinkObj()
    {
        ForceStopBlink();
    }

    /// <summary>
    /// Stops the blink, then, if its subject is a UIButton, starts a 0.5 second To fade on that
    /// button toward the colour passed.
    /// </summary>
    public void ForceStopBlink()
    {
        if (objBlink != null)
        {
            objBlink.Stop();
            if (objBlink.GetSubject() as UIButton)
                FadeSprite.Do((UIButton)objBlink.GetSubject(), EZAnimation.ANIM_MODE.To, new Color(1f, 1f, 1f, 0f), new EZAnimation.Interpolator(EZAnimation.expInOut), 0.5f, 0f, null, null);
        }
    }
    /// <summary>
    /// The bar is touched only while upgraded and mid-fill (state 100); a tower's bar stays visible
    /// on hide, while its range marker follows the hide flag whenever upgraded.
    /// </summary>
    public void HideBuildingTimer(bool hide)
    {
        if (upgradedLevel > 0 && processBuildingSequence == 100)
        {
            if (hide && !progressBarBuilding.IsHidden())
            {
                if (!gameObject.name.Contains("Tower"))
                    progressBarBuilding.Hide(true);
            }
            else if (!hide)
            {
                if (progressBarBuilding.IsHidden())
                    progressBarBuilding.Hide(false);
            }
        }

        if (upgradedLevel > 0)
        {
            if (hide)
            {
                if (gameObject.name.Contains("Tower"))
                    radiusTower.Hide(true);
            }
            else
            {
                if (gameObject.name.Contains("Tower"))
                    radiusTower.Hide(false);
            }
        }
    }

    /// <summary>
    /// Hides the bar and returns to state 0, so the next LateUpdate decides afresh whether to start
    /// production.
    /// </summary>
    public void BeginSpawnObj()
    {
        if (progressBarBuilding != null)
            progressBarBuilding.Hide(true);
        processBuildingSequence = 0;
    }
    /// <summary>
    /// Waits 0.8 seconds, then plays the spawn sound for the kind found in itemName; GoldSpawn, for
    /// example, gives spawnGold.
    /// </summary>
    IEnumerator WaitUntilReadyToPick(string itemName)
    {
        yield return new WaitForSeconds(0.8f);

        string nameToSpawn = string.Empty;
        if (itemName.Contains("Gold"))
            nameToSpawn = "Gold";
        else if (itemName.Contains("Food"))
            nameToSpawn = "Food";
        else if (itemName.Contains("Wood"))
            nameToSpawn = "Wood";
        else if (itemName.Contains("Stone"))
            nameToSpawn = "Stone";

        AudioMaxi.PlaySFX("spawn" + nameToSpawn);
        yield return new WaitForSeconds(0.2f);
    }
    public void LateUpdate()
    {
        switch (processBuildingSequence)
        {
            case 0:
                // Only upgraded, visible producers start here; Worker, Wizard, Frozen and Tower
                // names never do. Towers are started instead by a shot in the tower switch or by a
                // cure in state 300.
                if (upgradedLevel > 0 && !gameObject.name.Contains("Worker") && !gameObject.name.Contains("Wizard") && !gameObject.name.Contains("Frozen") && !gameObject.name.Contains("Tower") && !GetComponent<BlockBehaviour>().hidden)
                {
                    if (thisBlockBehave.poison > 0)
                        processBuildingSequence = 300;

                    processBuildingSequence = 50;

                    // AirShip goes straight to the waiting state without a timer, and no branch of
                    // this switch moves it on from there.
                    if (gameObject.name.Contains("AirShip"))
                        processBuildingSequence = 200;
                }
                break;
            case 50:
                progressBarBuilding = GetComponentInChildren<UIProgressBar>();
                progressBarBuilding.Value = 0;
                // The fixedDeltaTime factors cancel to 1/timeProcessBuilding per second. With 10
                // seconds the rate is 0.1, and adding rate times deltaTime each frame fills the
                // bar in about 10 seconds.
                timeProcessEachFrame = 1 / (timeProcessBuilding / Time.fixedDeltaTime) / Time.fixedDeltaTime;
                
                if(thisBlockBehave.poison > 0)
                    processBuildingSequence = 300;
                
                if (gameObject.name.Contains("Frozen"))
                    processBuildingSequence = 0;

                // A tower shows its bar as the reload gauge.
                if (gameObject.name.Contains("Tower"))
                    progressBarBuilding.Hide(false);

                processBuildingSequence = 100;
                break;
            case 100:
                // update every frame.
                if (UserInterface.Instance.sequence != 0)
                    return;

                // The return above leaves LateUpdate entirely, so while the UI sequence is
                // non-zero the tower switch below is skipped too.
                if (thisBlockBehave.poison > 0)
                    processBuildingSequence = 300;

                if (gameObject.name.Contains("Frozen"))
                    processBuildingSequence = 0;

                // Poison or Frozen stops the bar where it is.
                if (processBuildingSequence != 100)
                    break;
                // With 8 seconds per cycle and a 0.02 second frame, the bar gains 0.125 × 0.02 =
                // 0.0025 here.
                progressBarBuilding.Value += timeProcessEachFrame * Time.deltaTime;
                if (progressBarBuilding.Value >= 1)
                {
                    // Producers map their name to a spawn key; House buildings give the GoldSpawn
                    // item.
                    if (!gameObject.name.Contains("Tower"))
                    {
                        // process to spawn.
                        if (gameObject.name.Contains("Wood"))
                            nameToCall = "WoodSpawn";
                        else if (gameObject.name.Contains("Gold") || gameObject.name.Contains("House"))
                            nameToCall = "GoldSpawn";
                        else if (gameObject.name.Contains("Food"))
                            nameToCall = "FoodSpawn";
                        else if (gameObject.name.Contains("Stone"))
                            nameToCall = "StoneSpawn";

                        progressBarBuilding.Hide(true);
                        
                        // The template is the entry named Direct plus the key, such as
                        // DirectWoodSpawn, and only the first match is spawned.
                        foreach (Transform t in LevelEditor.Instance.spawnDirectItem) 
                        {
                            if (t.name == "Direct" + nameToCall)
                            {
                                Transform objSpawned = PoolManager.Pools["PoolObject"].Spawn(t);
                                if (objSpawned != null)
                                {
                                    objSpawned.transform.parent = LevelEditor.Instance.resourcesParent.transform;
                                    objSpawned.name = "Direct" + nameToCall;
                                    // The item carries this building's gives amount, doubled in
                                    // double production mode, so 5 becomes 10.
                                    objSpawned.GetComponentInChildren<BlockBehaviour>().gives = LevelEditor.Instance.isDoubleProductionMode ? GetComponent<BlockBehaviour>().gives * 2 : GetComponent<BlockBehaviour>().gives;
                                    // Links both ways: the item knows its building, and
                                    // refSpawnObject lets state 200 watch the item.
                                    objSpawned.GetComponentInChildren<SpawnItemBehavior>().refBuilding = GetComponent<BuildingDummy>();
                                    refSpawnObject = objSpawned.GetComponentInChildren<SpawnItemBehavior>();
                                    // Local position under resourcesParent is taken from this
                                    // building's world x and z, with height 0.
                                    objSpawned.transform.localPosition = new Vector3(transform.position.x, 0, transform.position.z);
                                    LevelEditor.Instance.SetClickForSpawnItem(objSpawned.GetComponentInChildren<UIButton>());
                                }
                                break;
                            }
                        }
                        StartCoroutine(WaitUntilReadyToPick(nameToCall));
                    }
                    else // tower
                    {
                        progressBarBuilding.Hide(true);
                        towerSequence = 200;
                    }
                    // Both branches end in state 200; for a tower, this together with
                    // towerSequence 200 lets it fire again.
                    processBuildingSequence = 200;
                }
                break;
            case 200:
                // wait until picking.
                if (!gameObject.name.Contains("Tower") && !gameObject.name.Contains("AirShip"))
                {
                    // Once the item is inactive in the hierarchy, the cycle restarts from state 0.
                    if (!refSpawnObject.gameObject.activeInHierarchy)
                    {
                        processBuildingSequence = 0;
                    }
                }
                break;
            case 300:
                // poison; a tower refills its reload bar once it is cured.
                if(thisBlockBehave.poison == 0)
                    processBuildingSequence = gameObject.name.Contains("Tower") ? 50 : 0;
                break;
            case 400:
                break;
            default:
                break;
        }
        switch (towerSequence)
        {
            case 0:
                break;
            case 100:
                // Holds until the tower is upgraded.
                if (upgradedLevel > 0)
                    towerSequence = 200;
                break;
            case 200:
                // Fires only while not reloading (state 100) and not poisoned (300 and above).
                if (processBuildingSequence < 300 && processBuildingSequence != 100)
                {
                    foreach (CharacterBehavior chara in LevelEditor.Instance.goblin)
                    {
                        // The first goblin in range whose button is enabled is hit, and then no
                        // witch in this cycle.
                        if (GetComponent<BlockBehaviour>().poison == 0 && Vector3.Distance(transform.position, chara.transform.position) < towerArea && chara.GetComponentInChildren<UIButton>().controlIsEnabled)
                        {
                            // Integer Random.Range excludes its upper bound, so one of towerShoot1
                            // to towerShoot3 plays.
                            AudioMaxi.PlaySFX("towerShoot" + UnityEngine.Random.Range(1, 4));
                            // The bomb effect appears at the target, tilted to the board view with
                            // render queue 6000, and goes back to the pool after 0.5 seconds.
                            Transform t = PoolManager.Pools["PoolObject"].Spawn(LevelEditor.Instance.spawnEffectBomb, chara.transform.position, Quaternion.identity);
                            if (t != null)
                            {
                                t.GetComponent<PackedSprite>().PlayAnim(0);
                                t.transform.eulerAngles = new Vector3(30, 45, 0);
                                t.renderer.material.renderQueue = 6000;
                                StartCoroutine(WaitToDeSpawnBomb(t));
                            }
                            // The hit is applied through the character's click handler;
                            // towerSequence 300 and state 50 then start the reload bar.
                            chara.UserClickCharacter();
                            towerSequence = 300;
                            processBuildingSequence = 50;
                            break;
                        }
                    }
                    foreach (CharacterBehavior chara in LevelEditor.Instance.witch)
                    {
                        // The towerSequence check stops a second shot when a goblin was already
                        // hit in this frame.
                        if (towerSequence == 200 && GetComponent<BlockBehaviour>().poison == 0 && Vector3.Distance(transform.position, chara.transform.position) < towerArea && chara.GetComponentInChildren<UIButton>().controlIsEnabled)
                        {
                            AudioMaxi.PlaySFX("towerShoot" + UnityEngine.Random.Range(1, 4));
                            Transform t = PoolManager.Pools["PoolObject"].Spawn(LevelEditor.Instance.spawnEffectBomb, chara.transform.position, Quaternion.identity);
                            if (t != null)
                            {
                                t.GetComponent<PackedSprite>().PlayAnim(0);
                                t.transform.eulerAngles = new Vector3(30, 45, 0);
                                t.renderer.material.renderQueue = 6000;
                                StartCoroutine(WaitToDeSpawnBomb(t));
                            }
                            chara.UserClickCharacter();
                            towerSequence = 300;
                            processBuildingSequence = 50;
                            break;
                        }
                    }
                }
                break;
            case 300:
                break;
        }
    }

    IEnumerator WaitToDeSpawnBomb(Transform bombObj)
    {
        yield return new WaitForSeconds(0.5f);
        PoolManager.Pools["PoolObject"].Despawn(bombObj);
    }
}

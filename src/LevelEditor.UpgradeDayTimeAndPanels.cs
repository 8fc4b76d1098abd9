/*
 * Upgrades an editor building by swapping it for the next-level prefab, and runs the editor's
 * day/night background swap and its slide-in panels. UpgradeBuilding picks the prefab name from
 * the old object's name, carries its settings and costs over to the new object, and destroys the
 * old one; EnableColliderForUpgrade finishes that work a moment later. SetDayTime starts fades
 * whose callbacks, DisableObjectMorning or DisableObjectNight, hide the faded-out set and unlock
 * the time controller again. The panel methods read each panel's local x to tell whether it is
 * shown, and the Set*Value handlers write panel input into blockSettingObject or
 * workerSettingObject, which must be set first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using Ionic.Zip;
using System.Linq;
using System.Text.RegularExpressions;

public partial class LevelEditor : MonoBehaviour
{
    /// <summary>
    /// Replaces obj with the next level of the same building. With instant false the new one plays
    /// its build animation and costs are recalculated; with instant true settings are copied
    /// straight over. The old object is destroyed at the end, after every value has been read from
    /// it.
    /// </summary>
    public void UpgradeBuilding(UIButton obj, bool instant)
    {
        // The first branch whose name test matches decides the type, so a name containing both
        // "Worker" and "House" is handled as a Worker. Inside a branch a "2" in the name gives
        // level 3 and a "1" gives level 2, so "Wood1" becomes "Wood2".
        string objectName = string.Empty;

        if (obj.name.Contains("Worker"))
        {
            if (obj.name.Contains("2")) { objectName = "Worker3"; }
            else if (obj.name.Contains("1")) { objectName = "Worker2"; }

            // Upgrading a worker building also adds one more worker character at
            // workerHouseCheckPoint, with its button disabled.
            GameObject charspawn = Instantiate(Resources.Load("Worker")) as GameObject;
            if (charspawn != null)
            {
                charspawn.name = "Worker";
                charspawn.GetComponentInChildren<UIButton>().SetValueChangedDelegate(SetDragitem);
                charspawn.GetComponentInChildren<UIButton>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
                charspawn.transform.parent = isometricParent.transform;
                charspawn.transform.localPosition = workerHouseCheckPoint;
                worker.Add(charspawn.GetComponent<CharacterBehavior>());
            }

            // Speeds are set again on every worker, not just the new one, so the new character
            // matches the current build and move time scales.
            foreach (CharacterBehavior item in worker)
            {
                item.GetComponentInChildren<Animation>()["work"].speed = TimeBuildKeeper.timescale;
                item.GetComponentInChildren<Animation>()["repair_1"].speed = TimeBuildKeeper.timescale;
                item.GetComponentInChildren<Animation>()["repair_2"].speed = TimeBuildKeeper.timescale;
                item.GetComponentInChildren<Animation>()["transaksi"].speed = TimeBuildKeeper.timescale;

                foreach (AnimationState state in item.animationSfx.animation) { state.speed = TimeBuildKeeper.timescale; }
            }

            // The "lari" and "jalan" clips follow TimeSpeedKeeper, while the clips above follow
            // TimeBuildKeeper.
            foreach (CharacterBehavior item in worker)
            {
                item.GetComponentInChildren<Animation>()["lari"].speed = TimeSpeedKeeper.timescale;
                item.GetComponentInChildren<Animation>()["jalan"].speed = TimeSpeedKeeper.timescale;
            }

        }
        else if (obj.name.Contains("Wood"))
        {
            if (obj.name.Contains("2")) { objectName = "Wood3"; }
            else if (obj.name.Contains("1")) { objectName = "Wood2"; }
            else { objectName = "Wood1"; }
        }
        else if (obj.name.Contains("AirShip"))
        {
            if (obj.name.Contains("2")) { objectName = "AirShip3"; }
            else if (obj.name.Contains("1")) { objectName = "AirShip2"; }
            else { objectName = "AirShip1"; }
        }
        else if (obj.name.Contains("Wizard"))
        {
            if (obj.name.Contains("2")) { objectName = "WizardCamp3"; }
            else if (obj.name.Contains("1")) { objectName = "WizardCamp2"; }
            else { objectName = "WizardCamp1"; }

            // The new wizard appears where the first worker stands, so worker must hold at least
            // one entry here or worker[0] throws.
            GameObject charspawn = Instantiate(Resources.Load("Wizard")) as GameObject;
            if (charspawn != null)
            {
                charspawn.name = "Wizard";
                charspawn.GetComponentInChildren<UIButton>().SetValueChangedDelegate(SetDragitem);
                charspawn.transform.parent = isometricParent.transform;
                charspawn.transform.localPosition = worker[0].transform.localPosition;
                wizard.Add(charspawn.GetComponent<CharacterBehavior>());
            }
        }
        else if (obj.name.Contains("Market"))
        {
            if (obj.name.Contains("2")) { objectName = "Market3"; }
            else if (obj.name.Contains("1")) { objectName = "Market2"; }
            else { objectName = "Market1"; }
        }
        else if (obj.name.Contains("House"))
        {
            if (obj.name.Contains("2")) { objectName = "House3"; }
            else if (obj.name.Contains("1")) { objectName = "House2"; }
            else { objectName = "House1"; }
        }
        else if (obj.name.Contains("Tower"))
        {
            if (obj.name.Contains("2")) { objectName = "Tower3"; }
            else if (obj.name.Contains("1")) { objectName = "Tower2"; }
            else { objectName = "Tower1"; }
        }
        else if (obj.name.Contains("Gold"))
        {
            if (obj.name.Contains("2")) { objectName = "Gold3"; }
            else if (obj.name.Contains("1")) { objectName = "Gold2"; }
            else { objectName = "Gold1"; }
        }
        else if (obj.name.Contains("Food"))
        {
            if (obj.name.Contains("2")) { objectName = "Food3"; }
            else if (obj.name.Contains("1")) { objectName = "Food2"; }
            else { objectName = "Food1"; }
        }
        else if (obj.name.Contains("Stone"))
        {
            if (obj.name.Contains("2")) { objectName = "Stone3"; }
            else if (obj.name.Contains("1")) { objectName = "Stone2"; }
            else { objectName = "Stone1"; }
        }

        // Both counts are rebuilt from scratch and leave out trapped characters, so three workers
        // with one Trapped give HaveWorker = 2.
        GlobalDefines.Instance.HaveWorker = 0;
        foreach (CharacterBehavior item in worker)
        {
            if (item.charStatus != CharStatus.Trapped) { GlobalDefines.Instance.HaveWorker += 1; }
        }

        GlobalDefines.Instance.HaveWizard = 0;
        foreach (CharacterBehavior item in wizard)
        {
            if (item.charStatus != CharStatus.Trapped) { GlobalDefines.Instance.HaveWizard += 1; }
        }

        // The prefab path comes straight from objectName, and the new building takes the old one's
        // place and scale under buildingParent.
        spawnObject = (UIButton)UnityEngine.Object.Instantiate(Resources.Load("LevelEditor/Building/" + objectName, typeof(UIButton)));
        spawnObject.name = objectName;
        spawnObject.SetValueChangedDelegate(SetDragitem);
        spawnObject.transform.parent = buildingParent.transform;
        spawnObject.transform.localPosition = obj.transform.localPosition;
        spawnObject.transform.localScale = obj.transform.localScale;

        if (!instant)
        {
            spawnObject.GetComponentInChildren<Animation>().Play();
            // Moves the AI path entry keyed by the old object onto the new one, so paths do not
            // point at the object destroyed below.
            AIChecker.Instance.ChangeListPathKey(obj.gameObject, spawnObject.gameObject);
        }
        else
        {
            // On an instant upgrade the path key is only moved when the text looked up for the old
            // object's name has no run of digits in it.
            Match match = Regex.Match(TextManager.GetText(obj.gameObject.name, false), @"(\d+)");
            if (!match.Success) { AIChecker.Instance.ChangeListPathKey(obj.gameObject, spawnObject.gameObject); }
        }

        // The collider stays off until EnableColliderForUpgrade turns it back on 0.15 s later, so
        // the new building cannot be clicked straight away.
        spawnObject.GetComponent<BoxCollider>().enabled = false;

        spawnObject.GetComponent<BlockBehaviour>().startLevel = obj.GetComponent<BlockBehaviour>().startLevel;
        spawnObject.GetComponent<BlockBehaviour>().maxUpgrade = obj.GetComponent<BlockBehaviour>().maxUpgrade;
        spawnObject.GetComponent<BlockBehaviour>().poison = obj.GetComponent<BlockBehaviour>().poison;
        if (spawnObject.GetComponent<BlockBehaviour>().poison > 0) { spawnObject.tag = "Poison"; }

        // Towers always get 200. Other buildings copy the old value, except that 100 becomes 0:
        // old 100 gives 0, old 40 gives 40. The reset does not touch a tower's 200.
        spawnObject.GetComponent<BuildingDummy>().processBuildingSequence = (spawnObject.name.Contains("Tower")) ? 200 : obj.GetComponent<BuildingDummy>().processBuildingSequence;
        if (spawnObject.GetComponent<BuildingDummy>().processBuildingSequence == 100) { spawnObject.GetComponent<BuildingDummy>().processBuildingSequence = 0; }
        spawnObject.GetComponent<BuildingDummy>().isAlreadyAddToAchievementWhenUpgrade = obj.GetComponent<BuildingDummy>().isAlreadyAddToAchievementWhenUpgrade;
        // The new level is the old one plus one. Every cost multiplied below uses this value.
        spawnObject.GetComponent<BuildingDummy>().upgradedLevel = obj.GetComponent<BuildingDummy>().upgradedLevel + 1;
        if (obj.GetComponent<BuildingDummy>().refSpawnObject != null)
        {
            // Moves the shared spawn reference over and points its back-link at the new dummy, so
            // the link survives the Destroy at the end.
            spawnObject.GetComponent<BuildingDummy>().refSpawnObject = obj.GetComponent<BuildingDummy>().refSpawnObject;
            spawnObject.GetComponent<BuildingDummy>().refSpawnObject.refBuilding = spawnObject.GetComponent<BuildingDummy>();
        }

        if (!instant)
        {
            // Each cost is the old object's value times the new level. The old value was already
            // scaled at its own upgrade, so costs compound: wood 10 going to level 2 gives 20, and
            // the next upgrade to 3 gives 60.
            spawnObject.GetComponent<BlockBehaviour>().foodNeeded = obj.GetComponent<BlockBehaviour>().foodNeeded * spawnObject.GetComponent<BuildingDummy>().upgradedLevel;
            spawnObject.GetComponent<BlockBehaviour>().woodNeeded = obj.GetComponent<BlockBehaviour>().woodNeeded * spawnObject.GetComponent<BuildingDummy>().upgradedLevel;
            spawnObject.GetComponent<BlockBehaviour>().stoneNeeded = obj.GetComponent<BlockBehaviour>().stoneNeeded * spawnObject.GetComponent<BuildingDummy>().upgradedLevel;
            spawnObject.GetComponent<BlockBehaviour>().goldNeeded = obj.GetComponent<BlockBehaviour>().goldNeeded * spawnObject.GetComponent<BuildingDummy>().upgradedLevel;
            spawnObject.GetComponent<BlockBehaviour>().gives = obj.GetComponent<BlockBehaviour>().gives * spawnObject.GetComponent<BuildingDummy>().upgradedLevel;
            spawnObject.GetComponent<BlockBehaviour>().poison = obj.GetComponent<BlockBehaviour>().poison;
            // Mana works differently. Up to level 1 the old manaNeeded becomes the base; after
            // that the base is carried over unchanged. So manaNeeded grows linearly: base 5 gives
            // 5 at level 1 and 10 at level 2.
            spawnObject.GetComponent<BlockBehaviour>().manaDefault = (spawnObject.GetComponent<BuildingDummy>().upgradedLevel < 2) ? obj.GetComponent<BlockBehaviour>().manaNeeded : obj.GetComponent<BlockBehaviour>().manaDefault;
            spawnObject.GetComponent<BlockBehaviour>().manaNeeded = spawnObject.GetComponent<BlockBehaviour>().manaDefault * spawnObject.GetComponent<BuildingDummy>().upgradedLevel;

            // The objective only carries over while the new level is still below maxUpgrade.
            // Otherwise the prefab's own setObjective stays.
            if (spawnObject.GetComponent<BuildingDummy>().upgradedLevel < spawnObject.GetComponent<BlockBehaviour>().maxUpgrade)
            { spawnObject.GetComponent<BlockBehaviour>().setObjective = obj.GetComponent<BlockBehaviour>().setObjective; }

            // An exact name "AirShip" keeps its objective even at max level. This is an equality
            // test, unlike the Contains tests above.
            if (obj.name == "AirShip")
            {
                spawnObject.GetComponent<BlockBehaviour>().setObjective = obj.GetComponent<BlockBehaviour>().setObjective;
            }
        }
        else
        {
            // An instant upgrade always keeps the objective and the hidden flag. It scales mana
            // directly from manaNeeded, with no manaDefault step.
            spawnObject.GetComponent<BlockBehaviour>().setObjective = obj.GetComponent<BlockBehaviour>().setObjective;
            spawnObject.GetComponent<BlockBehaviour>().foodNeeded = obj.GetComponent<BlockBehaviour>().foodNeeded * spawnObject.GetComponent<BuildingDummy>().upgradedLevel;
            spawnObject.GetComponent<BlockBehaviour>().woodNeeded = obj.GetComponent<BlockBehaviour>().woodNeeded * spawnObject.GetComponent<BuildingDummy>().upgradedLevel;
            spawnObject.GetComponent<BlockBehaviour>().stoneNeeded = obj.GetComponent<BlockBehaviour>().stoneNeeded * spawnObject.GetComponent<BuildingDummy>().upgradedLevel;
            spawnObject.GetComponent<BlockBehaviour>().goldNeeded = obj.GetComponent<BlockBehaviour>().goldNeeded * spawnObject.GetComponent<BuildingDummy>().upgradedLevel;
            spawnObject.GetComponent<BlockBehaviour>().gives = obj.GetComponent<BlockBehaviour>().gives * spawnObject.GetComponent<BuildingDummy>().upgradedLevel;
            spawnObject.GetComponent<BlockBehaviour>().manaNeeded = obj.GetComponent<BlockBehaviour>().manaNeeded * spawnObject.GetComponent<BuildingDummy>().upgradedLevel;
            spawnObject.GetComponent<BlockBehaviour>().hidden = obj.GetComponent<BlockBehaviour>().hidden;
        }

        // Tags each child whose name holds "Objective", and the root itself if it matches, with
        // the objective number; setObjective 2 gives tag "Objective2".
        if (spawnObject.GetComponent<BlockBehaviour>().setObjective > 0)
        {
            foreach (Transform item in spawnObject.GetComponent<BlockBehaviour>().GetComponentsInChildren<Transform>())
            {
                if (item.name.Contains("Objective")) { item.tag = "Objective" + spawnObject.GetComponent<BlockBehaviour>().setObjective; }
            }
        }

        // The coroutine runs after this method returns and also sets up poison then, so it acts on
        // the fully configured object.
        StartCoroutine(EnableColliderForUpgrade(spawnObject));

        if (!spawnObject.name.Contains("ManaWell") && !spawnObject.name.Contains("CampVillian"))
        { GenerateStar(spawnObject); }

        // A hidden building has its renderers and collider turned off and is moved 1000 units up.
        // Its star moves the same way, so it stays out of view with it.
        if (spawnObject.GetComponent<BlockBehaviour>().hidden)
        {
            foreach (UIButton item in spawnObject.GetComponentsInChildren<UIButton>()) { item.GetComponent<MeshRenderer>().enabled = false; }
            spawnObject.GetComponent<BoxCollider>().enabled = false;
            spawnObject.transform.position = new Vector3(spawnObject.transform.position.x, spawnObject.transform.position.y + 1000.0f, spawnObject.transform.position.z);
            if (spawnObject.GetComponent<BuildingDummy>().refStar != null)
            {
                spawnObject.GetComponent<BuildingDummy>().refStar.transform.position = new Vector3(spawnObject.GetComponent<BuildingDummy>().refStar.transform.position.x, spawnObject.GetComponent<BuildingDummy>().refStar.transform.position.y + 1000.0f, spawnObject.GetComponent<BuildingDummy>().refStar.transform.position.z);
            }
        }

        // spawnObject is a shared field, so it is cleared once the upgrade is applied and later
        // code cannot still reach this building through it.
        SetBuildingUpgrade(spawnObject.GetComponent<BlockBehaviour>(), spawnObject.GetComponent<BuildingDummy>().upgradedLevel);

        spawnObject = null;
        Destroy(obj.gameObject);
    }

    /// <summary>
    /// Waits 0.15 s, then turns the collider back on and, for a poisoned block, runs SetPoison on
    /// it.
    /// </summary>
    IEnumerator EnableColliderForUpgrade(UIButton obj)
    {
        yield return new WaitForSeconds(0.15f);
        obj.GetComponent<BoxCollider>().enabled = true;
        if (obj.GetComponent<BlockBehaviour>().poison > 0) { SetPoison(obj); }
    }

    /// <summary>
    /// Switches between day and night. Both background sets are turned on so that one can fade out
    /// over the other. The outgoing set's fade callback turns that set off and unlocks the time
    /// controller, which stays locked until then.
    /// </summary>
    public void SetDayTime()
    {
        PowerUpBehave.Instance.isSafeToClickTimeController = false;

        bg[0].gameObject.SetActive(true);
        bg[1].gameObject.SetActive(true);
        UserInterface.Instance.bgPatchedMorning[0].gameObject.SetActive(true);

        bgNight[0].gameObject.SetActive(true);
        bgNight[1].gameObject.SetActive(true);
        UserInterface.Instance.bgPatchedNight[0].gameObject.SetActive(true);

        if (isNightMode)
        {
            // Switching back to day restores the level's chosen music; night always plays
            // "BGMNight".
            AudioMaxi.PlayBGM(chosenBGM);

            isNightMode = false;
            SetItemAvailableAtNightOnly(false);

            // The two sets swap their y offsets and their patched z (20 and 19) compared with the
            // night branch. The incoming set is pinned at full alpha while the outgoing one fades
            // from alpha 1 to 0.
            bg[0].transform.localPosition = new Vector3(0, -2.0f, 0.0f);
            bg[1].transform.localPosition = new Vector3(0, -1.5f, 0.0f);

            bgNight[0].transform.localPosition = new Vector3(0, -1.0f, 0.0f);
            bgNight[1].transform.localPosition = new Vector3(0, -0.5f, 0.0f);

            UserInterface.Instance.bgPatchedMorning[0].transform.localPosition = new Vector3(0, 0.0f, 20.0f);
            UserInterface.Instance.bgPatchedNight[0].transform.localPosition = new Vector3(0, 0.0f, 19.0f);

            FadeSpriteEx2d.Do(bg[0].GetComponent<exSprite>(), Ex2dAnimation.ANIM_MODE.FromTo, new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), Ex2dAnimation.linear, 0, 0.0f, null, null);
            FadeSpriteEx2d.Do(bgNight[0].GetComponent<exSprite>(), Ex2dAnimation.ANIM_MODE.FromTo, new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 0.0f), Ex2dAnimation.linear, 2, 0.0f, null, null);

            FadeSpriteEx2d.Do(UserInterface.Instance.bgPatchedMorning[0].GetComponent<exSprite>(), Ex2dAnimation.ANIM_MODE.FromTo, new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), Ex2dAnimation.linear, 0, 0.0f, null, null);
            // Only this fade has a callback, so the night set is turned off and clicks unlocked
            // once the patched night sprite has finished fading.
            FadeSpriteEx2d.Do(UserInterface.Instance.bgPatchedNight[0].GetComponent<exSprite>(), Ex2dAnimation.ANIM_MODE.FromTo, new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 0.0f), Ex2dAnimation.linear, 2, 0.0f, null, DisableObjectNight);

            // Once FadeBGAdded has run, bg[1] and bgNight[1] stay at alpha 0 and later switches
            // leave them alone.
            if (!isAlreadyFaded)
            {
                FadeSpriteEx2d.Do(bg[1].GetComponent<exSprite>(), Ex2dAnimation.ANIM_MODE.FromTo, new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), Ex2dAnimation.linear, 0, 0.0f, null, null);
                FadeSpriteEx2d.Do(bgNight[1].GetComponent<exSprite>(), Ex2dAnimation.ANIM_MODE.FromTo, new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 0.0f), Ex2dAnimation.linear, 2, 0.0f, null, null);
            }
        }
        else
        {
            AudioMaxi.PlayBGM("BGMNight");

            isNightMode = true;
            SetItemAvailableAtNightOnly(true);

            bg[0].transform.localPosition = new Vector3(0, -1.0f, 0.0f);
            bg[1].transform.localPosition = new Vector3(0, -0.5f, 0.0f);

            bgNight[0].transform.localPosition = new Vector3(0, -2.0f, 0.0f);
            bgNight[1].transform.localPosition = new Vector3(0, -1.5f, 0.0f);

            UserInterface.Instance.bgPatchedMorning[0].transform.localPosition = new Vector3(0, 0.0f, 19.0f);
            UserInterface.Instance.bgPatchedNight[0].transform.localPosition = new Vector3(0, 0.0f, 20.0f);

            FadeSpriteEx2d.Do(bg[0].GetComponent<exSprite>(), Ex2dAnimation.ANIM_MODE.FromTo, new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 0.0f), Ex2dAnimation.linear, 2, 0.0f, null, null);
            FadeSpriteEx2d.Do(bgNight[0].GetComponent<exSprite>(), Ex2dAnimation.ANIM_MODE.FromTo, new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), Ex2dAnimation.linear, 0, 0.0f, null, null);

            // Mirror of the day branch. Here the patched morning fade carries the callback that
            // turns the day set off.
            FadeSpriteEx2d.Do(UserInterface.Instance.bgPatchedMorning[0].GetComponent<exSprite>(), Ex2dAnimation.ANIM_MODE.FromTo, new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 0.0f), Ex2dAnimation.linear, 2, 0.0f, null, DisableObjectMorning);
            FadeSpriteEx2d.Do(UserInterface.Instance.bgPatchedNight[0].GetComponent<exSprite>(), Ex2dAnimation.ANIM_MODE.FromTo, new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), Ex2dAnimation.linear, 0, 0.0f, null, null);

            if (!isAlreadyFaded)
            {
                FadeSpriteEx2d.Do(bg[1].GetComponent<exSprite>(), Ex2dAnimation.ANIM_MODE.FromTo, new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 0.0f), Ex2dAnimation.linear, 2, 0.0f, null, null);
                FadeSpriteEx2d.Do(bgNight[1].GetComponent<exSprite>(), Ex2dAnimation.ANIM_MODE.FromTo, new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), Ex2dAnimation.linear, 0, 0.0f, null, null);
            }
        }
    }

    /// <summary>
    /// Callback for the fade to night: turns off all three day sprites and allows time-controller
    /// clicks again.
    /// </summary>
    void DisableObjectMorning(Ex2dAnimation anim)
    {
        PowerUpBehave.Instance.isSafeToClickTimeController = true;

        bg[0].gameObject.SetActive(false);
        bg[1].gameObject.SetActive(false);
        UserInterface.Instance.bgPatchedMorning[0].gameObject.SetActive(false);
    }

    /// <summary>
    /// Callback for the fade to day: turns off the night sprites and allows time-controller clicks
    /// again.
    /// </summary>
    void DisableObjectNight(Ex2dAnimation anim)
    {
        PowerUpBehave.Instance.isSafeToClickTimeController = true;

        bgNight[0].gameObject.SetActive(false);
        bgNight[1].gameObject.SetActive(false);
        UserInterface.Instance.bgPatchedNight[0].gameObject.SetActive(false);
    }

    /// <summary>
    /// Fades out the second layer of both sets and sets a flag, so SetDayTime no longer resets
    /// those layers to full alpha.
    /// </summary>
    public void FadeBGAdded()
    {
        FadeSpriteEx2d.Do(bg[1].GetComponent<exSprite>(), Ex2dAnimation.ANIM_MODE.To, new Color(1.0f, 1.0f, 1.0f, 0.0f), Ex2dAnimation.linear, 2, 0.0f, null, null);
        FadeSpriteEx2d.Do(bgNight[1].GetComponent<exSprite>(), Ex2dAnimation.ANIM_MODE.To, new Color(1.0f, 1.0f, 1.0f, 0.0f), Ex2dAnimation.linear, 2, 0.0f, null, null);
        isAlreadyFaded = true;
    }

    /// <summary>
    /// Panel state is read from local x: x ≥ 0 counts as shown for the left panel, which
    /// BringInLeftPanel treats as hidden below 0. The other panels use x &gt; 0 as hidden, so their
    /// dismiss calls do nothing when the panel is already hidden.
    /// </summary>
    public void DismissLeftPanel()
    {
        if (leftPanel.transform.localPosition.x >= 0.0f) { leftPanel.Dismiss(); }
    }

    public void DismissBlockNeed()
    {
        // Does nothing when the panel is already out of view. Otherwise it clears the picked
        // block, saves, then slides the panel out.
        if (blockPanel.transform.localPosition.x > 0.0f) { return; }
        blockSettingObject = null;
        SaveEditor();
        blockPanel.Dismiss();
    }

    public void DismissWorkerStatus()
    {
        // Same pattern as DismissBlockNeed, but for the picked worker.
        if (workerStatusPanel.transform.localPosition.x > 0.0f) { return; }
        workerSettingObject = null;
        SaveEditor();
        workerStatusPanel.Dismiss();
    }

    public void DismissMaxUpgrade()
    {
        // Saves and hides. blockSettingObject is left set, since the block panel may still be
        // using it.
        if (maxUpgradePanel.transform.localPosition.x > 0.0f) { return; }
        SaveEditor();
        maxUpgradePanel.Dismiss();
    }

    public void DismissEditObjective()
    {
        if (editObjectivePanel.transform.localPosition.x > 0.0f) { return; }
        SaveEditor();
        editObjectivePanel.Dismiss();
    }

    /// <summary>
    /// A Worker source only turns off play-mode control. For other sources the parent's name
    /// decides which character list loses the parent's CharacterBehavior, and only the first
    /// matching list is changed. Here baseObj must have a parent.
    /// </summary>
    public void BringInLeftPanel(GameObject baseObj)
    {
        if (baseObj.name.Contains("Worker")) { playMode.controlIsEnabled = false; }

        else if (baseObj.transform.parent.name.Contains("Worker")) { worker.Remove(baseObj.transform.parent.GetComponent<CharacterBehavior>()); }
        else if (baseObj.transform.parent.name.Contains("Wizard")) { wizard.Remove(baseObj.transform.parent.GetComponent<CharacterBehavior>()); }
        else if (baseObj.transform.parent.name.Contains("Goblin")) { goblin.Remove(baseObj.transform.parent.GetComponent<CharacterBehavior>()); }
        else if (baseObj.transform.parent.name.Contains("Witch")) { witch.Remove(baseObj.transform.parent.GetComponent<CharacterBehavior>()); }

        BringInLeftPanel();
    }

    public void BringInLeftPanel()
    {
        // The left panel counts as hidden below x 0, so it is only brought in from there.
        if (leftPanel.transform.localPosition.x < 0.0f) { leftPanel.BringIn(); }
    }

    public void BringInBlockNeed()
    {
        // The other panels count as hidden at x above 0, so calling these again while a panel is
        // shown does nothing.
        if (blockPanel.transform.localPosition.x > 0.0f) { blockPanel.BringIn(); }
    }

    public void BringInSetWorkerStat()
    {
        if (workerStatusPanel.transform.localPosition.x > 0.0f) { workerStatusPanel.BringIn(); }
    }

    public void BringInSetMaxUpgrade()
    {
        if (maxUpgradePanel.transform.localPosition.x > 0.0f) { maxUpgradePanel.BringIn(); }
    }

    public void BringInEditObjective()
    {
        if (editObjectivePanel.transform.localPosition.x > 0.0f) { editObjectivePanel.BringIn(); }
    }

    /// <summary>
    /// Enters block editing. It turns on the point mover of the camera tagged "Leveling Camera" and
    /// clears the building, resource and left panels away. FindGameObjectWithTag returns null when
    /// nothing has that tag, so the next call then throws.
    /// </summary>
    public void EditBlock()
    {
        GameObject.FindGameObjectWithTag("Leveling Camera").GetComponent<AddPointMover>().isActive = true;
        GlobalDefines.Instance.EditorMode = EditorMode.Block;
        buildingPanel.Dismiss();
        resourcePanel.Dismiss();
        leftPanel.Dismiss();
    }

    /// <summary>
    /// The block panel's fields, each named for what it sets: a committed number goes into the
    /// block picked in block editing. Hidden takes 1 for hidden and 0 for shown.
    /// </summary>
    public void SetBlockValue(IKeyFocusable field)
    {
        // int.Parse throws on empty or non-numeric input, and the field is then left as it was. An
        // unknown field name matches no case and changes nothing.
        int value = int.Parse(field.Content);
        switch (((UITextField)field).name)
        {
            case "NeedWorker": blockSettingObject.workerNeeded = value; break;
            case "NeedFood": blockSettingObject.foodNeeded = value; break;
            case "NeedWood": blockSettingObject.woodNeeded = value; break;
            case "NeedGold": blockSettingObject.goldNeeded = value; break;
            case "NeedStone": blockSettingObject.stoneNeeded = value; break;
            case "NeedMana": blockSettingObject.manaNeeded = value; break;
            case "Gives": blockSettingObject.gives = value; break;
            case "Gives2": blockSettingObject.gives2 = value; break;
            case "Poison": blockSettingObject.poison = value; break;
            // Any non-zero value hides the block, so 5 hides it just as 1 does.
            case "Hidden": blockSettingObject.hidden = value != 0; break;
        }
    }

    /// <summary>
    /// The objective panel's field: the picked item counts for that objective, 0 for none.
    /// </summary>
    public void SetObjectiveValue(IKeyFocusable field)
    {
        // The text must parse as an integer before SetObjectiveTag is called. blockSettingObject
        // is passed as it stands.
        SetObjectiveTag(blockSettingObject, int.Parse(field.Content));
    }

    /// <summary>
    /// The max-upgrade panel's field: how many times the picked building may be upgraded.
    /// </summary>
    public void SetMaxUpgradeValue(IKeyFocusable field)
    {
        // Written straight into the picked block. UpgradeBuilding compares the next upgraded level
        // with it when deciding whether the objective carries over.
        blockSettingObject.maxUpgrade = int.Parse(field.Content);
    }

    /// <summary>
    /// The worker-status panel's buttons, each named for a CharStatus: the picked worker starts
    /// the level in it.
    /// </summary>
    public void SetWorkerStatusValue(IUIObject obj)
    {
        // The button's name must match a CharStatus member exactly, case included, or Enum.Parse
        // throws. A worker set to Trapped is then left out of the HaveWorker count.
        workerSettingObject.charStatus = (CharStatus)System.Enum.Parse(typeof(CharStatus), obj.name);
    }
}

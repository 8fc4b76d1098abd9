/*
 * Spawns level-editor objects from Resources prefabs and swaps placed objects for replacement
 * prefabs. SpawnResource and SpawnBuilding turn the clicked UI object's name into a prefab key
 * using ordered substring checks. They instantiate the prefab under resourcesParent or
 * buildingParent, mark it as being dragged and route its value-changed events to SetDragitem.
 * UpgradeResourceForm, UpgradeToFrozen and RestoreBuilding replace an existing button with another
 * prefab at the same local position and scale, copy its BlockBehaviour and dummy settings, and
 * move its AIChecker path entry to the new GameObject. Every method uses the shared spawnObject
 * field as scratch space and sets it back to null before returning.
 */
using UnityEngine;
using System.Linq;

public partial class LevelEditor : MonoBehaviour
{
    /// <summary>
    /// Maps the clicked object's name to a prefab key and spawns it. Contains is an ordinal,
    /// case-sensitive substring test and the first matching branch wins, so a longer name must be
    /// tested before any shorter name it contains. For example, "BlockWoodStone2Btn" fails
    /// "BlockWoodStone3" and then matches "BlockWoodStone2", before the looser "BlockWoodStone" and
    /// "BlockWood" checks are reached.
    /// </summary>
    public void SpawnResource(IUIObject obj)
    {
        // If no branch below matches, keyname stays empty and the Resources.Load path ends at the
        // bare folder.
        string keyname = string.Empty;
        #region Spawn Resource

        // The seller checks run before the plain "BlockStone" and "BlockWood" checks. Names such
        // as "BlockStoneSeller" and "BlockWoodSeller" therefore get their seller keys and are not
        // caught by the block branches.
        if (obj.name.Contains("BlockCastle"))
        {
            keyname = "BlockCastle";
        }
        else if (obj.name.Contains("BlockBoat"))
        {
            keyname = "BlockBoat";
        }
        else if (obj.name.Contains("BlockStoneSeller"))
        {
            keyname = "StoneSeller";
        }
        else if (obj.name.Contains("BlockFoodSeller"))
        {
            keyname = "FoodSeller";
        }
        else if (obj.name.Contains("BlockWoodSeller"))
        {
            keyname = "WoodSeller";
        }
        else if (obj.name.Contains("BlockGoldSeller"))
        {
            keyname = "GoldSeller";
        }

        //JEWEL
        else if (obj.name.Contains("DirectJewel1"))
        {
            keyname = "DirectJewel1";
        }

        else if (obj.name.Contains("DirectJewel2"))
        {
            keyname = "DirectJewel2";
        }

        else if (obj.name.Contains("DirectJewel3"))
        {
            keyname = "DirectJewel3";
        }

        else if (obj.name.Contains("DirectJewel4"))
        {
            keyname = "DirectJewel4";
        }

        else if (obj.name.Contains("DirectFood"))
        {
            keyname = "DirectFood";
        }

        else if (obj.name.Contains("DirectGold"))
        {
            keyname = "DirectGold";
        }

        else if (obj.name.Contains("DirectWood"))
        {
            keyname = "DirectWood";
        }

        else if (obj.name.Contains("DirectStone"))
        {
            keyname = "DirectStone";
        }

        else if (obj.name.Contains("DirectMana"))
        {
            keyname = "DirectMana";
        }

        //WOOD AND STONE
        else if (obj.name.Contains("BlockWoodStone3"))
        {
            keyname = "BlockWoodStone3";
        }

        else if (obj.name.Contains("BlockWoodStone2"))
        {
            keyname = "BlockWoodStone2";
        }

        else if (obj.name.Contains("BlockWoodStone"))
        {
            keyname = "BlockWoodStone";
        }
        else if (obj.name.Contains("BlockWood"))
        {
            keyname = "BlockWood";
        }

        //GOLD AND STONE

        else if (obj.name.Contains("BlockStoneGold3"))
        {
            keyname = "BlockStoneGold3";
        }

        else if (obj.name.Contains("BlockStoneGold2"))
        {
            keyname = "BlockStoneGold2";
        }

        else if (obj.name.Contains("BlockStoneGold"))
        {
            keyname = "BlockStoneGold";
        }

        //STONE
        else if (obj.name.Contains("BlockStone2"))
        {
            keyname = "BlockStone2";
        }

        else if (obj.name.Contains("BlockStone"))
        {
            keyname = "BlockStone";
        }

        //ROCK
        else if (obj.name.Contains("BlockRock3"))
        {
            keyname = "BlockRock3";
        }

        else if (obj.name.Contains("BlockRock2"))
        {
            keyname = "BlockRock2";
        }

        else if (obj.name.Contains("BlockRock"))
        {
            keyname = "BlockRock";
        }

        //BRIDGE
        else if (obj.name.Contains("BlockBridge0"))
        {
            keyname = "BlockBridge0";
        }

        else if (obj.name.Contains("BlockBridge9"))
        {
            keyname = "BlockBridge9";
        }

        else if (obj.name.Contains("BlockBridge8"))
        {
            keyname = "BlockBridge8";
        }

        else if (obj.name.Contains("BlockBridge7"))
        {
            keyname = "BlockBridge7";
        }

        else if (obj.name.Contains("BlockBridge6"))
        {
            keyname = "BlockBridge6";
        }

        else if (obj.name.Contains("BlockBridge5"))
        {
            keyname = "BlockBridge5";
        }
        else if (obj.name.Contains("BlockBridge4"))
        {
            keyname = "BlockBridge4";
        }

        else if (obj.name.Contains("BlockBridge3"))
        {
            keyname = "BlockBridge3";
        }
        else if (obj.name.Contains("BlockBridge2"))
        {
            keyname = "BlockBridge2";
        }
        else if (obj.name.Contains("BlockBridge"))
        {
            keyname = "BlockBridge";
        }

        //ROAD
        else if (obj.name.Contains("BlockRoad2"))
        {
            keyname = "BlockRoad2";
        }

        else if (obj.name.Contains("BlockRoad"))
        {
            keyname = "BlockRoad";
        }

        else if (obj.name.Contains("BigFood"))
        {
            keyname = "DirectBigFood";
        }

        else if (obj.name.Contains("SmallFood"))
        {
            keyname = "DirectSmallFood";
        }

        else if (obj.name.Contains("ManaFlower2"))
        {
            keyname = "DirectFlowerMana2";
        }

        else if (obj.name.Contains("ManaFlower"))
        {
            keyname = "DirectFlowerMana";
        }

        //OTHER
        else if (obj.name.Contains("BlockBigStone"))
        {
            keyname = "BlockBigStone";
        }

        else if (obj.name.Contains("BlockBigGold"))
        {
            keyname = "BlockBigGold";
        }

        else if (obj.name.Contains("BlockMud"))
        {
            keyname = "BlockMud";
        }

        else if (obj.name.Contains("BlockFairyBlue"))
        {
            keyname = "FairyBlue";
        }

        else if (obj.name.Contains("BlockFairyGreen"))
        {
            keyname = "FairyGreen";
        }

        else if (obj.name.Contains("BlockFairyOrange"))
        {
            keyname = "FairyOrange";
        }

        else if (obj.name.Contains("BlockFairyPurple"))
        {
            keyname = "FairyPurple";
        }

        else if (obj.name.Contains("BlockFairyRed"))
        {
            keyname = "FairyRed";
        }

        else if (obj.name.Contains("BlockFairyWhite"))
        {
            keyname = "FairyWhite";
        }

        else if (obj.name.Contains("BlockFairyYellow"))
        {
            keyname = "FairyYellow";
        }

        else if (obj.name.Contains("BlockTroll"))
        {
            keyname = "Troll";
        }

        else if (obj.name.Contains("TeleportOff"))
        {
            keyname = "TeleportOff";
        }

        else if (obj.name.Contains("Teleport"))
        {
            keyname = "Teleport";
        }

        // Keys containing "Fairy", "Troll" or "Seller" load as CharacterBehavior prefabs. Every
        // other key loads as a plain UIButton prefab.
        if (keyname.Contains("Fairy"))
        {
            CharacterBehavior spawnFairy = (CharacterBehavior)Instantiate(Resources.Load("LevelEditor/Resources/" + keyname, typeof(CharacterBehavior)));
            spawnFairy.name = keyname;
            spawnFairy.transform.parent = resourcesParent.transform;
            // Where filters lazily and the break stops after the first match. So only the first
            // child UIButton whose name contains "FairyButton" gets the delegate and the dragging
            // flag.
            foreach (var btn in spawnFairy.GetComponentsInChildren<UIButton>().Where(btn => btn.name.Contains("FairyButton")))
            {
                btn.SetValueChangedDelegate(SetDragitem);
                btn.GetComponent<DraggingMover>().isDragging = true;
                break;
            }
        }
        else if (keyname.Contains("Troll"))
        {
            CharacterBehavior spawnTroll = (CharacterBehavior)Instantiate(Resources.Load("LevelEditor/Resources/" + keyname, typeof(CharacterBehavior)));
            spawnTroll.name = keyname;
            spawnTroll.transform.parent = resourcesParent.transform;
            // Same pattern as the fairy branch: only the first "TrollButton" child is wired for
            // dragging.
            foreach (var btn in spawnTroll.GetComponentsInChildren<UIButton>().Where(btn => btn.name.Contains("TrollButton")))
            {
                btn.SetValueChangedDelegate(SetDragitem);
                btn.GetComponent<DraggingMover>().isDragging = true;
                break;
            }
        }
        else if (keyname.Contains("Seller"))
        {
            CharacterBehavior spawnSeller = (CharacterBehavior)Instantiate(Resources.Load("LevelEditor/Resources/" + keyname, typeof(CharacterBehavior)));
            spawnSeller.name = keyname;
            spawnSeller.transform.parent = resourcesParent.transform;
            // Only the first "SellerButton" child is wired. The character root itself gets no
            // delegate.
            foreach (var btn in spawnSeller.GetComponentsInChildren<UIButton>().Where(btn => btn.name.Contains("SellerButton")))
            {
                btn.SetValueChangedDelegate(SetDragitem);
                btn.GetComponent<DraggingMover>().isDragging = true;
                break;
            }
        }
        else
        {
            // The root of a plain resource prefab is the UIButton itself. It is wired directly,
            // then spawnObject is cleared so the field holds no reference once the method returns.
            spawnObject = (UIButton)Instantiate(Resources.Load("LevelEditor/Resources/" + keyname, typeof(UIButton)));
            spawnObject.name = keyname;
            spawnObject.GetComponent<DraggingMover>().isDragging = true;
            spawnObject.SetValueChangedDelegate(SetDragitem);
            spawnObject.transform.parent = resourcesParent.transform;
            spawnObject = null;
        }
        #endregion
    }

    /// <summary>
    /// Maps a building name to a key, and several keys differ from the names. "BaseCamp" gives
    /// "Worker1", "Sawmill" gives "Wood", "WindMill" gives "Food", "WitchCamp" gives "WizardCamp1",
    /// "FoundryGold" gives "Gold" and "QuarryStone" gives "Stone". An unmatched name leaves the key
    /// empty.
    /// </summary>
    public void SpawnBuilding(IUIObject obj)
    {
        string keyname = string.Empty;

        #region Spawn Building
        if (obj.name.Contains("AirShip"))
        {
            keyname = "AirShip";
        }
        else if (obj.name.Contains("BaseCamp"))
        {
            keyname = "Worker1";
        }
        else if (obj.name.Contains("House"))
        {
            keyname = "House";
        }
        else if (obj.name.Contains("Sawmill"))
        {
            keyname = "Wood";
        }
        else if (obj.name.Contains("WindMill"))
        {
            keyname = "Food";
        }
        else if (obj.name.Contains("Tower"))
        {
            keyname = "Tower";
        }
        else if (obj.name.Contains("Market"))
        {
            keyname = "Market";
        }
        else if (obj.name.Contains("WitchCamp"))
        {
            keyname = "WizardCamp1";
        }
        else if (obj.name.Contains("CampVillian"))
        {
            keyname = "CampVillian";
        }
        else if (obj.name.Contains("FoundryGold"))
        {
            keyname = "Gold";
        }
        else if (obj.name.Contains("ManaWell"))
        {
            keyname = "ManaWell";
        }
        else if (obj.name.Contains("QuarryStone"))
        {
            keyname = "Stone";
        }
        // Every building loads from the Building folder as a UIButton and is parented under
        // buildingParent, with no character branch.
        spawnObject = (UIButton)Instantiate(Resources.Load("LevelEditor/Building/" + keyname, typeof(UIButton)));
        spawnObject.name = keyname;
        spawnObject.GetComponent<DraggingMover>().isDragging = true;
        spawnObject.SetValueChangedDelegate(SetDragitem);
        spawnObject.transform.parent = buildingParent.transform;
        spawnObject = null;
        #endregion
    }


    /// <summary>
    /// Replaces a placed resource with the prefab for its new form. For BlockBigGold, a value of 4
    /// or more uses the bare key, while smaller values append the number, so 2 gives
    /// "BlockBigGold2". For any other name, a value of 1 or more keeps obj.name, and 0 or less
    /// appends it, so "BlockRock" with 0 gives "BlockRock0".
    /// </summary>
    public void UpgradeResourceForm(UIButton obj, int value)
    {
        string keyname = string.Empty;
        if (obj.name.Contains("BlockBigGold"))
        {
            if (value >= 4)
            {
                keyname = "BlockBigGold";
            }
            else
            {
                keyname = "BlockBigGold" + value;
            }
        }
        else
        {
            if (value >= 1)
            {
                keyname = obj.name;
            }
            else
            {
                keyname = obj.name + value;
            }
        }
        // Unlike the spawn methods, the dragging flag is not set here. The copied local position
        // and scale make the replacement appear exactly where the old object was.
        spawnObject = (UIButton)Instantiate(Resources.Load("LevelEditor/Resources/" + keyname, typeof(UIButton)));
        spawnObject.name = keyname;
        spawnObject.SetValueChangedDelegate(SetDragitem);
        spawnObject.transform.parent = resourcesParent.transform;
        spawnObject.transform.localPosition = obj.transform.localPosition;
        spawnObject.transform.localScale = obj.transform.localScale;
        // AIChecker's path list is re-keyed from the old GameObject to the new one, so path data
        // follows the replacement.
        AIChecker.Instance.ChangeListPathKey(obj.gameObject, spawnObject.gameObject);
        if (obj.name.Contains("BlockBigGold"))
        {
            // This applies only to BlockBigGold. The collider is off at value 0 and on for every
            // other value.
            if (value == 0)
            {
                spawnObject.GetComponent<BoxCollider>().enabled = false;
            }
            else
            {
                spawnObject.GetComponent<BoxCollider>().enabled = true;
            }
        }
        // A Unity object reference converts to false when it is missing or destroyed, so the
        // progress bar is hidden only when it exists.
        if (spawnObject.GetComponent<ResourceDummy>().progressBarResource)
        {
            spawnObject.GetComponent<ResourceDummy>().progressBarResource.Hide(true);
        }
        // Upgrade settings are copied from the old block. multiply is not copied but set to value,
        // so it records the form this method chose.
        spawnObject.GetComponent<BlockBehaviour>().startLevel = obj.GetComponent<BlockBehaviour>().startLevel;
        spawnObject.GetComponent<BlockBehaviour>().maxUpgrade = obj.GetComponent<BlockBehaviour>().maxUpgrade;
        spawnObject.GetComponent<BlockBehaviour>().poison = obj.GetComponent<BlockBehaviour>().poison;
        // A block with a positive poison value is re-tagged "Poison". The prefab's own tag is kept
        // otherwise.
        if (spawnObject.GetComponent<BlockBehaviour>().poison > 0)
        {
            spawnObject.tag = "Poison";
        }
        if (obj.name.Contains("BlockBigGold"))
        {
            // processResourceSequence is carried over only for BlockBigGold.
            spawnObject.GetComponent<ResourceDummy>().processResourceSequence = obj.GetComponent<ResourceDummy>().processResourceSequence;
        }
        spawnObject.GetComponent<BlockBehaviour>().foodNeeded = obj.GetComponent<BlockBehaviour>().foodNeeded;
        spawnObject.GetComponent<BlockBehaviour>().woodNeeded = obj.GetComponent<BlockBehaviour>().woodNeeded;
        spawnObject.GetComponent<BlockBehaviour>().stoneNeeded = obj.GetComponent<BlockBehaviour>().stoneNeeded;
        spawnObject.GetComponent<BlockBehaviour>().goldNeeded = obj.GetComponent<BlockBehaviour>().goldNeeded;
        spawnObject.GetComponent<BlockBehaviour>().gives = obj.GetComponent<BlockBehaviour>().gives;
        spawnObject.GetComponent<BlockBehaviour>().manaNeeded = obj.GetComponent<BlockBehaviour>().manaNeeded;
        spawnObject.GetComponent<BlockBehaviour>().setObjective = obj.GetComponent<BlockBehaviour>().setObjective;
        spawnObject.GetComponent<BlockBehaviour>().multiply = value;
        // GetComponentsInChildren includes the root itself. Every transform whose name contains
        // "Objective" is tagged "Objective" plus the number, so setObjective 2 gives "Objective2".
        if (spawnObject.GetComponent<BlockBehaviour>().setObjective > 0)
        {
            foreach (var child in spawnObject.GetComponent<BlockBehaviour>().GetComponentsInChildren<Transform>())
            {
                if (child.name.Contains("Objective"))
                {
                    child.tag = "Objective" + spawnObject.GetComponent<BlockBehaviour>().setObjective;
                }
            }
        }
        spawnObject = null;
    }

    /// <summary>
    /// Loads the frozen variant by appending "Frozen" to the current name, so "House2" gives
    /// "House2Frozen". The replacement then takes over the old building's state.
    /// </summary>
    public void UpgradeToFrozen(UIButton obj)
    {

        string keyname = obj.name + "Frozen";
        spawnObject = (UIButton)Instantiate(Resources.Load("LevelEditor/Building/" + keyname, typeof(UIButton)));
        spawnObject.name = keyname;
        spawnObject.SetValueChangedDelegate(SetDragitem);
        spawnObject.transform.parent = buildingParent.transform;
        spawnObject.transform.localPosition = obj.transform.localPosition;
        spawnObject.transform.localScale = obj.transform.localScale;
        AIChecker.Instance.ChangeListPathKey(obj.gameObject, spawnObject.gameObject);
        // The collider starts disabled. EnableColliderForUpgrade receives the new object below and
        // is the only code here that can re-enable it.
        spawnObject.GetComponent<BoxCollider>().enabled = false;
        spawnObject.GetComponent<BlockBehaviour>().startLevel = obj.GetComponent<BlockBehaviour>().startLevel;
        spawnObject.GetComponent<BlockBehaviour>().maxUpgrade = obj.GetComponent<BlockBehaviour>().maxUpgrade;
        spawnObject.GetComponent<BlockBehaviour>().poison = obj.GetComponent<BlockBehaviour>().poison;
        if (spawnObject.GetComponent<BlockBehaviour>().poison > 0)
        {
            spawnObject.tag = "Poison";
        }
        // BuildingDummy progress, level, star reference and achievement flag are copied, so the
        // frozen building continues from the same state.
        spawnObject.GetComponent<BuildingDummy>().isAlreadyAddToAchievementWhenUpgrade = obj.GetComponent<BuildingDummy>().isAlreadyAddToAchievementWhenUpgrade;
        spawnObject.GetComponent<BuildingDummy>().processBuildingSequence = obj.GetComponent<BuildingDummy>().processBuildingSequence;
        spawnObject.GetComponent<BuildingDummy>().upgradedLevel = obj.GetComponent<BuildingDummy>().upgradedLevel;
        spawnObject.GetComponent<BuildingDummy>().refStar = obj.GetComponent<BuildingDummy>().refStar;
        // When a linked spawn object exists, its refBuilding back-reference is repointed to the
        // new BuildingDummy. Otherwise it would still refer to the building destroyed below.
        if (obj.GetComponent<BuildingDummy>().refSpawnObject != null)
        {
            spawnObject.GetComponent<BuildingDummy>().refSpawnObject = obj.GetComponent<BuildingDummy>().refSpawnObject;
            spawnObject.GetComponent<BuildingDummy>().refSpawnObject.refBuilding = spawnObject.GetComponent<BuildingDummy>();
        }
        spawnObject.GetComponent<BlockBehaviour>().foodNeeded = obj.GetComponent<BlockBehaviour>().foodNeeded;
        spawnObject.GetComponent<BlockBehaviour>().woodNeeded = obj.GetComponent<BlockBehaviour>().woodNeeded;
        spawnObject.GetComponent<BlockBehaviour>().stoneNeeded = obj.GetComponent<BlockBehaviour>().stoneNeeded;
        spawnObject.GetComponent<BlockBehaviour>().goldNeeded = obj.GetComponent<BlockBehaviour>().goldNeeded;
        spawnObject.GetComponent<BlockBehaviour>().gives = obj.GetComponent<BlockBehaviour>().gives;
        // Building replacements also copy manaDefault, which UpgradeResourceForm does not.
        spawnObject.GetComponent<BlockBehaviour>().manaDefault = obj.GetComponent<BlockBehaviour>().manaDefault;
        spawnObject.GetComponent<BlockBehaviour>().manaNeeded = obj.GetComponent<BlockBehaviour>().manaNeeded;
        spawnObject.GetComponent<BlockBehaviour>().setObjective = obj.GetComponent<BlockBehaviour>().setObjective;
        if (spawnObject.GetComponent<BlockBehaviour>().setObjective > 0)
        {
            foreach (var child in spawnObject.GetComponent<BlockBehaviour>().GetComponentsInChildren<Transform>())
            {
                if (child.name.Contains("Objective"))
                {
                    child.tag = "Objective" + spawnObject.GetComponent<BlockBehaviour>().setObjective;
                }
            }
        }
        // frozenRef on the old object is set to the new button. The following lines read the new
        // object through that reference, so it must be set before obj is destroyed.
        obj.GetComponent<BuildingDummy>().frozenRef = spawnObject;
        // This indexes the first Animation in the children, so the prefab needs at least one
        // Animation child for these lines to work. The button is hidden, then shown again with
        // opaque white colour once the coroutine has been started.
        spawnObject.GetComponentsInChildren<Animation>()[0].GetComponent<UIButton>().Hide(true);
        StartCoroutine(EnableColliderForUpgrade(obj.GetComponent<BuildingDummy>().frozenRef));
        obj.GetComponent<BuildingDummy>().frozenRef.GetComponentsInChildren<Animation>()[0].GetComponent<UIButton>().Hide(false);
        obj.GetComponent<BuildingDummy>().frozenRef.GetComponentsInChildren<Animation>()[0].GetComponent<UIButton>().SetColor(new Color(1.0f, 1.0f, 1.0f, 1.0f));
        // Unity's Destroy takes effect at the end of the frame, which is why obj's components
        // could still be read above.
        Destroy(obj.gameObject);
        spawnObject = null;
    }

    /// <summary>
    /// Swaps a building back to a house prefab. The key is set only for names containing "House". A
    /// name with "3" gives "House3", one with "2" gives "House2", and any other house name gives
    /// "House1", so "House3Frozen" gives "House3". A name that is not a house leaves the key empty.
    /// </summary>
    public void RestoreBuilding(UIButton obj)
    {
        string keyname = string.Empty;
        if (obj.name.Contains("House"))
        {
            if (obj.name.Contains("3"))
            {
                keyname = "House3";
            }
            else if (obj.name.Contains("2"))
            {
                keyname = "House2";
            }
            else
            {
                keyname = "House1";
            }
        }
        spawnObject = (UIButton)Instantiate(Resources.Load("LevelEditor/Building/" + keyname, typeof(UIButton)));
        spawnObject.name = keyname;
        spawnObject.SetValueChangedDelegate(SetDragitem);
        spawnObject.transform.parent = buildingParent.transform;
        spawnObject.transform.localPosition = obj.transform.localPosition;
        spawnObject.transform.localScale = obj.transform.localScale;
        AIChecker.Instance.ChangeListPathKey(obj.gameObject, spawnObject.gameObject);
        // As in UpgradeToFrozen, the collider starts disabled and is left to
        // EnableColliderForUpgrade.
        spawnObject.GetComponent<BoxCollider>().enabled = false;
        spawnObject.GetComponent<BlockBehaviour>().startLevel = obj.GetComponent<BlockBehaviour>().startLevel;
        spawnObject.GetComponent<BlockBehaviour>().maxUpgrade = obj.GetComponent<BlockBehaviour>().maxUpgrade;
        spawnObject.GetComponent<BlockBehaviour>().poison = obj.GetComponent<BlockBehaviour>().poison;
        if (spawnObject.GetComponent<BlockBehaviour>().poison > 0)
        {
            spawnObject.tag = "Poison";
        }
        spawnObject.GetComponent<BuildingDummy>().processBuildingSequence = obj.GetComponent<BuildingDummy>().processBuildingSequence;
        // A copied build progress of exactly 100 is reset to 0. Every other value carries over
        // unchanged.
        if (spawnObject.GetComponent<BuildingDummy>().processBuildingSequence == 100)
        {
            spawnObject.GetComponent<BuildingDummy>().processBuildingSequence = 0;
        }
        spawnObject.GetComponent<BuildingDummy>().upgradedLevel = obj.GetComponent<BuildingDummy>().upgradedLevel;
        spawnObject.GetComponent<BuildingDummy>().refStar = obj.GetComponent<BuildingDummy>().refStar;
        // The linked spawn object's back-reference is repointed to the restored building, so it
        // does not keep pointing at the object destroyed below.
        if (obj.GetComponent<BuildingDummy>().refSpawnObject != null)
        {
            spawnObject.GetComponent<BuildingDummy>().refSpawnObject = obj.GetComponent<BuildingDummy>().refSpawnObject;
            spawnObject.GetComponent<BuildingDummy>().refSpawnObject.refBuilding = spawnObject.GetComponent<BuildingDummy>();
        }
        spawnObject.GetComponent<BlockBehaviour>().foodNeeded = obj.GetComponent<BlockBehaviour>().foodNeeded;
        spawnObject.GetComponent<BlockBehaviour>().woodNeeded = obj.GetComponent<BlockBehaviour>().woodNeeded;
        spawnObject.GetComponent<BlockBehaviour>().stoneNeeded = obj.GetComponent<BlockBehaviour>().stoneNeeded;
        spawnObject.GetComponent<BlockBehaviour>().goldNeeded = obj.GetComponent<BlockBehaviour>().goldNeeded;
        spawnObject.GetComponent<BlockBehaviour>().gives = obj.GetComponent<BlockBehaviour>().gives;
        spawnObject.GetComponent<BlockBehaviour>().manaDefault = obj.GetComponent<BlockBehaviour>().manaDefault;
        spawnObject.GetComponent<BlockBehaviour>().manaNeeded = obj.GetComponent<BlockBehaviour>().manaNeeded;
        spawnObject.GetComponent<BlockBehaviour>().setObjective = obj.GetComponent<BlockBehaviour>().setObjective;
        if (spawnObject.GetComponent<BlockBehaviour>().setObjective > 0)
        {
            foreach (var child in spawnObject.GetComponent<BlockBehaviour>().GetComponentsInChildren<Transform>())
            {
                if (child.name.Contains("Objective"))
                {
                    child.tag = "Objective" + spawnObject.GetComponent<BlockBehaviour>().setObjective;
                }
            }
        }
        // The coroutine is given its own reference to the new button, so clearing spawnObject on
        // the next line does not affect it. The old object is destroyed last, after all of its
        // values have been copied.
        StartCoroutine(EnableColliderForUpgrade(spawnObject));
        spawnObject = null;
        Destroy(obj.gameObject);
    }
}

/*
 * Holds helpers for character effects. Three static methods spawn a named sparkle particle prefab
 * from Resources and attach it under the character's Animation transform. The instance methods
 * play sound effects through AudioMaxi, several of them choosing a numbered variant at random.
 */
using UnityEngine;

public class AnimationEffect : MonoBehaviour {

	public static void SpawnSparkleStone(GameObject character)
	{
		GameObject go = Instantiate(Resources.Load("Particle/Sparkle Stone")) as GameObject;
		if(go != null)
		{
			go.name = "Sparkle Stone";
			// GetComponentInChildren also checks the character itself. Assigning parent keeps the
			// world position, so a name that is neither Goblin nor Worker leaves the effect where
			// the prefab spawned.
			go.transform.parent = character.GetComponentInChildren<Animation>().transform;
			// Goblins get the effect 6 local units along z and Workers 4.
			if(character.name.Contains("Goblin"))
				go.transform.localPosition = new Vector3(0,0,6);
			else if(character.name.Contains("Worker"))
			{
				go.transform.localPosition = new Vector3(0,0,4);
			}
		}
	}
	public void PlaySFXHitStone()
	{
        // Integer Random.Range excludes its maximum, so this plays hack1, hack2 or hack3.
        AudioMaxi.PlaySFX("hack" + UnityEngine.Random.Range(1, 4));
	}
	public void PlaySFXHitWood()
	{
        AudioMaxi.PlaySFX("chop" + UnityEngine.Random.Range(1, 4));
	}
	public void PlaySFXHitRoad()
	{
        AudioMaxi.PlaySFX("buildroad");
	}
	public void PlaySFXHitBuilding()
	{
        AudioMaxi.PlaySFX("upgradebuilding" + UnityEngine.Random.Range(1, 4));
	}
	public void PlaySFXHitCampVillian()
	{
        AudioMaxi.PlaySFX("campVillianHit1");
	}
	public void PlaySFXSawBuilding()
	{
        // Range 4 to 7 yields upgradebuilding4 to upgradebuilding6, separate from the 1 to 3
        // variants used by the hit sounds.
        AudioMaxi.PlaySFX("upgradebuilding" + UnityEngine.Random.Range(4, 7));
	}
	public void PlaySFXHitBridge()
	{
        AudioMaxi.PlaySFX("upgradebuilding" + UnityEngine.Random.Range(1, 4));
	}
	
	public void PlaySFXGoblinSlipped()
	{
        AudioMaxi.PlaySFX("slippedgoblin");
	}
	public static void SpawnSparkleWood(GameObject character)
	{
		GameObject go = Instantiate(Resources.Load("Particle/Sparkle Wood")) as GameObject;
		if(go != null)
		{
			go.name = "Sparkle Wood";
			go.transform.parent = character.GetComponentInChildren<Animation>().transform;
			if(character.name.Contains("Goblin"))
				go.transform.localPosition = new Vector3(0,0,6);
			else if(character.name.Contains("Worker"))
			{
				go.transform.localPosition = new Vector3(0,0,4);
			}
		}
	}
	public static void SpawnSparkleTree(GameObject character)
	{
		GameObject go = Instantiate(Resources.Load("Particle/Sparkle Tree")) as GameObject;
		if(go != null)
		{
			go.name = "Sparkle Tree";
			go.transform.parent = character.GetComponentInChildren<Animation>().transform;
			if(character.name.Contains("Goblin"))
				go.transform.localPosition = new Vector3(0,0,6);
			else if(character.name.Contains("Worker"))
			{
				go.transform.localPosition = new Vector3(0,0,4);
			}
		}
	}
}

/*
 * Rechecks the cost figures shown in the current information panel and turns each one the player
 * can afford back to the panel's default colour. UpdateAvailableItem collects the panel's visible
 * icons whose names lack "BG", in bgAll order, and pairs icon i with the text named
 * ValueNeed(i+1)Text. The first slot is judged against worker or wizard counts, and slots two to
 * five against the resource totals in UserInterface. Other code reaches this object through
 * Instance, which Start sets.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using PathologicalGames;

public class InfoHolder : MonoBehaviour
{
	public Transform infoGO;
	public Transform needResources;
	public GameObject objShow;
	protected List<UIButton> listBGActive = new List<UIButton>();
	
	protected static InfoHolder instance = null;
  public static InfoHolder Instance {
    get {
      return instance;
    }
  }
	
	public void Start()
	{
		instance = this;
	}
	
	public void UpdateAvailableItem()
	{
		if(infoGO)
		{
			
			Information infoToUpdate = infoGO.GetComponentInChildren<Information>();
			listBGActive.Clear();
			// Each icon's position in this list decides which ValueNeed text it is matched with.
			foreach (UIButton bg in infoToUpdate.bgAll.Where(bg => !bg.IsHidden() && !bg.name.Contains("BG"))) {
				listBGActive.Add(bg);
			}
			
			foreach(SpriteText text in infoToUpdate.textAll)
			{
				if(text.name.Contains("ValueNeed1Text") && listBGActive.Count > 0)
				{
					if(listBGActive[0].name.Contains("worker"))
					{
						// The check is strictly greater: with 3 workers and a need of 3, the
						// colour stays as it is.
						if(GlobalDefines.Instance.HaveWorker > int.Parse(text.Text))
						SetColorToDefault(infoToUpdate, text);
					}
					else if(listBGActive[0].name.Contains("wizard"))
					{
						if(GlobalDefines.Instance.HaveWizard > int.Parse(text.Text))
						SetColorToDefault(infoToUpdate, text);
					}
				}
				
				if(listBGActive.Count > 1)
				CheckIsAvailable(1, infoToUpdate, text);
				
				if(listBGActive.Count > 2)
				CheckIsAvailable(2, infoToUpdate, text);
				
				if(listBGActive.Count > 3)
				CheckIsAvailable(3, infoToUpdate, text);
				
				if(listBGActive.Count > 4)
				CheckIsAvailable(4, infoToUpdate, text);
			}
		}
	}
	
	/// <summary>
	/// Resource slots use &gt;=, so a woodValue of 45 against a ValueNeed2Text of 30 restores the
	/// default colour. Both strings go through int.Parse, so they must hold plain integers.
	/// </summary>
	void CheckIsAvailable(int idx, Information infoToUpdate, SpriteText text)
	{
		if(text.name.Contains("ValueNeed"+(idx+1).ToString(CultureInfo.InvariantCulture)+"Text"))
		{
			if(listBGActive[idx].name.Contains("food"))
			{
				if(int.Parse(UserInterface.Instance.foodValue.Text) >= int.Parse(text.Text))
				SetColorToDefault(infoToUpdate, text);
			}
			else if(listBGActive[idx].name.Contains("wood"))
			{
				if(int.Parse(UserInterface.Instance.woodValue.Text) >= int.Parse(text.Text))
				SetColorToDefault(infoToUpdate, text);
			}
			else if(listBGActive[idx].name.Contains("gold"))
			{
				if(int.Parse(UserInterface.Instance.goldValue.Text) >= int.Parse(text.Text))
				SetColorToDefault(infoToUpdate, text);
			}
			else if(listBGActive[idx].name.Contains("stone"))
			{
				if(int.Parse(UserInterface.Instance.stoneValue.Text) >= int.Parse(text.Text))
				SetColorToDefault(infoToUpdate, text);
			}
			else if(listBGActive[idx].name.Contains("mana"))
			{
				if(int.Parse(UserInterface.Instance.manaValue.Text) >= int.Parse(text.Text))
				SetColorToDefault(infoToUpdate, text);
			}
		}
	}
	
	void SetColorToDefault (Information infoToUpdate, SpriteText text)
	{
		if(!text.IsHidden())
		{
			text.SetColor(infoToUpdate.defautTextColor);
		}
	}
}

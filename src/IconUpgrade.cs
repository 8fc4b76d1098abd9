using UnityEngine;

/// <summary>
/// Shows an upgrade icon for the building two transforms up, which holds BlockBehaviour and
/// BuildingDummy, through a state machine in Update: state 0 reveals it once an upgrade remains,
/// 100 switches between animations 0 and 1 as resources allow, and 200 hides it and parks at 300.
/// </summary>
public class IconUpgrade : MonoBehaviour {
	protected PackedSprite thisAnim;
	protected BlockBehaviour thisBuildingStatus;
	protected BuildingDummy thisBuildingDummy;
	[HideInInspector]
	public int sequence = 0;
	// Use this for initialization
	private void Start () {
		renderer.material.renderQueue = 6000;
		thisAnim = GetComponent<PackedSprite>();
		thisBuildingStatus = transform.parent.parent.GetComponent<BlockBehaviour>();
		thisBuildingDummy = transform.parent.parent.GetComponent<BuildingDummy>();
	}

	private void Update ()
	{
		switch (sequence)
		{
		case 0:
			if (thisBuildingStatus.name.Contains("Worker"))
			{
				// Workers need one more spare level: with maxUpgrade 3 and upgradedLevel 2, a
				// worker's icon stays hidden (3 < 3 fails), while other buildings show it (2 < 3).
				if (thisBuildingDummy.upgradedLevel + 1 < thisBuildingStatus.maxUpgrade)
				{
					thisAnim.Hide(false);
					thisAnim.SetColor(new Color(1, 1, 1, 1));
					thisAnim.PlayAnim(0);
					thisAnim.transform.parent.GetComponent<Animation>().Play();
					sequence = 100;
				}
			}
			else
			{
				if (thisBuildingDummy.upgradedLevel < thisBuildingStatus.maxUpgrade)
				{
					thisAnim.Hide(false);
					thisAnim.SetColor(new Color(1, 1, 1, 1));
					thisAnim.PlayAnim(0);
					thisAnim.transform.parent.GetComponent<Animation>().Play();
					sequence = 100;
				}
			}
			break;
		case 100:
			if (GlobalDefines.Instance.GameStatus != GameStatus.Editor)
			{
				if (thisBuildingStatus.IsHaveAllResources())
				{
					// The index checks make PlayAnim run only on a change, instead of restarting
					// every frame.
					if (thisAnim.GetCurAnim().index == 0)
					{
						thisAnim.Hide(false);
						thisAnim.SetColor(new Color(1, 1, 1, 1));
						thisAnim.PlayAnim(1);
					}
				}
				else
				{
					if (thisAnim.GetCurAnim().index == 1)
					{
						thisAnim.Hide(false);
						thisAnim.SetColor(new Color(1, 1, 1, 1));
						thisAnim.PlayAnim(0);
					}
				}
			}
			break;
		case 200:
			thisAnim.Hide(true);
			thisAnim.transform.parent.GetComponent<Animation>().Stop();
			sequence = 300;
			break;
		}
	}
}

// Stand-in for EZ GUI's UIPanel: a panel that slides in (BringIn) and out (Dismiss). The stand-in
// moves it at once between the two local positions a scene would set.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public Vector3 inPosition;
	public Vector3 outPosition;

	public void BringIn()
	{
		transform.localPosition = inPosition;
		Engine.Output("[ezgui] panel " + name + " in");
	}

	public void Dismiss()
	{
		transform.localPosition = outPosition;
		Engine.Output("[ezgui] panel " + name + " out");
	}
}

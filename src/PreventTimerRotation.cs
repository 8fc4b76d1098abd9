/*
 * Resets this object's world rotation to Euler angles (30,45,0) each LateUpdate, regardless of
 * parent rotation.
 */
using UnityEngine;

public class PreventTimerRotation : MonoBehaviour
{
	
	protected Camera uiCam;
	protected Transform myTransform;
	
	protected Vector3 uiCamPos;
	
	public void Start()
	{
		myTransform = transform;
	}
	
	public void LateUpdate()
	{
		myTransform.eulerAngles = new Vector3(30,45,0);
	}
}

/*
 * Pins this object's world rotation to fixed Euler angles every LateUpdate, whatever its parent's
 * rotation.
 */
using UnityEngine;

public class PreventShadowRotation : MonoBehaviour
{
	
	protected Transform myTransform;
	
	protected Vector3 rotationValue = new Vector3(30,45,0);
	
	public void Start()
	{
		myTransform = transform;
	}
	
	public void LateUpdate()
	{
		myTransform.eulerAngles = rotationValue;
	}
}

/*
 * Undoes a parent's horizontal flip by mirroring this object's x scale each LateUpdate.
 */
using UnityEngine;

public class PreventFlipTimer : MonoBehaviour
{
	
	protected Transform myTransform;
	
	protected Vector3 scaleValue = new Vector3(-1,1,1);
	protected Vector3 defaultScaleValue = new Vector3(1,1,1);
	
	public void Start()
	{
		myTransform = transform;
	}
	
	public void LateUpdate()
	{
		// A parent x of exactly zero counts as unflipped; any other local scale on this object is
		// overwritten.
		myTransform.localScale = transform.parent.transform.localScale.x < 0 ? scaleValue : defaultScaleValue;
	}
}

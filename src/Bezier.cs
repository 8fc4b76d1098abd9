/*
 * Moves the object along a quadratic Bezier curve in its parent's space over timeToEnd seconds
 * once moveBezier is set, then destroys it.
 */
using UnityEngine;

public class Bezier : MonoBehaviour {

	[HideInInspector]
	public bool moveBezier = false;
	[HideInInspector]
	public float startPointX = 100f;
	[HideInInspector]
	public float startPointY = 100f;
	[HideInInspector]
	public float controlPointX = 50f;
	[HideInInspector]
	public float controlPointY = 300f;
	[HideInInspector]
	public float endPointX = -150f;
	[HideInInspector]
	public float endPointY = -450f;
	[HideInInspector]
	public float bezierTime;
	[HideInInspector]
	public float timeToEnd = 1f;
	
	float curveX;
	float curveY;
	
	void Update(){
		if(moveBezier){
			
			// bezierTime rises by deltaTime/timeToEnd each frame; at 1 the object is destroyed
			// without being placed at the end point.
			bezierTime = bezierTime + (Time.deltaTime/timeToEnd);
			if(bezierTime >=1){
				moveBezier = false;
				Destroy(gameObject);
			}else{
				// With the defaults at t = 0.5, x = 25 + 25 − 37.5 = 12.5 and y = 25 + 150 − 112.5
				// = 62.5, while z is kept.
				curveX = (1-bezierTime)*(1-bezierTime)*startPointX + 2*bezierTime*(1-bezierTime)*controlPointX + bezierTime*bezierTime*endPointX;
				curveY = (1-bezierTime)*(1-bezierTime)*startPointY + 2*bezierTime*(1-bezierTime)*controlPointY + bezierTime*bezierTime*endPointY;
				transform.localPosition = new Vector3(curveX,curveY,transform.localPosition.z);
			}
		}
	}
}

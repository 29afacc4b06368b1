/*
 * A horizontal slider built from three child sprites. While the left button is held over the
 * background bar, the ball follows the pointer, clamped to the foreground bar's starting width,
 * and the foreground is resized to match. The resulting fraction from 0 to 1 is sent to target via
 * SendMessage under the callBack name.
 */
using UnityEngine;

public class MJUISlider : MonoBehaviour 
{
	
	exSprite sprBarraFG, sprBarraBG, sprBall;
	public float fPercent = 100;	
	public GameObject target;
	public string callBack;
	
	float fMaxX;
	float fLocPosX;
	
	void Start()
	{
		sprBarraFG = transform.FindChild("sprSliderFG").GetComponent<exSprite>();
		sprBarraBG = transform.FindChild("sprSliderBG").GetComponent<exSprite>();	
		sprBall = transform.FindChild("sprBall").GetComponent<exSprite>();	
		
		// Full travel of the ball, taken from the foreground's width at Start.
		fMaxX = sprBarraFG.boundingRect.width;
	}
	
	void Update()
	{
		if(Input.GetMouseButton(0))
		{
			Ray ray  = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
		
			if(Physics.Raycast(ray,out hit))
			{
				if(hit.transform.gameObject == sprBarraBG.gameObject)
				{
					// Mouse x minus half the screen width becomes the ball's world x, so the
					// pointer's pixel offset from screen centre is used as a world position.
					float layoutX = Input.mousePosition.x - Screen.width/2;
					sprBall.transform.position = new Vector3(layoutX,sprBall.transform.position.y,sprBall.transform.position.z);
					
					fLocPosX = sprBall.transform.localPosition.x;
					
					if(fLocPosX < 0)
					{
						fLocPosX = 0;
						sprBall.transform.localPosition = new Vector3(0,sprBall.transform.localPosition.y,sprBall.transform.localPosition.z);
					}
					else if(fLocPosX > fMaxX)
					{
						fLocPosX = fMaxX;
						sprBall.transform.localPosition = new Vector3(fMaxX,sprBall.transform.localPosition.y,sprBall.transform.localPosition.z);
					}
					
					// Example: with fMaxX 200 and the ball at local x 50, fPercent is 0.25 and the
					// foreground becomes 50 wide.
					fPercent = fLocPosX/fMaxX;
					
					sprBarraFG.width = fMaxX*fPercent;
					
					if(!string.IsNullOrEmpty(callBack))
						target.SendMessage(callBack, fPercent);
				}
			}
		}
		
	}
	
	/// <summary>
	/// Takes a fraction from 0 to 1, as Update produces, and places the ball and bar without
	/// clamping or notifying target.
	/// </summary>
	public void SetValue(float pPercent)
	{
		fPercent = pPercent;
		
		float fLocPosX = fMaxX*fPercent;
		
		sprBall.transform.localPosition = new Vector3(fLocPosX,sprBall.transform.localPosition.y,sprBall.transform.localPosition.z);
		
		sprBarraFG.width = fMaxX*fPercent;
	}
}

/*
 * Screen-space button pressed by mouse or touch. On frames when mouse button 0 reads as held, it
 * tests the mouse position and then each touch against a rectangle taken from the transform's
 * position and scale as fractions of screen size. The first point inside calls GenericButton's
 * DoWhenDetected and DoPression. Tests run only while the button is active, fully faded in (fading
 * ≥ 1) and outside a 0.1 s cooldown between tests.
 */
using UnityEngine;
using System.Collections.Generic;
using RALNEVAN.Generic;

namespace RALNEVAN.OneClickWeaponCreator
{
	public class Button2D : GenericButton
	{		
		bool buttonActive=true;
		protected override void Load()
		{
			base.Load();
		}
		
		bool detected=false;
		public bool debugEnabled;
		bool mouseIsOver=false;
		Vector2 mousePosition2D=new Vector2();
		Vector2 screenDimensions=new Vector2();
		Vector2 mouseInScreenPosition=new Vector2();
		Vector2 scaleFactor= Vector2.one;
		Vector2 upLeftLimit;
		Vector2 downRightLimit;
		List<Vector2> totalTouchList= new List<Vector2>();
		float counterBetweenPressions=0;
		
		public void Update()
		{
			//Execute future extensions
			this.UpdateExtended();
			
			UpdatePression();
			detected=false;
			mouseIsOver=false;
			
			if(buttonActive && counterBetweenPressions<=0 && fading>=1)
			{
				//The button wasn't pressed!, so I'll check for clickings now
				if(Input.GetMouseButton(0))
				{
					// The cooldown starts as soon as a press is seen, whether or not it lands on
					// the button.
					counterBetweenPressions=.1f;
					screenDimensions.x=Screen.width;
					screenDimensions.y=Screen.height;
	
					totalTouchList.Clear();
					mousePosition2D.x=Input.mousePosition.x;
					mousePosition2D.y=Input.mousePosition.y;
					
					// The mouse position always comes first, followed by each touch.
					totalTouchList.Add(new Vector2(mousePosition2D.x,mousePosition2D.y));
					
					for (int i=0;i<Input.touchCount;i++)
					{
						totalTouchList.Add(new Vector2(Input.GetTouch(i).position.x,Input.GetTouch(i).position.y));
					}
					
					for(int i=0;i<totalTouchList.Count;i++)
					{
						mouseInScreenPosition=totalTouchList[i];
						
						mouseIsOver=true;
						// The rectangle is built from viewport fractions. Example: position x 0.5
						// and scale x 0.2 on a 1000 px wide screen gives 400 to 600 px. Screen y
						// grows upward, so upLeftLimit.y is the top edge.
						upLeftLimit.x=(transform.position.x-.5f*scaleFactor.x*transform.localScale.x)*screenDimensions.x;
						downRightLimit.x=(transform.position.x+.5f*scaleFactor.x*transform.localScale.x)*screenDimensions.x;
						
						upLeftLimit.y=(transform.position.y+.5f*scaleFactor.y*transform.localScale.y)*screenDimensions.y;
						downRightLimit.y=(transform.position.y-.5f*scaleFactor.y*transform.localScale.y)*screenDimensions.y;
						
						
						if(mouseInScreenPosition.x<upLeftLimit.x)
						{
							if(debugEnabled)
							{
								Debug.Log("False here A");
							}
							mouseIsOver=false;
						}
						
						if(mouseInScreenPosition.x>downRightLimit.x)
						{	
							if(debugEnabled)
							{
								Debug.Log("False here B");
							}
							mouseIsOver=false;
						}
						
						if(mouseInScreenPosition.y<downRightLimit.y)
						{
							if(debugEnabled)
							{
								Debug.Log("False here C");
							}
							mouseIsOver=false;
						}
						
						if(mouseInScreenPosition.y>upLeftLimit.y)
						{
							if(debugEnabled)
							{
								Debug.Log("False here D");
							}
							mouseIsOver=false;
						}			
						
						if(mouseIsOver)
						{
							detected=true;
						}
						
						if(debugEnabled && Input.GetMouseButton(0))
						{
							Debug.Log("--------------------------------------------------------------------------");					
							Debug.Log("upLeftLimit: "+upLeftLimit);
							Debug.Log("downRightLimit: "+downRightLimit);
							Debug.Log("mouseInScreenPosition: "+mouseInScreenPosition);
							Debug.Log("Debug: "+scaleFactor.x*transform.localScale.x*screenDimensions.x);
							Debug.Log("detected: "+detected);					
						}		
						
						
						// The first point over the button presses it once; the rest are not tested.
						if(detected)
						{
							DoWhenDetected();
							DoPression();	
							break;
						}
					}
				}
			}
			// Unscaled time keeps the cooldown running while the game's timeScale is 0.
			counterBetweenPressions-=Time.unscaledDeltaTime;
			if(counterBetweenPressions<=0)
			{
				counterBetweenPressions=0;
			}
		}
	}
}

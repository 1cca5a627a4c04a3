using UnityEngine;
using RALNEVAN.Generic;
using RALNEVAN.Basics;

namespace RALNEVAN.OneClickWeaponCreator
{
	/// <summary>
	/// In-world button pressed by a mouse-up ray hit on a collider.
	/// </summary>
	public class Button3D : GenericButton
	{
		public string SpecialTag="NOT_DEFINED";//This tag identifies buttons that are clickable with the mouse into the 3D world (used by the class RALNEVANMenuController)
		
		protected override void Load()
		{//This function is called from Awake(), in the base class (GenericButton), and allows the loading of specific stuffs in all children inheriting from this class
			base.Load();
		}
		
		void ThrowRayAndTestPressedButtons()
		{
			
			
			Camera cam=Camera.main;
			// A camera registered in WeAreTheMainCamera wins over Camera.main.
			if(WeAreTheMainCamera.RealCamera)
			{
				cam=WeAreTheMainCamera.RealCamera;
			}
			
			if(!cam)
			{
				return;
			}
			
			if(Input.GetMouseButtonUp(0)&& fading>=1)
			{

				
				//Test if a button 3d was pressed and if was the right one!
				Ray ray = cam.ScreenPointToRay(Input.mousePosition);	
				RaycastHit rayhit;
				
				if(Physics.Raycast(ray,out rayhit))
				{
					Button3D obj=rayhit.collider.GetComponent<Button3D>();
					// Only the button that was hit responds, whatever its name.
					if(obj && obj==this)
					{
						DoWhenDetected();
						DoPression();
						
					}
				}
			}
		}
		
		void Update()
		{
			UpdatePression();
			this.UpdateExtended();
			ThrowRayAndTestPressedButtons();
		}
	}
}

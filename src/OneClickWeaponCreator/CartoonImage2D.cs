/*
 * Sets a UI Image's alpha from a fading value; the increment and decrement helpers keep it in
 * 0..1, while SetFading stores it as given. When enabled, it can also play a one-shot scale pulse:
 * a spline runs from range.x to range.y and back to 1, multiplied by the scale captured in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using RALNEVAN.Generic;

namespace RALNEVAN.OneClickWeaponCreator
{
	public class CartoonImage2D : MonoBehaviour {
		Image imageComponent;
		Vector3 baseScale=Vector3.zero;
		public bool scaleAnimation=false;
		public Vector2 scaleAnimationRange=new Vector2(.5f,1.5f);
		public float scaleAnimationSpeed=2000.0f;
		GenericSplineFunction scaleSpline=null;
		
		float fading=1;
		
		void Start () {
			this.imageComponent=GetComponent<Image>();		
			this.baseScale=this.imageComponent.rectTransform.localScale;
		}
		
		public Image GetImageComponent(){
			return this.imageComponent;	
		}
				
		public void SetFading(float f){
			this.fading=f;		
		}

		public float GetFading(){
			return this.fading;	
		}
		
		public void IncrementFading(float f){
			this.fading+=f;
			if(this.fading>=1){
				this.fading=1;
			}
		}
		
		public void DecrementFading(float f){
			this.fading-=f;
			if(this.fading<=0){
				this.fading=0;
			}
		}
		
		void CreateScaleAnimationSpline()
		{
			// The spline is built once, on first use, so later changes to scaleAnimationRange have
			// no effect on it.
			if(scaleSpline==null)
			{
				scaleSpline=new GenericSplineFunction();
				scaleSpline.AddPoint(scaleAnimationRange.x*Vector3.one);
				scaleSpline.AddPoint(scaleAnimationRange.y*Vector3.one);
				scaleSpline.AddPoint(Vector3.one,true);
				scaleSpline.ForceEnd();
			}
		}
		
		public void RestartScaleAnimation()
		{
			if(scaleAnimation)
			{
				CreateScaleAnimationSpline();
				// Restarting replays the pulse from its first point.
				scaleSpline.Restart();
			}
		}
		


		// Update is called once per frame
		void Update ()
		{
			// Alpha is rewritten every frame, so a new fading value shows up on the next Update.
			Color p=this.imageComponent.color;
			p.a=this.fading;
			this.imageComponent.color=p;
			if(scaleAnimation)
			{
				CreateScaleAnimationSpline();
				
				scaleSpline.UpdateUntilEnd(scaleAnimationSpeed*Time.deltaTime);
				
				// Only x and y follow the spline; z scale is fixed at 1.
				this.imageComponent.rectTransform.localScale= new Vector3(scaleSpline.GetActualPoint().x*baseScale.x,scaleSpline.GetActualPoint().y*baseScale.y,1);
			}
		}
	}
}

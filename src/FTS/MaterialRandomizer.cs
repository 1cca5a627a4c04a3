/*
 * Runs in the editor as well. With a one-in-two chance it mirrors the object on X, then assigns a
 * random material from materialList as the shared material.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RALNEVAN.FTS
{
	[ExecuteInEditMode] 
	public class MaterialRandomizer: MonoBehaviour 
	{
		public List<Material> materialList = new List<Material>();

		void Awake() 
		{
			RandomizeMaterial();
		}

		public void RandomizeMaterial() 
		{
			try 
			{
				if( Random.Range( 0, 100 ) < 50 ) 
				{
					Vector3 Escala = transform.localScale;
					Escala.x *= (-1.0f);
					transform.localScale = Escala;
				}
				int i = Random.Range( 0, materialList.Count );
				// An empty list makes i equal -1 and the lookup throws, as does a missing
				// Renderer; the catch only logs.
				if( i > materialList.Count - 1 ) i = materialList.Count - 1;
				GetComponent<Renderer>().sharedMaterial = materialList[i];
			} 
			catch 
			{
				Debug.Log( "NOTE -> perhaps some work is not finished" );
			}
		}
	}
}

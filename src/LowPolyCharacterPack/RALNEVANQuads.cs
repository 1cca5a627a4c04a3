using UnityEngine;

namespace RALNEVAN.LowPolyCharacterPack
{
	/// <summary>
	/// Class used to store particles data
	/// </summary>
	internal class RALNEVANQuads
	{
		/// <summary>
		/// Shared by all callers: built once, reused while the grid matches, and freed by Cleanup
		/// or when another grid replaces it.
		/// </summary>
		static private Mesh[] meshes = null;
		static private int currentQuads;
		static private int currentWidth;

		/// <summary>
		/// Returns true when all the meshes are created
		/// </summary>
		static private bool HasMeshes()
		{
			if( meshes == null ) {
				return false;
			}

			foreach( Mesh m in meshes ) {
				if( null == m ) {
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Called when the script have to destroy the data
		/// </summary>
		static public void Cleanup()
		{
			if( meshes == null ) {
				return;
			}

			for( int i=0; i<meshes.Length; ++i ) {
				if( null != meshes[i] ) {					
					// DestroyImmediate also works in edit mode, where Destroy would not run.
					Object.DestroyImmediate( meshes[i] );
					meshes[i] = null;
				}
			}
			meshes = null;
		}

		/// <summary>
		/// Returns the meshes. If it was not created, then will create it using the total sizes specified
		/// </summary>
		static public Mesh[] GetMeshes( int totalWidth, int totalHeight )
		{
			// The cache is keyed on width*height and width.
			if( HasMeshes() && (currentQuads == (totalWidth*totalHeight)) && (currentWidth == totalWidth) ) {
				return meshes;
			}
			Cleanup();

			// Per-mesh cap: 10833 quads is 43332 vertices and 64998 indices.
			int maxQuads = 10833;			
			int totalQuads = totalWidth*totalHeight;
			currentQuads = totalQuads;
			currentWidth = totalWidth;

			// Example: 100x200 = 20000 quads gives 2 meshes of 10833 and 9167 quads. Zero quads
			// gives an empty array.
			int nMeshesNeeded = Mathf.CeilToInt((1f*totalQuads)/(1f*maxQuads));
			meshes = new Mesh[nMeshesNeeded];

			int iQuads = 0;
			int iMesh = 0;
			for( iQuads = 0; iQuads < totalQuads; iQuads += maxQuads ) {
				int nQuadsNeeded = Mathf.FloorToInt( Mathf.Clamp( totalQuads - iQuads, 0, maxQuads ) );
				meshes[iMesh] = GetMesh( nQuadsNeeded, iQuads, totalWidth, totalHeight );
				iMesh++;
			}

			return meshes;
		}

		/// <summary>
		/// Returns a mesh created using the specified quads
		/// </summary>
		/// <param name="triCount">How many quads to create</param>
		/// <param name="triOffset">The offset to use to create the mesh</param>
		static private Mesh GetMesh( int triCount, int triOffset, int totalWidth, int totalHeight )
		{
			Mesh m = new Mesh();
			// DontSave meshes are neither saved nor unloaded with the scene, so Cleanup must
			// destroy them.
			m.hideFlags = HideFlags.DontSave;
			
			Vector3[] v = new Vector3[triCount*4];			
			Vector2[] uv1 = new Vector2[triCount*4];
			Vector2[] uv2 = new Vector2[triCount*4];			
			int[] triangles = new int[triCount*6];
			
			// All four vertices of a quad share one position, so the quad has no area. Only uv1
			// (corner) and uv2 (grid cell) tell them apart.
			for( int i = 0; i < triCount; ++i ) {				
				int iV = ( i << 2 );
				int iT = ( i*6 );
				int index = triOffset + i;

				// Example: width 4, height 2, index 5 gives x=0.25, y=0.5, position (-0.5, 0, 1).
				float x = Mathf.Floor((index%totalWidth))/totalWidth;
				float y = Mathf.Floor(index/totalWidth)/totalHeight;

				Vector3 cornerV = new Vector3( (x*2.0f)-1.0f, (y*2.0f)-1.0f, 1.0f ) ;
				v[iV + 0] = cornerV;
				v[iV + 1] = cornerV;
				v[iV + 2] = cornerV;
				v[iV + 3] = cornerV;
				
				uv1[iV + 0] = new Vector2(0f,0f);
				uv1[iV + 1] = new Vector2(1f,0f);
				uv1[iV + 2] = new Vector2(0f,1f);
				uv1[iV + 3] = new Vector2(1f,1f);
				
				uv2[iV + 0] = new Vector2(x,y);
				uv2[iV + 1] = new Vector2(x,y);
				uv2[iV + 2] = new Vector2(x,y);
				uv2[iV + 3] = new Vector2(x,y);
				
				// Two triangles (0,1,2) and (1,2,3) share the edge 1-2.
				triangles[iT + 0] = iV + 0;
				triangles[iT + 1] = iV + 1;
				triangles[iT + 2] = iV + 2;
				triangles[iT + 3] = iV + 1;
				triangles[iT + 4] = iV + 2;
				triangles[iT + 5] = iV + 3;
			}
			
			m.vertices = v;
			m.triangles = triangles;
			m.uv = uv1;
			m.uv2 = uv2;
			
			return m;
		}
	}
}

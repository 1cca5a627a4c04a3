using UnityEngine;
using System.Collections.Generic;

namespace RALNEVAN.Generic
{
	/// <summary>
	/// A smooth Catmull-Rom curve through the points added, measured by arc length. It also plays
	/// along itself: Restart, UpdateUntilEnd and GetActualPoint walk it from start to end.
	/// </summary>
	public class GenericSplineFunction
	{
		int resolution;
		List<Vector3> pointList=new List<Vector3>();
		List<Vector3> sampleList=new List<Vector3>();
		List<float> lengthList=new List<float>();
		bool dirty=true;
		float actualSample=0;

		public GenericSplineFunction() : this(1000)
		{
		}

		/// <param name="resolution">The number of samples along the whole curve</param>
		public GenericSplineFunction(int resolution)
		{
			this.resolution=Mathf.Clamp(resolution,1,int.MaxValue);
		}

		public void AddPoint(Vector3 point)
		{
			AddPoint(point,false);
		}

		/// <summary>
		/// The point flagged last completes the curve; a last point equal to the first closes it,
		/// and the curve wraps back to its start.
		/// </summary>
		public void AddPoint(Vector3 point, bool last)
		{
			pointList.Add(point);
			dirty=true;
			if(last)
			{
				Build();
			}
		}

		public void Clear()
		{
			pointList.Clear();
			dirty=true;
			actualSample=0;
		}

		public float TotalLength
		{
			get
			{
				Build();
				return lengthList.Count>0?lengthList[lengthList.Count-1]:0;
			}
		}

		/// <summary>
		/// The point that far along the curve, clamped to its ends.
		/// </summary>
		public Vector3 GetPoint(float distance)
		{
			Build();
			if(sampleList.Count==0)
			{
				return Vector3.zero;
			}
			if(distance<=0 || sampleList.Count==1)
			{
				return sampleList[0];
			}
			int index=lengthList.BinarySearch(distance);
			if(index<0)
			{
				index=~index;
			}
			if(index>=sampleList.Count)
			{
				return sampleList[sampleList.Count-1];
			}
			if(index==0)
			{
				return sampleList[0];
			}
			float segment=lengthList[index]-lengthList[index-1];
			float t=segment>0?(distance-lengthList[index-1])/segment:0;
			return Vector3.Lerp(sampleList[index-1],sampleList[index],t);
		}

		public void Restart()
		{
			actualSample=0;
		}

		/// <summary>
		/// Moves on by step samples, stopping at the end.
		/// </summary>
		public void UpdateUntilEnd(float step)
		{
			actualSample=Mathf.Clamp(actualSample+step,0,resolution);
		}

		public void ForceEnd()
		{
			actualSample=resolution;
		}

		public bool EndState
		{
			get
			{
				return actualSample>=resolution;
			}
		}

		public Vector3 GetActualPoint()
		{
			return GetPoint(TotalLength*actualSample/resolution);
		}

		void Build()
		{
			if(!dirty)
			{
				return;
			}
			dirty=false;
			sampleList.Clear();
			lengthList.Clear();
			int count=pointList.Count;
			if(count==0)
			{
				return;
			}
			bool closed=count>2 && pointList[0]==pointList[count-1];
			int segments=Mathf.Clamp(count-1,1,int.MaxValue);
			int samples=Mathf.Clamp(resolution,segments,int.MaxValue);
			for(int i=0;i<=samples;i++)
			{
				float u=(float)i*(count-1)/samples;
				int segment=Mathf.Clamp(Mathf.FloorToInt(u),0,Mathf.Clamp(count-2,0,count));
				Vector3 point=CatmullRom(GetControlPoint(segment-1,closed),GetControlPoint(segment,closed),GetControlPoint(segment+1,closed),GetControlPoint(segment+2,closed),u-segment);
				lengthList.Add(i==0?0:lengthList[i-1]+Vector3.Distance(sampleList[i-1],point));
				sampleList.Add(point);
			}
		}

		/// <summary>
		/// Before the start and past the end, a closed curve takes the points across its joint and
		/// an open one repeats its end points.
		/// </summary>
		Vector3 GetControlPoint(int i, bool closed)
		{
			int last=pointList.Count-1;
			if(i<0)
			{
				return closed?pointList[last-1]:pointList[0];
			}
			if(i>last)
			{
				return closed?pointList[1]:pointList[last];
			}
			return pointList[i];
		}

		static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
		{
			float t2=t*t;
			float t3=t2*t;
			return 0.5f*((2*p1)+(-1*p0+p2)*t+(2*p0-5*p1+4*p2-p3)*t2+(-1*p0+3*p1-3*p2+p3)*t3);
		}
	}
}

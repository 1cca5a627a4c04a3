// Stand-in for the Unity engine's navigation agent, plainly: there is no navigation mesh, so the
// agent moves its object straight toward its destination at its speed. Not the engine's code.
namespace UnityEngine
{
	public partial class NavMeshAgent
	{
		/// <summary>Each frame: straight toward the destination, no further than the stopping
		/// distance from it; velocity is the move made; with updateRotation it faces its way.</summary>
		void Update()
		{
			Vector3 to = destination - transform.position;
			float step = System.Math.Min(speed * Time.deltaTime, to.magnitude - stoppingDistance);
			velocity = Vector3.zero;
			if (!hasPath || isStopped || step <= 0) return;
			velocity = to.normalized * step / Time.deltaTime;
			transform.position += to.normalized * step;
			Vector3 flat = new Vector3(to.x, 0, to.z);
			if (updateRotation && flat != Vector3.zero) transform.rotation = Quaternion.LookRotation(flat);
		}
	}
}

/*
 * Tests of the scene building, the quad meshes, the generic spline and the helper functions, each
 * driving frames through Host and reading objects back by name. Run and Press are also the input
 * drivers that HudTests and SquadTests call. Each frame sets the held input through ExampleScene
 * and then advances Host by 1/60 s. Tests that touch the world call Host.Reset first, because that
 * world is static and outlasts a test.
 */
using System.Collections.Generic;
using RALNEVAN.Basics;
using RALNEVAN.Generic;
using RALNEVAN.LowPolyCharacterPack;
using UnityEngine;
using Xunit;

// The engine stand-in's world is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BasicsTests
{
	/// <summary>Runs frames of 1/60 s holding what a line of the example's input names.</summary>
	public static void Run(int frames, params string[] held)
	{
		for (int i = 0; i < frames; i++)
		{
			// The input is set before Host.Frame, so the scripts running in that frame read this
			// step's keys.
			ExampleScene.SetInput(held);
			Host.Frame(1f / 60f);
		}
	}

	public static void Press(string name)
	{
		// Holding for one frame and then releasing for one gives code that waits for a key to go
		// down a single press rather than a hold.
		Run(1, name);
		Run(1);
	}

	[Fact]
	public void LowpolyScene_RotatesAndScalesTheRagdollOnce()
	{
		Host.Reset();
		new LowpolyScene().Build();
		// Sixty frames make one second, and the asserts expect each rotation and mass set once
		// rather than added again every frame.
		Run(60);
		Assert.Equal(90, GameObject.Find("Character").transform.eulerAngles.y, 2);
		Assert.Equal(45, GameObject.Find("CitySign").transform.eulerAngles.z, 2);
		Assert.Equal(12, GameObject.Find("Ragdoll").GetComponent<Rigidbody>().mass);
		Assert.Equal(6, GameObject.Find("Arm").GetComponent<Rigidbody>().mass);
		Assert.True(GameObject.Find("Arm").GetComponent<CharacterJoint>().enableProjection);
	}

	[Fact]
	public void Quads_SplitsAtTheMeshCapCachesByGridAndCleansUp()
	{
		Host.Reset();
		Mesh[] meshes = RALNEVANQuads.GetMeshes(100, 200);
		// 100 x 200 = 20000 quads at 4 vertices each split into meshes of 10833 and 9167 quads, so
		// the first mesh holds 10833 * 4 = 43332 vertices.
		Assert.Equal(new[] { 10833 * 4, 9167 * 4 }, new[] { meshes[0].vertices.Length, meshes[1].vertices.Length });
		// Vertex 20 is the first corner of quad 5, which in a 4 x 2 grid sits in column 1, row 1,
		// at uv2 (1/4, 1/2).
		Assert.Equal(new Vector2(0.25f, 0.5f), RALNEVANQuads.GetMeshes(4, 2)[0].uv2[5 * 4]);
		// Another grid of the same count gets its own layout.
		Mesh[] tall = RALNEVANQuads.GetMeshes(2, 4);
		Assert.Equal(new Vector2(0.5f, 0.5f), tall[0].uv2[5 * 4]);
		// Both grids have 8 quads but differ in layout, so the cache must key on the grid: the
		// same 2 x 4 call returns the same array.
		Assert.Same(tall, RALNEVANQuads.GetMeshes(2, 4));
		Mesh[] cached = RALNEVANQuads.GetMeshes(4, 2);
		// After Cleanup the cached meshes test false as destroyed objects, and the next call
		// builds a new array.
		RALNEVANQuads.Cleanup();
		Assert.False(cached[0]);
		Assert.NotSame(cached, RALNEVANQuads.GetMeshes(4, 2));
	}

	[Fact]
	public void Spline_MeasuresByArcLengthAndWrapsWhenClosed()
	{
		GenericSplineFunction line = new GenericSplineFunction(400);
		line.AddPoint(Vector3.zero);
		line.AddPoint(new Vector3(100, 0, 0));
		line.AddPoint(new Vector3(200, 0, 0), true);
		// All three points lie on the x axis, so the arc length is 200 and distance 50 lands at x
		// = 50, while 250, past the end, rests on the last point.
		Assert.Equal(200, line.TotalLength, 1);
		Assert.Equal(50, line.GetPoint(50).x, 1);
		Assert.Equal(200, line.GetPoint(250).x, 1);

		GenericSplineFunction loop = new GenericSplineFunction(400);
		Vector3[] square = { Vector3.zero, new Vector3(10, 0, 0), new Vector3(10, 0, 10), new Vector3(0, 0, 10) };
		foreach (Vector3 p in square) loop.AddPoint(p);
		loop.AddPoint(square[0], true);
		// The straight sides of the square add up to 40, and the curve through its corners may run
		// longer, so the range reaches 48.
		Assert.InRange(loop.TotalLength, 40, 48);
		Assert.True(Vector3.Distance(loop.GetPoint(loop.TotalLength - 0.01f), square[0]) < 0.1f);
		// The closed curve leaves its start heading away from the last point, not toward it.
		Assert.True(loop.GetPoint(1).z < 0.01f && loop.GetPoint(loop.TotalLength - 1).x < 1);
	}

	[Fact]
	public void Spline_PlaysFromRestartToItsEndAndRestsThere()
	{
		GenericSplineFunction pulse = new GenericSplineFunction(100);
		pulse.AddPoint(0.5f * Vector3.one);
		pulse.AddPoint(1.5f * Vector3.one);
		pulse.AddPoint(Vector3.one, true);
		// ForceEnd jumps to the last point, (1,1,1), and Restart returns to the first,
		// (0.5,0.5,0.5).
		pulse.ForceEnd();
		Assert.True(pulse.EndState);
		Assert.Equal(Vector3.one, pulse.GetActualPoint());
		pulse.Restart();
		Assert.False(pulse.EndState);
		Assert.Equal(0.5f * Vector3.one, pulse.GetActualPoint());
		float highest = 0;
		// Clamp(x, highest, 2) keeps the largest x seen so far, capped at 2, and it should peak
		// near 1.5, the middle point, before resting at 1.
		for (int i = 0; i < 50; i++) { pulse.UpdateUntilEnd(2); highest = Mathf.Clamp(pulse.GetActualPoint().x, highest, 2); }
		Assert.True(pulse.EndState);
		Assert.InRange(highest, 1.45f, 1.6f);
		Assert.Equal(Vector3.one, pulse.GetActualPoint());
	}

	[Fact]
	public void BasicFunctions_FindDeepSignAnglesAndSwitchBodies()
	{
		Host.Reset();
		GameObject root = new GameObject("Root");
		GameObject mid = new GameObject("Mid");
		mid.transform.parent = root.transform;
		GameObject leaf = new GameObject("Leaf");
		leaf.transform.parent = mid.transform;
		leaf.AddComponent<BoxCollider>();
		Rigidbody body = leaf.AddComponent<Rigidbody>();
		// The search goes below the direct children, since Leaf is a grandchild of Root, and an
		// unknown name gives null.
		Assert.Same(leaf.transform, BasicFunctions.GetTransformInChildsByName(root.transform, "Leaf"));
		Assert.Null(BasicFunctions.GetTransformInChildsByName(root.transform, "None"));

		// The angle is signed: a vector to the right of forward gives +90 and one to the left
		// gives -90.
		Assert.Equal(90, BasicFunctions.GetAngleBetweenTwoVector(Vector3.forward, Vector3.right), 3);
		Assert.Equal(-90, BasicFunctions.GetAngleBetweenTwoVector(Vector3.forward, Vector3.left), 3);

		BasicFunctions.SetIgnoreRaycastLayerForAllChildBoxCollidersInside(root.transform);
		// Layer 2 is the engine's Ignore Raycast layer, and only Leaf carries a BoxCollider, so
		// only Leaf is moved to it.
		Assert.Equal(new[] { 0, 0, 2 }, new[] { root.layer, mid.layer, leaf.layer });

		BasicFunctions.DeactivateChildsRigidBody(root.transform);
		Assert.True(body.isKinematic);
		BasicFunctions.ActivateChildsRigidBody(root.transform);
		Assert.False(body.isKinematic);

		// An object that already has the name is returned instead of a new one being made.
		Assert.Same(root, BasicFunctions.CreateContainerIfNotExists("Root"));
		GameObject far = new GameObject("Far");
		far.transform.position = new Vector3(2, 0, 4);
		// Root sits at the origin and Far at (2,0,4), so their mean is (1,0,2).
		Assert.Equal(new Vector3(1, 0, 2), BasicFunctions.GetCentroid(new List<Transform> { root.transform, far.transform }));
	}
}

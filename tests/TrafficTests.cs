using System.Collections.Generic;
using System.Linq;
using RALNEVAN.Characters.FirstPerson;
using RALNEVAN.FTS;
using RALNEVAN.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;
using static BasicsTests;

public class TrafficTests
{
	static TrafficScene scene;

	static List<CarTrafficVehicle> Scene(int frames)
	{
		Host.Reset();
		scene = new TrafficScene();
		scene.Build();
		Run(frames);
		return Cars();
	}

	static List<CarTrafficVehicle> Cars() { return TrafficVehicleHandler.Singleton.genericObjectList.OfType<CarTrafficVehicle>().ToList(); }
	static void Near(Vector3 a, Vector3 b, float d = 0.05f) { Assert.True(Vector3.Distance(a, b) < d, a + " vs " + b); }
	static void Walk(float v, int frames) { Run(frames, "Vertical=" + v); }
	static float Wheel(CarTrafficVehicle car) { return car.GetComponentInChildren<CarTrafficVehicleWheelsRotator>().transform.localEulerAngles.x; }
	static ComplexTrafficLight Light(string name) { return GameObject.Find(name).GetComponent<ComplexTrafficLight>(); }

	[Fact]
	public void Scene_CarsRunTheLoopSpacedAndEasedWithinTheWorkingDistance()
	{
		List<CarTrafficVehicle> cars = Scene(1);
		// Four slots a quarter of the loop apart, the square's corners, 1.5 below the spline.
		Near(new Vector3(-20, 0, -20), cars[0].transform.position);
		Near(new Vector3(20, 0, 20), cars[2].transform.position);
		Run(59);
		Assert.InRange(cars[3].actualImpostorSpeed, 1, 7);
		Run(60);
		// impostorMaxSpeed 1 times 50 times splineStepMultiplier 6 / 40, once eased in.
		Assert.Equal(7.5f, cars[3].actualImpostorSpeed, 3);
		Near(cars[3].moveDirection, cars[3].transform.forward, 0.01f);
		// 20 back, the north side is beyond 60: its car goes back to the pool, and comes again.
		Walk(-1, 240);
		Assert.False(cars[2].gameObject.activeSelf);
		Walk(1, 240);
		Assert.True(cars[2].gameObject.activeSelf);
		Assert.Equal(4, Cars().Count);
	}

	[Fact]
	public void Scene_CarsStopForThePlayerAndRedLightThenGoOnWheelsResting()
	{
		List<CarTrafficVehicle> cars = Scene(60);
		Walk(1, 60);
		Run(60);
		// The player stands on the south lane, LightB is red for its first 6 s.
		Assert.False(cars[0].CanBeMovedBySpline);
		Assert.Equal(0, cars[0].actualImpostorSpeed);
		float wheel = Wheel(cars[0]);
		Run(60);
		Assert.Equal(wheel, Wheel(cars[0]));
		Assert.Equal(0, cars[2].actualImpostorSpeed);
		Walk(-1, 30);
		Run(60);
		Assert.True(cars[0].actualImpostorSpeed > 0);
		Assert.NotEqual(wheel, Wheel(cars[0]));
		Run(120);
		Assert.True(cars[2].actualImpostorSpeed > 0);
	}

	[Fact]
	public void Stops_AfterTwoSecondsForObstaclesPlayersRedLightsAndCarsAhead()
	{
		List<CarTrafficVehicle> cars = Scene(60);
		CarTrafficVehicle car = cars[0];
		Collider obstacle = Marker<GenericObstacleBase>();
		Assert.False(Stops(car, obstacle));
		Run(61);
		Assert.True(Stops(car, obstacle));
		Assert.True(Stops(car, Marker<RALNEVANFirstPersonController>()));
		Assert.False(Stops(car, Marker<NonStopZone>()));
		ComplexTrafficLight light = Light("LightA");
		light.actualStateTime = 3;
		Assert.False(Stops(car, light.GetComponent<Collider>()));
		light.actualStateTime = 2;
		Assert.True(Stops(car, light.GetComponent<Collider>()));
		// Another car's impostor stops it within 45 degrees of its heading, or at any angle
		// without vehiclePriorityByAngle; its own doesn't.
		Assert.False(Stops(car, car.GetComponentInChildren<GenericTrafficVehicleImpostor>().GetComponent<Collider>()));
		Collider other = cars[1].GetComponentInChildren<GenericTrafficVehicleImpostor>().GetComponent<Collider>();
		cars[1].transform.rotation = car.transform.rotation * Quaternion.Euler(0, 44, 0);
		Assert.True(Stops(car, other));
		cars[1].transform.rotation = car.transform.rotation * Quaternion.Euler(0, -46, 0);
		Assert.False(Stops(car, other));
		TrafficVehicleHandler.Singleton.vehiclePriorityByAngle = false;
		Assert.True(Stops(car, other));
		// It waits timeBeforeContinueInTheSpline, 1 s, after the last touch.
		Run(59);
		Assert.False(car.CanBeMovedBySpline);
		Run(2);
		Assert.True(car.CanBeMovedBySpline);
	}

	static bool Stops(CarTrafficVehicle car, Collider col)
	{
		car.canotBeMovedBySplineCounter = 0;
		car.OnTriggerStay(col);
		return !car.CanBeMovedBySpline;
	}

	// Only its kind is read: left inactive, it has no Awake and no physics.
	static Collider Marker<T>() where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		go.AddComponent<T>();
		return go.AddComponent<BoxCollider>();
	}

	[Fact]
	public void Scene_TouchedByTheParkedCarACarTurnsRealAndDrivesOn_OrDropsLoose()
	{
		List<CarTrafficVehicle> cars = Scene(240);
		Transform real = cars[1].transform.Find("Real");
		Assert.True(cars[1].GetRealActive());
		Assert.False(cars[1].transform.Find("Impostor").gameObject.activeSelf);
		Vector3 left = cars[1].transform.position;
		Run(60);
		// From the nearest point (20, 0) on toward the next, (20, 20); the impostor stays put.
		Near(new Vector3(20, 0, 11), real.position, 1);
		Near(Vector3.forward, real.forward);
		Assert.Equal(left, cars[1].transform.position);
		// Back in its pool and handed out again, the parked car's touch makes it real where its
		// impostor stands, not where its real car last drove.
		TrafficVehicleHandler.Singleton.WorkingDistance = 0;
		Run(2);
		Assert.False(cars[1].gameObject.activeSelf);
		TrafficVehicleHandler.Singleton.WorkingDistance = 60;
		Run(2);
		Assert.True(cars[1].GetRealActive());
		Near(cars[1].transform.position, real.position, 0.5f);

		Scene(0);
		GameObject.Find("Path").GetComponent<TrafficVehiclePath>().TrafficVehiclePrefabList[0].makeItRealAllowed = false;
		Run(300);
		CarTrafficVehicle car = Cars()[1];
		Transform body = RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(car.transform, "CarBody");
		Assert.False(car.GetRealActive());
		Assert.True(car.forceImpostorStoppedIfExists);
		Assert.False(body.GetComponent<Collider>().isTrigger);
		Assert.False(body.GetComponent<Rigidbody>().isKinematic);
		Assert.Equal(4, body.GetComponent<Rigidbody>().mass);
		Vector3 at = car.transform.position;
		Run(60);
		Assert.Equal(at, car.transform.position);
	}

	[Fact]
	public void Scene_LightGroupsCycleGreenOrangeRedTheInversedRedFirst()
	{
		Scene(1);
		ComplexTrafficLight a = Light("LightA"), b = Light("LightB");
		// The zone's 6 s and 2 s of orange, handed on by each group on its first frame.
		Assert.Equal(new[] { 6f, 6f, 2f }, new[] { a.timeInGreen, a.timeInRed, a.timeInOrange });
		Shows(a, 0, 1, 0, "5s");
		Shows(b, 1, 0, 0, "5s");
		Run(250);
		Shows(a, 1, 0.5f, 0, "1s");
		Assert.True(a.GetRed());
		Run(119);
		Shows(a, 1, 0, 0, "5s");
		Shows(b, 0, 1, 0, "5s");
		// Orange is kept at least 1 s shorter than green.
		a.timeInOrange = 9;
		Run(360);
		Assert.Equal(5, a.timeInOrange);
	}

	static void Shows(ComplexTrafficLight light, float r, float g, float b, string text)
	{
		Color c = light.GetComponent<Renderer>().sharedMaterial.color;
		Assert.Equal(new[] { r, g, b, 0.9f }, new[] { c.r, c.g, c.b, c.a });
		Assert.Equal(text, light.GetComponentInChildren<TextMesh>().text);
	}

	[Fact]
	public void GenericObjects_RegisterAtStartAndAnswerTheirWorkingDistance()
	{
		Scene(1);
		TrafficVehicleHandler handler = TrafficVehicleHandler.Singleton;
		// The four cars and the two lights.
		Assert.Equal(6, handler.genericObjectList.Count);
		GenericObject o = handler.genericObjectList[0];
		handler.carsWorkingDistance = 80;
		Assert.Equal(80, o.GetWorkingDistance());
		o.manualWorkingDistance = 30;
		Assert.Equal(30, o.GetWorkingDistance());
		handler.forceCarsWorkingDistance = true;
		Assert.Equal(80, o.GetWorkingDistance());
		o.temporalInfiniteWorkingDistance = true;
		Assert.Equal(999999, o.GetWorkingDistance());
		Assert.Equal(80, o.GetWorkingDistance());
		Object.DestroyImmediate(handler.gameObject);
		Assert.Equal(30, o.GetWorkingDistance());
	}

	[Fact]
	public void Scene_ShadowsOffAndFacadesTakeARandomMaterialHalfMirrored()
	{
		Scene(0);
		Assert.All(GameObject.Find("Buildings").GetComponentsInChildren<Renderer>(), r => Assert.Equal(ShadowCastingMode.Off, r.shadowCastingMode));
		Assert.All(GameObject.Find("Trees").GetComponentsInChildren<Renderer>(), r => Assert.False(r.receiveShadows));
		List<Material> list = GameObject.Find("Facade0").GetComponent<MaterialRandomizer>().materialList;
		Assert.Contains("NOTE -> perhaps some work is not finished", Debug.Messages);
		HashSet<Material> taken = new HashSet<Material>();
		int mirrored = 0;
		for (int i = 0; i < 200; i++)
		{
			GameObject go = scene.Make("Facade", null, Vector3.zero);
			go.AddComponent<MeshRenderer>();
			go.AddComponent<MaterialRandomizer>().materialList = list;
			go.SetActive(true);
			taken.Add(go.GetComponent<Renderer>().sharedMaterial);
			if (go.transform.localScale.x < 0) mirrored++;
		}
		Assert.Equal(list.ToHashSet(), taken);
		Assert.InRange(mirrored, 70, 130);
	}

	// A path alone with a handler and a camera; set runs before its Start.
	static TrafficVehiclePath Lone(Vector3[] points, bool closed, System.Action<TrafficVehiclePath> set)
	{
		Host.Reset();
		scene = new TrafficScene();
		scene.Make("Handler", null, Vector3.zero).AddComponent<TrafficVehicleHandler>().gameObject.SetActive(true);
		GameObject cam = scene.Make("Camera", null, Vector3.zero);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.SetActive(true);
		TrafficVehiclePath path = scene.Path("Path", points, closed, scene.CarPrefab());
		path.pathVehicledensity = 2;
		set(path);
		path.gameObject.SetActive(true);
		Run(1);
		return path;
	}

	static Vector3[] Square = { new Vector3(-20, 1.5f, -20), new Vector3(20, 1.5f, -20), new Vector3(20, 1.5f, 20), new Vector3(-20, 1.5f, 20) };

	[Fact]
	public void Path_StepAndDistancePointsOpenPathsCentroidAndRebuild()
	{
		// Every 4 along each side, its start left out; the speed scales by their count / 200.
		Lone(Square, true, p => { p.createDistanceBasedPoints = true; p.showDebugStepPoints = true; });
		Transform points = GameObject.Find("Path_StepSpline").transform;
		Assert.Equal(40, points.childCount);
		Near(new Vector3(-16, 1.5f, -20), points.GetChild(0).position);
		Run(180);
		Assert.Equal(10, Cars()[0].actualImpostorSpeed, 3);

		// The curve sampled each 1/100 of its length, a point per whole-unit cell.
		Lone(Square, true, p => { p.useStepSplinePoints = true; p.showDebugStepPoints = true; });
		int count = GameObject.Find("Path_StepSpline").transform.childCount;
		Assert.InRange(count, 90, 101);
		Run(180);
		Assert.Equal(50f * count / 200, Cars()[0].actualImpostorSpeed, 3);

		// Open: the walk starts where the reverse neighbours are farthest apart, the second
		// point; at the end a car jumps back to the start.
		Lone(new[] { new Vector3(0, 1.5f, 0), new Vector3(20, 1.5f, 0), new Vector3(40, 1.5f, 0) }, false, p => { });
		List<CarTrafficVehicle> cars = Cars();
		Near(new Vector3(20, 0, 0), cars[0].transform.position, 0.5f);
		Near(new Vector3(30, 0, 0), cars[1].transform.position, 0.5f);
		Run(180);
		Assert.InRange(cars[1].transform.position.x, 20, 30);

		// The pivot goes to the points' centroid, the points staying; a rebuild keeps the slots.
		TrafficVehiclePath path = Lone(Square, true, p => p.transform.position = new Vector3(5, 0, 5));
		Vector3 corner = path.transform.GetChild(0).position;
		path.CalculateCentroid();
		Near(new Vector3(5, 1.5f, 5), path.transform.position);
		Near(corner, path.transform.GetChild(0).position);
		Run(60);
		Vector3 at = Cars()[0].transform.position;
		path.CreatePathSpline(false);
		Near(at, Cars()[0].transform.position, 0.5f);
		Assert.Equal(2, GameObject.Find("Path_debug").transform.childCount);

		// A rebuild passes over a missing point, and the walk ends where its links turn back
		// into a cycle that leaves out the start.
		path.NormalTrafficVehiclePathPointList[1] = null;
		path.CreatePathSpline(false);
		Assert.Contains("Path has some problem with the LinkedNormalPathPointReverse A for 0", Debug.Messages);
		Vector3[] tail = { Square[0], Square[1], Square[2], Square[3], new Vector3(-20, 1.5f, -80) };
		Lone(tail, true, p => p.transform.GetChild(3).GetComponent<TrafficVehiclePathPoint>().LinkedNormalPathPoint = p.transform.GetChild(1).GetComponent<TrafficVehiclePathPoint>());
		Assert.Equal(2, Cars().Count);
	}

	[Fact]
	public void Pool_GivesItsPathsAFreeCarOrANewOne()
	{
		TrafficVehiclePath path = Lone(Square, true, p => { });
		GenericTrafficVehiclePool pool = new GenericTrafficVehiclePool(path.TrafficVehiclePrefabList[0]);
		Assert.Null(pool.GetFreeGenericTrafficVehiclePool(path, false));
		pool.AddLinkedTrafficVehiclePath(path);
		GenericTrafficVehicle a = pool.GetFreeGenericTrafficVehiclePool(path, false);
		Assert.Same(a, pool.GetFreeGenericTrafficVehiclePool(path, false));
		a.gameObject.SetActive(true);
		GenericTrafficVehicle b = pool.GetFreeGenericTrafficVehiclePool(path, false);
		Assert.NotSame(a, b);
		a.gameObject.SetActive(false);
		Assert.Same(a, pool.GetFreeGenericTrafficVehiclePool(path, false));

		// Another path of the same prefab going leaves the shared pool serving this one.
		GameObject other = scene.Path("Other", Square, true, path.TrafficVehiclePrefabList[0]).gameObject;
		other.SetActive(true);
		Run(1);
		Object.Destroy(other);
		Run(1);
		Assert.NotNull(path.GetFreeGenericTrafficVehiclePool(false));
	}
}

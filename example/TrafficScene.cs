// The `traffic` scene: what a traffic level holds, built in code: a road under a closed path of
// linked points, a first-person player whose camera is the main one, the traffic handler, a car
// prefab, a zone of two light groups on the path, a parked driven car beside it, and buildings,
// trees and facades with the shadow and material scripts.
using System.Collections.Generic;
using System.Linq;
using RALNEVAN.Characters.FirstPerson;
using RALNEVAN.FTS;
using RALNEVAN.OneClickCarCreator;
using UnityEngine;

public class TrafficScene : ExampleScene
{
	public override string Name { get { return "traffic"; } }

	bool firstReport;
	List<GameObject> roots = new List<GameObject>();
	GameObject player, buildings, trees;
	List<GameObject> facades = new List<GameObject>();
	List<ComplexTrafficLight> lights = new List<ComplexTrafficLight>();

	/// <summary>An inactive object, so its inspector values are in place before its Awake.</summary>
	public GameObject Make(string name, Transform parent, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		if (parent) go.transform.parent = parent;
		go.transform.localPosition = localPosition;
		if (parent) go.SetActive(true);
		else roots.Add(go);
		return go;
	}

	public static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>The car prefab: an inactive root with a kinematic body (so the Real car's touches
	/// reach it), the Real car with its controller, the Impostor (its trigger reaches 6 back, so a
	/// car behind touches it) with the CarBody and four turning wheels.</summary>
	public CarTrafficVehicle CarPrefab()
	{
		GameObject car = Make("Car", null, new Vector3(0, -100, 0));
		roots.Remove(car);
		car.AddComponent<Rigidbody>().isKinematic = true;
		CarTrafficVehicle vehicle = car.AddComponent<CarTrafficVehicle>();
		GameObject real = Make("Real", car.transform, Vector3.zero);
		Box(real, new Vector3(0, 0.75f, 0), new Vector3(2, 1.5f, 4), false);
		real.AddComponent<CarController>();
		GameObject impostor = Make("Impostor", car.transform, Vector3.zero);
		Box(impostor, new Vector3(0, 0.75f, -2), new Vector3(2, 1.5f, 8), true);
		impostor.AddComponent<Rigidbody>().isKinematic = true;
		impostor.AddComponent<GenericTrafficVehicleImpostor>();
		GameObject body = Make("CarBody", impostor.transform, Vector3.zero);
		Box(body, new Vector3(0, 0.75f, 0), new Vector3(1.8f, 1.5f, 4), true);
		body.AddComponent<MeshRenderer>();
		for (int i = 0; i < 4; i++)
		{
			GameObject wheel = Make("Wheel" + i, body.transform, new Vector3(i % 2 == 0 ? -0.9f : 0.9f, 0.4f, i < 2 ? 1.3f : -1.3f));
			wheel.AddComponent<CarTrafficVehicleWheelsRotator>().forward = i < 2;
		}
		return vehicle;
	}

	/// <summary>A path of the given points, each linked to the next (the last to the first when
	/// closed), with a trigger a car touches on its way.</summary>
	public TrafficVehiclePath Path(string name, Vector3[] points, bool closed, GenericTrafficVehicle prefab)
	{
		GameObject go = Make(name, null, Vector3.zero);
		List<TrafficVehiclePathPoint> list = new List<TrafficVehiclePathPoint>();
		for (int i = 0; i < points.Length; i++)
		{
			GameObject p = Make("Point" + i, go.transform, points[i]);
			Box(p, Vector3.zero, new Vector3(3, 4, 3), true);
			list.Add(p.AddComponent<TrafficVehiclePathPoint>());
		}
		for (int i = 0; i < list.Count; i++)
			if (closed || i < list.Count - 1) list[i].LinkedNormalPathPoint = list[(i + 1) % list.Count];
		TrafficVehiclePath path = go.AddComponent<TrafficVehiclePath>();
		path.closedPath = closed;
		path.TrafficVehiclePrefabList.Add(prefab);
		return path;
	}

	public ComplexTrafficLight Light(string name, Transform group, Vector3 position)
	{
		GameObject go = Make(name, group, position);
		go.AddComponent<MeshRenderer>();
		Box(go, Vector3.zero, new Vector3(1, 4, 6), true);
		Make("TimeText", go.transform, Vector3.up * 3).AddComponent<TextMesh>();
		return go.AddComponent<ComplexTrafficLight>();
	}

	public override void Build()
	{
		firstReport = true;
		roots.Clear();
		facades.Clear();
		lights.Clear();
		GameObject road = Make("Road", null, new Vector3(0, -0.5f, 0));
		Box(road, Vector3.zero, new Vector3(100, 1, 100), false);
		road.AddComponent<TrafficPathRoad>();

		// The first-person player south of the loop, its camera the main one: the cars work within
		// 60 of it, and stop when it steps onto their lane.
		player = Make("Player", null, new Vector3(-10, 1, -27));
		player.AddComponent<CharacterController>();
		GameObject cam = Make("PlayerCamera", player.transform, new Vector3(0, 0.8f, 0));
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		player.AddComponent<RALNEVANFirstPersonController>();
		Make("TrafficVehicleHandler", null, Vector3.zero).AddComponent<TrafficVehicleHandler>().WorkingDistance = 60;

		// A square loop of 40, the spline 1.5 above the road, corners and mid-sides.
		Vector3[] square = new Vector3[8];
		for (int i = 0; i < 8; i++)
			square[i] = new Vector3(new[] { -20, 0, 20, 20, 20, 0, -20, -20 }[i], 1.5f, new[] { -20, -20, -20, 0, 20, 20, 20, 0 }[i]);
		Path("Path", square, true, CarPrefab());

		GameObject zone = Make("LightsZone", null, Vector3.zero);
		ComplexTrafficLightsZone lightsZone = zone.AddComponent<ComplexTrafficLightsZone>();
		lightsZone.synchronizationTime = 6;
		lightsZone.timeInOrange = 2;
		GameObject groupA = Make("GroupA", zone.transform, Vector3.zero);
		groupA.AddComponent<ComplexTrafficLightsGroup>();
		lights.Add(Light("LightA", groupA.transform, new Vector3(0, 1.5f, -20)));
		GameObject groupB = Make("GroupB", zone.transform, Vector3.zero);
		groupB.AddComponent<ComplexTrafficLightsGroup>().inversed = true;
		lights.Add(Light("LightB", groupB.transform, new Vector3(0, 1.5f, 20)));

		GameObject driven = Make("DrivenCar", null, new Vector3(21.5f, 0, 0));
		Box(driven, new Vector3(0, 0.75f, 0), new Vector3(2, 1.5f, 4), false);
		driven.AddComponent<CarController>();

		buildings = Make("Buildings", null, new Vector3(40, 0, 0));
		trees = Make("Trees", null, new Vector3(-40, 0, 0));
		for (int i = 0; i < 2; i++)
		{
			Make("House" + i, buildings.transform, new Vector3(0, 0, 10 * i)).AddComponent<MeshRenderer>();
			Make("Tree" + i, trees.transform, new Vector3(0, 0, 10 * i)).AddComponent<MeshRenderer>();
		}
		buildings.AddComponent<DisableCastShadowsForAllInside>();
		trees.AddComponent<DisableReceiveShadowsForAllInside>();
		List<Material> materials = new[] { "Brick", "Glass", "Stone" }.Select(n => new Material { name = n }).ToList();
		for (int i = 0; i < 5; i++)
		{
			GameObject facade = Make("Facade" + i, null, new Vector3(10 * i, 0, 40));
			facade.AddComponent<MeshRenderer>();
			facades.Add(facade);
			// The last facade's list was left empty.
			if (i < 4) facade.AddComponent<MaterialRandomizer>().materialList = materials;
			else facade.AddComponent<MaterialRandomizer>();
		}

		foreach (GameObject root in roots) root.SetActive(true);
	}

	public override string Report()
	{
		string line = "";
		if (firstReport)
		{
			firstReport = false;
			line += "shadows: Buildings cast=" + string.Join(",", buildings.GetComponentsInChildren<Renderer>().Select(r => r.shadowCastingMode)) +
				" Trees receive=" + string.Join(",", trees.GetComponentsInChildren<Renderer>().Select(r => r.receiveShadows)) + " facades:";
			for (int i = 0; i < 5; i++)
			{
				GameObject facade = facades[i];
				Material m = facade.GetComponent<Renderer>().sharedMaterial;
				line += " " + (m ? m.name : "none") + (facade.transform.localScale.x < 0 ? "(mirrored)" : "");
			}
			line += " | ";
		}
		TrafficVehicleHandler handler = TrafficVehicleHandler.Singleton;
		line += "player " + LowpolyScene.F(player.transform.position) + " objects=" + handler.genericObjectList.Count;
		foreach (CarTrafficVehicle car in handler.genericObjectList.OfType<CarTrafficVehicle>())
		{
			if (!car.gameObject.activeSelf) { line += " | off"; continue; }
			if (car.GetRealActive())
				line += " | real " + LowpolyScene.F(car.transform.Find("Real").position);
			else
				line += " | " + LowpolyScene.F(car.transform.position) + " v=" + LowpolyScene.F(car.actualImpostorSpeed) + " wheel=" + LowpolyScene.F(car.GetComponentInChildren<CarTrafficVehicleWheelsRotator>().transform.localEulerAngles.x) + (car.CanBeMovedBySpline ? "" : " stop");
		}
		foreach (ComplexTrafficLight light in lights)
		{
			Material m = light.GetComponent<Renderer>().sharedMaterial;
			Color c = m ? m.color : Color.black;
			string colour = c.g > 0.9f ? "green" : c.g > 0.4f ? "orange" : c.r > 0.9f ? "red" : "off";
			line += " | " + light.name + " " + colour + " " + light.transform.Find("TimeText").GetComponent<TextMesh>().text;
		}
		return line;
	}
}

// The `loader` scene (build index 0): the SceneConnector, kept over every load, with its camera and
// its loading screen; it loads the menu (index 1) behind a fade. Connector() prints what it shows.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using RALNEVAN.OneClickWeaponCreator;

public class LoaderScene : ExampleScene
{
	public override string Name { get { return "loader"; } }
	public override int BuildIndex { get { return 0; } }

	public override void Build()
	{
		GameObject connector = new GameObject("SceneConnector");
		FpsScene.Child(connector.transform, "SceneConnectorCamera", typeof(Camera));
		Transform canvas = FpsScene.Child(connector.transform, "LoadingCanvas", typeof(Canvas)).transform;
		FpsScene.Child(canvas, "LoadingBG", typeof(Image), typeof(Fadeable)).GetComponent<Fadeable>().fading = 0;
		connector.AddComponent<SceneConnector>();
	}

	public override string Report() { return "loader" + Connector(); }

	public static string Connector()
	{
		if (!SceneConnector.Singleton) return "";
		Transform bg = BasicFunctions.GetTransformInChildsByName(SceneConnector.Singleton.transform, "LoadingBG");
		return " | connector scene=" + SceneManager.GetActiveScene().name + " LoadingBG=" + (bg.gameObject.activeSelf ? LowpolyScene.F(bg.GetComponent<Fadeable>().fading) : "hidden") +
			(GameObject.Find("SceneConnectorCamera") ? " camera" : "");
	}
}

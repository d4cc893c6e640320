// The start: does the host's part for one small level on the engine stand-in. It builds the level as a scene
// would hold it, plays one tap and prints what the character did. No game logic lives here.
using System;
using System.Globalization;
using UnityEngine;

static class Program {
	static int Main(string[] args) {
		var camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0f, 0f, -10f);
		camera.AddComponent<Camera>();
		camera.AddComponent<MainCamera>();
		new GameObject("Game Controller").AddComponent<GameController>();

		var lower = Hill("Lower hill", new Vector3(-8f, -3f, 0f), new Vector3(0f, -1f, 0f), new Vector3(8f, 1f, 0f));
		var upper = Hill("Upper hill", new Vector3(-8f, 1f, 0f), new Vector3(0f, -1f, 0f), new Vector3(8f, -3f, 0f));

		// The character stands on the lower hill, near its left end.
		var body = new GameObject("Character");
		body.tag = "Character";
		body.SetActive(false);
		var character = body.AddComponent<Character>();
		body.AddComponent<RouteFinder>();
		character.Spline = lower;
		character.Parameter = 0.1f;
		body.SetActive(true);

		// A tap on the far end of the upper hill, unless the arguments give a screen point.
		Vector2 tap = Camera.main.WorldToScreenPoint(upper.GetPositionOnSpline(0.9f));
		if (args.Length >= 2) {
			tap = new Vector2(float.Parse(args[0], CultureInfo.InvariantCulture), float.Parse(args[1], CultureInfo.InvariantCulture));
		}
		EngineHost.Step();

		character.switched.AddListener(() => Console.WriteLine("switched to " + character.Spline.name + " at " + character.Position));
		character.targetReached.AddListener(() => Console.WriteLine("arrived on " + character.Spline.name + " at " + character.Position));
		character.cantReach.AddListener(() => Console.WriteLine("can't reach the tapped point"));

		Console.WriteLine("tap at " + tap + ", character on " + character.Spline.name + " at " + character.Position);
		if (!character.MoveTo(tap)) {
			Console.WriteLine("no route found to " + tap);
			return 0;
		}
		foreach (var waypoint in character.navigator.route) {
			Console.WriteLine("route: " + waypoint.Spline.name + " at " + waypoint.Position);
		}
		bool arrived = EngineHost.RunUntil(() => !character.moving, 60f);
		Console.WriteLine(arrived ? "stopped moving" : "still moving after 60 s");
		return 0;
	}

	static Spline Hill(string name, params Vector3[] points) {
		var hill = new GameObject(name);
		hill.SetActive(false);
		var spline = hill.AddComponent<Spline>();
		for (int i = 0; i < points.Length; i++) {
			var node = new GameObject("Node " + i).AddComponent<SplineNode>();
			node.transform.SetParent(hill.transform);
			node.Position = points[i];
		}
		hill.AddComponent<SplineIntersector>();
		hill.SetActive(true);
		return spline;
	}
}

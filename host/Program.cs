// The start: a console program that plays the Unity player's part. It boots the start scene,
// runs frames and reads commands from standard input, one a line (see README.md).
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Program
{
	public static int Main (string[] args)
	{
		Player.Boot ();
		string line;
		bool any = false;
		while (!Engine.HasQuit && (line = Console.In.ReadLine ()) != null) {
			any = true;
			if (line.Trim ().Length > 0) {
				Console.WriteLine ("> " + line.Trim ());
				Command (line);
			}
		}
		if (!any) {
			Wait (3);
		}
		Engine.Quit ();
		return 0;
	}

	// One input command, as the player gives it (tests call this too).
	public static void Command (string line)
	{
		string[] c = line.Trim ().Split (' ');
		switch (c [0]) {
		case "wait":
			Wait (float.Parse (c [1], System.Globalization.CultureInfo.InvariantCulture));
			break;
		case "tap":
			Input.PointerDown (Point (c, 1));
			Input.PointerUp (Point (c, 1));
			Frames ();
			break;
		case "drag":
			Vector2 from = Point (c, 1), to = Point (c, 3);
			Input.PointerDown (from);
			for (int i = 1; i <= 10; i++) {
				Input.PointerMove (Vector2.Lerp (from, to, i / 10f));
			}
			Input.PointerUp (to);
			Frames ();
			break;
		case "click":
			string path = string.Join (" ", c, 1, c.Length - 1);
			if (!EventSystem.Click (GameObject.Find (path))) {
				Console.WriteLine ("nothing to click at " + path);
			}
			Frames ();
			break;
		case "key":
			Input.PressKey ((KeyCode)Enum.Parse (typeof(KeyCode), c [1]));
			Frames ();
			break;
		case "net":
			Servers.StandIns.Online = c [1] == "on";
			break;
		case "show":
			Console.Write (Engine.Show ());
			break;
		default:
			Console.WriteLine ("unknown command " + c [0]);
			break;
		}
	}

	private static Vector2 Point (string[] c, int at)
	{
		return new Vector2 (float.Parse (c [at], System.Globalization.CultureInfo.InvariantCulture), float.Parse (c [at + 1], System.Globalization.CultureInfo.InvariantCulture));
	}

	// Frames at the pace of real time, as on a device: the game also reads the wall clock (double
	// taps, tap debouncing).
	private static void Wait (float seconds)
	{
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew ();
		for (int frame = 1; frame * Engine.FrameTime <= seconds + 0.001f && !Engine.HasQuit; frame++) {
			Engine.Step (Engine.FrameTime);
			int ahead = (int)(frame * Engine.FrameTime * 1000 - clock.ElapsedMilliseconds);
			if (ahead > 0) {
				System.Threading.Thread.Sleep (ahead);
			}
		}
	}

	// Runs frames until the queued input is consumed, and one more.
	private static void Frames ()
	{
		do {
			Engine.Step (Engine.FrameTime);
		} while (Input.Pending && !Engine.HasQuit);
		Engine.Step (Engine.FrameTime);
	}
}

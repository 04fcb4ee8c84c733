// Stand-in only: the screen output. Prints the active hierarchy under each root with what a
// person needs to see: texts, sprite names, animator parameters, buttons, and where to tap.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine
{
	public static partial class Engine
	{
		public static string Show ()
		{
			StringBuilder sb = new StringBuilder ();
			sb.AppendLine (string.Format (CultureInfo.InvariantCulture, "== screen {0}x{1}, time {2:F2}", Screen.width, Screen.height, Time.time));
			Camera cam = Camera.main;
			foreach (GameObject go in AllSceneObjects ()) {
				if (!go.activeInHierarchy) {
					continue;
				}
				List<string> parts = new List<string> ();
				if (go.layer == LayerMask.NameToLayer ("Hidden")) {
					parts.Add ("[hidden]");
				}
				foreach (Component c in go.components) {
					Describe (c, cam, parts);
				}
				sb.AppendLine (go.transform.Path () + (parts.Count > 0 ? "  " + string.Join ("  ", parts) : ""));
			}
			return sb.ToString ();
		}

		private static void Describe (Component c, Camera cam, List<string> parts)
		{
			if (c is Text) {
				parts.Add ("\"" + (((Text)c).text ?? "").Replace ("\n", "\\n") + "\"");
			} else if (c is TextMesh) {
				parts.Add ("\"" + ((TextMesh)c).text.Replace ("\n", "\\n") + "\"");
			} else if (c is Image && ((Image)c).enabled && ((Image)c).sprite != null) {
				parts.Add ("image " + ((Image)c).sprite.name);
			} else if (c is SpriteRenderer && ((SpriteRenderer)c).enabled && ((SpriteRenderer)c).sprite != null) {
				parts.Add ("sprite " + ((SpriteRenderer)c).sprite.name);
			} else if (c is Button) {
				parts.Add (((Button)c).interactable ? "[button]" : "[button disabled]");
			} else if (c is Toggle) {
				parts.Add (((Toggle)c).isOn ? "[toggle on]" : "[toggle off]");
			} else if (c is Animator && ((Animator)c).Describe ().Length > 0) {
				parts.Add ("anim{" + ((Animator)c).Describe () + "}");
			} else if (c is AudioSource && ((AudioSource)c).isPlaying) {
				parts.Add ("playing " + ((AudioSource)c).clip.name);
			} else if (c is Collider2D && ((Collider2D)c).enabled && cam != null && c.transform.lossyScale.x != 0) {
				Vector3 p = cam.WorldToScreenPoint (((Collider2D)c).Center);
				parts.Add (string.Format (CultureInfo.InvariantCulture, "tap {0:F0} {1:F0}", p.x, p.y));
			}
		}
	}
}

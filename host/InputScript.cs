using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host {
	/// <summary>
	/// A small line format of what a player and physics do, frame by frame ('#' starts a comment, "..." quotes):
	///   wait N                    run N frames
	///   waitscene NAME [MAX]      run frames until NAME is the active scene (at most MAX, default 1800)
	///   waitload NAME [MAX]       run frames until NAME loads anew (a replay of the active scene too)
	///   press P ACTION / release P ACTION / tap P ACTION (press, release after one frame)   Rewired player P
	///   axis P ACTION VALUE [B]   e.g. axis 0 "Move Horizontal" 1; with B, VALUE is along B's mirrored x (a room's way)
	///   connect P [N]             N controllers (default 1) plugged in for Rewired player P
	///   keydown KEY / keyup KEY / key KEY (down, up after one frame)   UnityEngine.KeyCode names
	///   enter A B / exit A B / stay A B    A's collider enters/leaves/stays in B's trigger (both get the message)
	///   collide A B / uncollide A B         A's collider hits/leaves B's (both get OnCollision*2D)
	///   pos A X Y [B]             puts A at world X, Y, or at X, Y in B's space (physics is not simulated)
	///   click A / slider A V / toggle A on|off / dropdown A I    UI element A is used (its OnUse)
	///   echo TEXT / print state / show A (its place, components)
	/// Object paths: "a/b/c" is an active object named a (a clone "a(Clone)" too) and its children; "name#2" the
	/// second such object; "playerN" the active Player with Rewired id N; "roomN" the level's N-th room as spawned (room0 the
	/// start, room-1 the finish).
	/// </summary>
	public class InputScript {
		readonly List<(int line, string[] words)> steps = new List<(int, string[])>();
		readonly List<Action> afterNextFrame = new List<Action>();
		public TextWriter Out = Console.Out;

		public static InputScript Load (string path) {
			return Parse(File.ReadAllText(path));
		}

		public static InputScript Parse (string text) {
			InputScript s = new InputScript();
			string[] lines = text.Split('\n');
			for (int i = 0; i < lines.Length; i++) {
				string[] w = Words(lines[i]);
				if (w.Length > 0) s.steps.Add((i + 1, w));
			}
			return s;
		}

		static string[] Words (string line) {
			List<string> w = new List<string>();
			int i = 0;
			while (i < line.Length) {
				char c = line[i];
				if (c == '#') break;
				if (char.IsWhiteSpace(c)) { i++; continue; }
				int start;
				if (c == '"') {
					start = ++i;
					while (i < line.Length && line[i] != '"') i++;
					w.Add(line.Substring(start, i - start));
					i++;
				} else {
					start = i;
					while (i < line.Length && !char.IsWhiteSpace(line[i])) i++;
					w.Add(line.Substring(start, i - start));
				}
			}
			return w.ToArray();
		}

		public void Run () {
			foreach (var (line, w) in steps) {
				try {
					Do(w);
				} catch (Exception e) when (!(e is ScriptError)) {
					Out.WriteLine("! line " + line + " (" + string.Join(" ", w) + "): " + e);
				} catch (ScriptError e) {
					Out.WriteLine("! line " + line + " (" + string.Join(" ", w) + "): " + e.Message);
				}
			}
		}

		class ScriptError : Exception {
			public ScriptError (string m) : base(m) { }
		}

		public void Frames (int n) {
			for (int i = 0; i < n; i++) {
				PlayerLoop.Step(1);
				if (afterNextFrame.Count > 0) {
					Action[] a = afterNextFrame.ToArray();
					afterNextFrame.Clear();
					foreach (Action x in a) x();
				}
			}
		}

		public void Do (params string[] w) {
			switch (w[0]) {
				case "wait": Frames(Int(w[1])); break;
				case "waitscene": {
					int max = w.Length > 2 ? Int(w[2]) : 1800, n = 0;
					while (SceneManager.GetActiveScene().name != w[1] && n++ < max) Frames(1);
					if (SceneManager.GetActiveScene().name != w[1]) throw new ScriptError("scene " + w[1] + " not reached after " + max + " frames");
					break;
				}
				case "waitload": {
					int max = w.Length > 2 ? Int(w[2]) : 1800, n = 0;
					bool loaded = false;
					UnityEngine.Events.UnityAction<Scene, LoadSceneMode> seen = (sc, m) => loaded |= sc.name == w[1];
					SceneManager.sceneLoaded += seen;
					while (!loaded && n++ < max) Frames(1);
					SceneManager.sceneLoaded -= seen;
					if (!loaded) throw new ScriptError("no load of " + w[1] + " after " + max + " frames");
					break;
				}
				case "press": Rw(w[1]).Press(w[2]); break;
				case "release": Rw(w[1]).Release(w[2]); break;
				case "tap": {
					Rewired.Player p = Rw(w[1]);
					p.Press(w[2]);
					afterNextFrame.Add(() => p.Release(w[2]));
					break;
				}
				case "axis": Rw(w[1]).SetAxis(w[2], Float(w[3]) * (w.Length > 4 ? Mathf.Sign(Find(w[4]).transform.lossyScale.x) : 1f)); break;
				case "connect": Rw(w[1]).controllers.joystickCount = w.Length > 2 ? Int(w[2]) : 1; break;
				case "keydown": Input.Press(Key(w[1])); break;
				case "keyup": Input.Release(Key(w[1])); break;
				case "key": {
					KeyCode k = Key(w[1]);
					Input.Press(k);
					afterNextFrame.Add(() => Input.Release(k));
					break;
				}
				case "enter": Contact("OnTriggerEnter2D", w[1], w[2], false); break;
				case "exit": Contact("OnTriggerExit2D", w[1], w[2], false); break;
				case "stay": Contact("OnTriggerStay2D", w[1], w[2], false); break;
				case "collide": Contact("OnCollisionEnter2D", w[1], w[2], true); break;
				case "uncollide": Contact("OnCollisionExit2D", w[1], w[2], true); break;
				case "pos": {
					Transform t = Find(w[1]).transform;
					Vector3 p = new Vector3(Float(w[2]), Float(w[3]), 0f);
					if (w.Length > 4) p = Find(w[4]).transform.TransformPoint(p);
					t.position = new Vector3(p.x, p.y, t.position.z);
					break;
				}
				case "click": Use(Find(w[1])); break;
				case "slider": {
					GameObject go = Find(w[1]);
					go.GetComponent<Slider>().value = Float(w[2]);
					Use(go);
					break;
				}
				case "toggle": {
					GameObject go = Find(w[1]);
					go.GetComponent<Toggle>().isOn = w[2] == "on";
					Use(go);
					break;
				}
				case "dropdown": {
					GameObject go = Find(w[1]);
					go.GetComponent<Dropdown>().value = Int(w[2]);
					Use(go);
					break;
				}
				case "show": {
					GameObject go = Find(w[1]);
					Out.WriteLine("# " + w[1] + (go.activeInHierarchy ? "" : " (inactive)") + " at " + go.transform.position
						+ (go.transform.eulerAngles.z != 0 ? " rot " + go.transform.eulerAngles.z.ToString("0") : "") + (go.transform.localScale != Vector3.one ? " scale " + go.transform.localScale : "") + ": "
						+ string.Join(", ", go.GetComponents<Component>().Select(c => c.GetType().Name + (c is Behaviour b && !b.enabled ? " (off)" : ""))));
					break;
				}
				case "echo": Out.WriteLine("# " + string.Join(" ", w.Skip(1))); break;
				case "print": State.Print(Out); break;
				default: throw new ScriptError("unknown command " + w[0]);
			}
		}

		static int Int (string s) {
			return int.Parse(s, CultureInfo.InvariantCulture);
		}

		static float Float (string s) {
			return float.Parse(s, CultureInfo.InvariantCulture);
		}

		static KeyCode Key (string s) {
			return (KeyCode)Enum.Parse(typeof(KeyCode), s);
		}

		static Rewired.Player Rw (string id) {
			return Rewired.ReInput.players.GetPlayer(Int(id));
		}

		static void Use (GameObject go) {
			OnUse u = go.GetComponent<OnUse>();
			if (u == null) throw new ScriptError(go.name + " has no UI action");
			u.Use();
		}

		/// <summary>Delivers a contact to both objects, each with the other's collider, as physics would.</summary>
		static void Contact (string message, string a, string b, bool collision) {
			GameObject ga = Find(a), gb = Find(b);
			Collider2D ca = ga.GetComponent<Collider2D>(), cb = gb.GetComponent<Collider2D>();
			if (ca == null || cb == null) throw new ScriptError((ca == null ? a : b) + " has no collider");
			if (collision) {
				gb.SendMessage(message, new Collision2D(ca));
				ga.SendMessage(message, new Collision2D(cb));
			} else {
				gb.SendMessage(message, ca);
				ga.SendMessage(message, cb);
			}
		}

		public static GameObject Find (string path) {
			string[] parts = path.Split('/');
			string first = parts[0];
			Transform t = null;
			if (first.StartsWith("player") && int.TryParse(first.Substring(6), out int id)) {
				Player p = UnityEngine.Object.FindObjectsOfType<Player>().FirstOrDefault(x => x.rewiredPlayerID == id);
				if (p != null) t = p.transform;
			} else if (first.StartsWith("room") && int.TryParse(first.Substring(4), out int k)) {
				RoomSpawner level = UnityEngine.Object.FindObjectOfType<RoomSpawner>();
				Room[] rooms = level != null ? level.GetComponentsInChildren<Room>() : new Room[0];
				if (k < 0) k += rooms.Length;
				if (k >= 0 && k < rooms.Length) t = rooms[k].transform;
			} else {
				int nth = 1, hash = first.IndexOf('#');
				if (hash > 0) {
					nth = Int(first.Substring(hash + 1));
					first = first.Substring(0, hash);
				}
				t = UnityEngine.Object.FindObjectsOfType<Transform>()
					.Where(x => x.name == first || x.name == first + "(Clone)").Skip(nth - 1).FirstOrDefault();
			}
			for (int i = 1; t != null && i < parts.Length; i++) t = t.Find(parts[i]) ?? t.Find(parts[i] + "(Clone)");
			if (t == null) throw new ScriptError("no object " + path);
			return t.gameObject;
		}
	}
}

// The host's session: starts the game at "Splash", runs the player loop and carries out the player's commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Wick.Host
{
	/// <summary>
	/// Commands arrive through Run one line at a time. Every command that changes input or scene
	/// then calls Engine.Step, so its effect is in place before the next command is read.
	/// </summary>
	public sealed class Game
	{
		const string FIRST_SCENE = "Splash";

		public Game(string dataFolder)
		{
			// The data folder is made absolute and created before prefs are reloaded.
			Application.DataPath = Path.GetFullPath(dataFolder);
			Directory.CreateDirectory(Application.DataPath);
			PlayerPrefs.Reload();
			Resources.Folder = Path.Combine(AppContext.BaseDirectory, "Resources");
			// A fixed seed makes UnityEngine.Random give the same sequence on every run, so the
			// same commands replay the same session.
			UnityEngine.Random.InitState(1);
			// This must come before Start: Scenes.Register installs the scene builder that
			// Engine.LoadScene looks names up through.
			Scenes.Register();
		}

		public void Start()
		{
			Engine.LoadScene(FIRST_SCENE);
			Engine.Step();
		}

		public void Wait(float seconds)
		{
			// The frame count is seconds divided by the frame time, rounded, and never below 1, so
			// "wait 0" still steps once.
			int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / Engine.FRAME_TIME));
			for (int i = 0; i < frames; i++)
			{
				Engine.Step();
			}
		}

		// One command; false when the session ends.
		public bool Run(string line)
		{
			// Null separators split on any whitespace, and RemoveEmptyEntries drops runs of it.
			// Blank lines and lines starting with # are skipped without an echo.
			string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
			{
				return true;
			}
			Console.WriteLine("> " + line.Trim());
			try
			{
				return Command(words);
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is MissingMethodException)
			{
				Console.WriteLine("host: " + e.Message);
				return true;
			}
		}

		bool Command(string[] w)
		{
			switch (w[0])
			{
			case "wait":
				Wait(Number(w[1]));
				break;
			// Press, step, release, step: the key is down for exactly one frame and up again
			// before the next command.
			case "key":
				Input.Press(Key(w[1]));
				Engine.Step();
				Input.Release(Key(w[1]));
				Engine.Step();
				break;
			case "hold":
				// "hold LeftShift+W 2" presses both keys, steps two seconds' worth of frames, then
				// releases them and steps once so the release is seen.
				foreach (string key in w[1].Split('+'))
				{
					Input.Press(Key(key));
				}
				Wait(Number(w[2]));
				foreach (string key in w[1].Split('+'))
				{
					Input.Release(Key(key));
				}
				Engine.Step();
				break;
			case "mouse":
				Input.MoveMouse(Number(w[1]), Number(w[2]));
				Engine.Step();
				break;
			case "axis":
				Input.SetAxis(w[1], Number(w[2]));
				Engine.Step();
				break;
			case "click":
				// Hovering first puts the pointer over the target, as a real click would.
				EventSystemInput.Hover(Find(w[1]));
				EventSystemInput.Click(Find(w[1]));
				Engine.Step();
				break;
			case "hover":
				EventSystemInput.Hover(Find(w[1]));
				Engine.Step();
				break;
			case "select":
				EventSystemInput.Select(Find(w[1]));
				Engine.Step();
				break;
			case "show":
				Console.WriteLine(Describe(Find(w[1])));
				break;
			case "load":
				LoadScene(w[1]);
				break;
			case "scene":
				Console.WriteLine("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
				break;
			case "prefs":
				foreach (KeyValuePair<string, object> pref in PlayerPrefs.All())
				{
					Console.WriteLine("pref " + pref.Key + " = " + Convert.ToString(pref.Value, CultureInfo.InvariantCulture));
				}
				break;
			case "sounds":
				foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
				{
					if (source.isPlaying && source.clip != null)
					{
						Console.WriteLine("sound " + source.clip.name + " on " + source.gameObject.name);
					}
				}
				break;
			case "save":
				PrintSave();
				break;
			case "play":
				// The player counts nights from 1, so "play 1" is level 0 and "play 6" the
				// epilogue. The cast truncates, so "play 2.7" also gives level 1.
				Play(global::SceneManager.LevelSeries.NORMAL, (int)Number(w[1]) - 1);
				break;
			case "prequel":
				Play(global::SceneManager.LevelSeries.PREQUEL, 0);
				break;
			case "call":
				// Every word after the object and the method name is an argument.
				Call(Find(w[1]), w[2], w.Skip(3).ToArray());
				break;
			case "quit":
				// False ends the read loop in Main.
				return false;
			default:
				Console.WriteLine("host: unknown command " + w[0]);
				break;
			}
			return true;
		}

		// What the game's buttons do to change scene: SceneManager.LoadScene with the LoadingScene of that scene's name.
		static void LoadScene(string name)
		{
			global::SceneManager.LoadingScene scene;
			// Only the names in LOADING_SCENES load here. "Splash" is registered as a scene but is
			// not among them.
			if (!LOADING_SCENES.TryGetValue(name, out scene))
			{
				throw new ArgumentException("no loading scene named " + name);
			}
			// Reported by Run as a host error instead of a null dereference.
			if (global::SceneManager.Instance == null)
			{
				throw new ArgumentException("no SceneManager to load " + name);
			}
			global::SceneManager.Instance.LoadScene(scene);
			Engine.Step();
		}

		static readonly Dictionary<string, global::SceneManager.LoadingScene> LOADING_SCENES = new Dictionary<string, global::SceneManager.LoadingScene>
		{
			{ "Menu", global::SceneManager.LoadingScene.MENU },
			{ "Main", global::SceneManager.LoadingScene.GAMEPLAY },
			{ "MainPrequel", global::SceneManager.LoadingScene.GAMEPLAY_PREQUEL },
			{ "WickButt", global::SceneManager.LoadingScene.WICKBUTT },
		};

		// The menu's Play for a player (as FELoop does it): the night (0 the first, 5 the epilogue) and its series selected, then the gameplay scene loaded.
		static void Play(global::SceneManager.LevelSeries series, int level)
		{
			global::SceneManager scenes = global::SceneManager.Instance;
			// Refused when there is no SceneManager, while a load is under way, or for a level
			// outside 0 to 5. The message adds 1 back to show the player's count.
			if (scenes == null || scenes.IsLoading || level < 0 || level > 5)
			{
				Console.WriteLine("host: can't play " + (level + 1) + " now");
				return;
			}
			// The series and level are selected before LoadScene is called.
			scenes.SelectedLevelSeries = series;
			scenes.SelectedLevel = level;
			scenes.LoadScene(series == global::SceneManager.LevelSeries.PREQUEL ? global::SceneManager.LoadingScene.GAMEPLAY_PREQUEL : global::SceneManager.LoadingScene.GAMEPLAY, level);
			Engine.Step();
		}

		// The binary save's data, a line a field (flag arrays as 0s and 1s).
		static void PrintSave()
		{
			object data = typeof(SaveGameController).GetField("m_SaveData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(SaveGameController.Instance);
			// GetFields() with no flags gives only public fields.
			foreach (FieldInfo field in data.GetType().GetFields())
			{
				object value = field.GetValue(data);
				string text = Convert.ToString(value, CultureInfo.InvariantCulture);
				// Flag arrays print bit by bit: true, false, true prints "101".
				if (value is System.Collections.BitArray)
				{
					text = "";
					foreach (bool bit in (System.Collections.BitArray)value)
					{
						text += bit ? "1" : "0";
					}
				}
				Console.WriteLine("save " + field.Name + " = " + text);
			}
		}

		static float Number(string word)
		{
			// Invariant culture, so "0.5" parses with a dot whatever the machine's locale.
			return float.Parse(word, CultureInfo.InvariantCulture);
		}

		static KeyCode Key(string word)
		{
			// Case-insensitive, so "space" and "Space" both give KeyCode.Space. Enum.Parse also
			// accepts a number.
			return (KeyCode)Enum.Parse(typeof(KeyCode), word, true);
		}

		// An object by name, or by its path of names from a root ("Parent/Child"): active ones first.
		public static GameObject Find(string name)
		{
			GameObject found = null;
			foreach (GameObject go in Engine.AllGameObjects())
			{
				string path = PathOf(go);
				// A name matches the whole path or a tail of it after a "/": "Text" and
				// "Button/Text" both match "Canvas/Button/Text", while "ext" does not.
				if (path == name || path.EndsWith("/" + name))
				{
					if (go.activeInHierarchy)
					{
						return go;
					}
					// The first active match is returned at once. Otherwise the first inactive
					// match in scan order is kept.
					found = found ?? go;
				}
			}
			if (found == null)
			{
				throw new ArgumentException("no object named " + name);
			}
			return found;
		}

		static string PathOf(GameObject go)
		{
			// Recursive from the root down, so a child of "Well" is "Well/WellArms".
			return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
		}

		public static string Describe(GameObject go)
		{
			List<string> parts = new List<string>();
			parts.Add(go.name + ": " + (go.activeInHierarchy ? "active" : "inactive"));
			TMPro.TMP_Text tmp = go.GetComponent<TMPro.TMP_Text>();
			UnityEngine.UI.Text text = go.GetComponent<UnityEngine.UI.Text>();
			// TextMeshPro text takes precedence over UI Text. "(hidden)" marks a disabled
			// TextMeshPro component.
			if (tmp != null)
			{
				parts.Add("text \"" + tmp.text + "\"" + (tmp.enabled ? "" : " (hidden)"));
			}
			else if (text != null)
			{
				parts.Add("text \"" + text.text + "\"");
			}
			Graphic graphic = go.GetComponent<Graphic>();
			if (graphic != null)
			{
				// "0.##" keeps at most two decimals: 0.333 prints "0.33" and 1 prints "1".
				parts.Add("alpha " + graphic.color.a.ToString("0.##", CultureInfo.InvariantCulture));
			}
			CanvasGroup group = go.GetComponent<CanvasGroup>();
			if (group != null)
			{
				parts.Add("group alpha " + group.alpha.ToString("0.##", CultureInfo.InvariantCulture));
			}
			Slider slider = go.GetComponent<Slider>();
			if (slider != null)
			{
				parts.Add("value " + slider.value.ToString("0.###", CultureInfo.InvariantCulture));
			}
			Toggle toggle = go.GetComponent<Toggle>();
			if (toggle != null)
			{
				parts.Add("on " + toggle.isOn);
			}
			Vector3 p = go.transform.position;
			parts.Add(string.Format(CultureInfo.InvariantCulture, "position ({0:0.##}, {1:0.##}, {2:0.##})", p.x, p.y, p.z));
			return string.Join(", ", parts);
		}

		// The editor's part: a public method of a component on the object, an argument naming another object passing its component of the parameter's type
		// (a Vector3 is written x,y,z).
		static void Call(GameObject go, string method, string[] args)
		{
			foreach (Component c in go.mComponents.ToArray())
			{
				// Components are tried in order. The first with a public instance method of that
				// name and exactly that many parameters is called, and if several overloads match,
				// the first reflection returns is used.
				MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
				if (m == null)
				{
					continue;
				}
				ParameterInfo[] ps = m.GetParameters();
				object[] values = new object[args.Length];
				for (int i = 0; i < args.Length; i++)
				{
					Type type = ps[i].ParameterType;
					if (typeof(Component).IsAssignableFrom(type))
					{
						// A component parameter gets the named object's component of that type, or
						// null if it has none.
						values[i] = Find(args[i]).GetComponent(type);
					}
					else if (type == typeof(GameObject))
					{
						values[i] = Find(args[i]);
					}
					else if (type.IsEnum)
					{
						values[i] = Enum.Parse(type, args[i], true);
					}
					else if (type == typeof(Vector3))
					{
						// "1,2,3" gives (1, 2, 3). Fewer than three parts throws
						// IndexOutOfRangeException, which Run reports.
						string[] xyz = args[i].Split(',');
						values[i] = new Vector3(Number(xyz[0]), Number(xyz[1]), Number(xyz[2]));
					}
					else
					{
						// Anything else goes through Convert.ChangeType, so "3" becomes an int and
						// "true" a bool.
						values[i] = Convert.ChangeType(args[i], type, CultureInfo.InvariantCulture);
					}
				}
				object result;
				try
				{
					result = m.Invoke(c, values);
				}
				catch (TargetInvocationException e)
				{
					// An exception thrown inside the called method is logged with the component as
					// context rather than printed as a host error.
					Debug.LogException(e.InnerException, c);
					return;
				}
				if (m.ReturnType != typeof(void))
				{
					Console.WriteLine(method + ": " + Format(result));
				}
				return;
			}
			Console.WriteLine("host: " + go.name + " has no method " + method);
		}

		static string Format(object result)
		{
			// Strings are enumerable too, so they are excluded. Two Transforms named A and B print
			// "A B". A null result prints an empty string.
			if (result is System.Collections.IEnumerable && !(result is string))
			{
				List<string> items = new List<string>();
				foreach (object item in (System.Collections.IEnumerable)result)
				{
					items.Add(item is UnityEngine.Object ? ((UnityEngine.Object)item).name : Convert.ToString(item, CultureInfo.InvariantCulture));
				}
				return string.Join(" ", items);
			}
			return Convert.ToString(result, CultureInfo.InvariantCulture);
		}
	}
}

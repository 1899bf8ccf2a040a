// The host's scene-building helpers: objects, components, the inspector's field values, UI widgets and blank placeholder assets (there is no art here).
using System;
using System.Collections.Generic;
using System.Reflection;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Wick.Host
{
	/// <summary>
	/// Nothing here keeps state between calls. Objects are made through Obj, and most helpers that
	/// add components go through Add, so each such component gets blank assets for its empty asset
	/// fields before the caller sets anything.
	/// </summary>
	public static class Build
	{
		/// <summary>
		/// Instance fields of any visibility. Set and Placeholders add DeclaredOnly and climb the
		/// base types themselves, because a private field declared on a base class is not returned
		/// through the derived type.
		/// </summary>
		const BindingFlags FIELDS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>
		/// The parent is set before localPosition is zeroed, so a child sits at its parent's
		/// origin. Without a parent the new object stays at the world origin. Activity is applied
		/// last.
		/// </summary>
		public static GameObject Obj(string name, GameObject parent = null, bool active = true)
		{
			GameObject go = new GameObject(name);
			if (parent != null)
			{
				go.transform.SetParent(parent.transform);
				go.transform.localPosition = Vector3.zero;
			}
			go.SetActive(active);
			return go;
		}

		/// <summary>
		/// Always active. The world position given replaces the zero local offset Obj set, so the
		/// placement is absolute whatever the parent's position.
		/// </summary>
		public static GameObject Obj(string name, GameObject parent, Vector3 position)
		{
			GameObject go = Obj(name, parent);
			go.transform.position = position;
			return go;
		}

		// A component with its blank assets filled in, as a scene's would have them.
		public static T Add<T>(GameObject go) where T : Component
		{
			T c = go.AddComponent<T>();
			// This runs after AddComponent, so only fields still null after the component's own
			// initialisers get blanks, and values they set are kept.
			Placeholders(c);
			return c;
		}

		public static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component
		{
			return Add<T>(Obj(name, parent, active));
		}

		// An inspector field, public or [SerializeField] private.
		public static void Set(object target, string field, object value)
		{
			// Walks from the most derived type upward. The first type declaring the name wins, so
			// a derived field shadows a base one of the same name. If no type declares it,
			// ArgumentException names both the type and the field.
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(field, FIELDS | BindingFlags.DeclaredOnly);
				if (f != null)
				{
					f.SetValue(target, value);
					return;
				}
			}
			throw new ArgumentException(target.GetType().Name + " has no field " + field);
		}

		public static AudioClip Clip(string name, float length = 1.0f)
		{
			return AudioClip.Create(name, length);
		}

		/// <summary>
		/// One TermData per term, with only Term set, in the order given. No arguments gives an
		/// empty array.
		/// </summary>
		public static TermData[] Terms(params string[] terms)
		{
			TermData[] data = new TermData[terms.Length];
			for (int i = 0; i < terms.Length; i++)
			{
				data[i] = new TermData();
				data[i].Term = terms[i];
			}
			return data;
		}

		// Blank art and sound for every asset field the inspector would have filled.
		public static void Placeholders(object target)
		{
			// The walk stops at the first type from GameObject's own assembly, so only fields
			// declared by the game's classes are filled and engine base classes are skipped.
			for (Type t = target.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(FIELDS | BindingFlags.DeclaredOnly))
				{
					// Public fields or those marked SerializeField, as the inspector shows them. A
					// value-type field never reads back as null, so it is never touched. A field
					// already holding a value is kept, so a second call changes nothing.
					if ((f.IsPublic || f.GetCustomAttribute(typeof(SerializeField)) != null) && f.GetValue(target) == null)
					{
						// Blank gives null for any type it has no placeholder for, and such fields
						// stay null.
						object blank = Blank(f.FieldType, f.Name);
						if (blank != null)
						{
							f.SetValue(target, blank);
						}
					}
				}
			}
		}

		static object Blank(Type type, string name)
		{
			// The field's name becomes the asset's name, so a field mScreech gets a clip
			// "mScreech", and an array field a single clip "mScreech_0".
			if (type == typeof(AudioClip)) { return Clip(name); }
			if (type == typeof(AudioClip[])) { return new AudioClip[] { Clip(name + "_0") }; }
			if (type == typeof(Sprite)) { return new Sprite(name, new Rect(0, 0, 64, 64)); }
			if (type == typeof(Texture) || type == typeof(Texture2D)) { return new Texture2D(name, 64, 64); }
			if (type == typeof(Material)) { return new Material(name); }
			if (type == typeof(TextMeshProFont)) { return new TextMeshProFont(); }
			if (type == typeof(Flare)) { return new Flare(name); }
			// Keys at (0,0) and (1,1), both with tangent 1, make a straight ramp: evaluating at
			// 0.25 gives 0.25.
			if (type == typeof(AnimationCurve)) { return new AnimationCurve(new Keyframe(0.0f, 0.0f, 1.0f, 1.0f), new Keyframe(1.0f, 1.0f, 1.0f, 1.0f)); }
			return null;
		}

		// UI: a rect object with a graphic, text, button and the rest.
		public static GameObject UI(string name, GameObject parent, bool active = true)
		{
			GameObject go = Obj(name, parent, active);
			RectTransform.Make(go);
			return go;
		}

		public static Image Image(string name, GameObject parent, bool active = true)
		{
			return Add<Image>(UI(name, parent, active));
		}

		public static TextMeshProUGUI Text(string name, GameObject parent, string text = "", string term = null)
		{
			// The text is set after Add has filled the placeholders. Localize is added with
			// AddComponent rather than Add, so it gets no blanks.
			TextMeshProUGUI tmp = Add<TextMeshProUGUI>(UI(name, parent));
			tmp.text = text;
			if (term != null)
			{
				I2.Loc.Localize localize = tmp.gameObject.AddComponent<I2.Loc.Localize>();
				localize.Term = term;
			}
			return tmp;
		}

		public static Button Button(string name, GameObject parent, Action onClick = null, string term = null)
		{
			Button button = Add<Button>(UI(name, parent));
			// The button's Image is on the button's own object, and its label is a child.
			Add<Image>(button.gameObject);
			if (onClick != null)
			{
				button.onClick.AddPersistent(onClick);
			}
			if (term != null)
			{
				// The label's text starts as the term itself, and the same term is handed to its
				// Localize.
				Text(name + "Text", button.gameObject, term, term);
			}
			return button;
		}

		public static Slider Slider(string name, GameObject parent, Action<float> onChanged = null)
		{
			Slider slider = Add<Slider>(UI(name, parent));
			if (onChanged != null)
			{
				slider.onValueChanged.AddPersistent(onChanged);
			}
			return slider;
		}

		public static Toggle Toggle(string name, GameObject parent, Action<bool> onChanged = null)
		{
			Toggle toggle = Add<Toggle>(UI(name, parent));
			if (onChanged != null)
			{
				toggle.onValueChanged.AddPersistent(onChanged);
			}
			return toggle;
		}

		public static CanvasGroup Group(string name, GameObject parent, bool active = true)
		{
			return Add<CanvasGroup>(UI(name, parent, active));
		}

		// An animator's clip played once: the trigger starts its state, which returns to "Idle" at its end; the events its clip fires (a method
		// name, then seconds into the clip) go to the animator's object
		public static void OneShot(Animator animator, string trigger, string state, float length, params object[] events)
		{
			animator.AddState(state, length);
			animator.AddTransition(trigger, state);
			// Leaves for Idle once normalized time reaches 1, that is, after the state has played
			// its length once.
			animator.AddTransition(state, "Idle", a => a.NormalizedTime >= 1.0f);
			// Events are read in pairs, name then time, so ("Step", 0.5f, "Hit", 1.2f) adds two.
			// An odd last element is ignored. The time must be a boxed float, since the cast only
			// unboxes a float.
			for (int i = 0; i + 1 < events.Length; i += 2)
			{
				animator.AddEvent(trigger, (float)events[i + 1], (string)events[i]);
			}
		}

		public static void Navigate(Selectable from, Selectable up = null, Selectable down = null, Selectable left = null, Selectable right = null)
		{
			// Navigation is a struct: the copy is changed and then assigned back. A null argument
			// clears that direction.
			Navigation nav = from.navigation;
			nav.selectOnUp = up;
			nav.selectOnDown = down;
			nav.selectOnLeft = left;
			nav.selectOnRight = right;
			from.navigation = nav;
		}
	}
}

// Stand-in for UnityEngine.LayerMask (Unity 5.x): layer names to numbers, with the game's user layers fixed.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		/// <summary>
		/// Only these names resolve here, where Unity also reads user layer names from the
		/// project's settings.
		/// </summary>
		static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
		{
			{ "Default", 0 },
			{ "TransparentFX", 1 },
			{ "Ignore Raycast", 2 },
			{ "Water", 4 },
			{ "UI", 5 },
			{ "Player", 8 },
			{ "World", 9 },
			{ "Tree", 10 },
		};

		internal int value;

		public static implicit operator int(LayerMask mask)
		{
			return mask.value;
		}

		public static int NameToLayer(string layerName)
		{
			int layer;
			if (layerName != null && s_Layers.TryGetValue(layerName, out layer))
			{
				return layer;
			}
			return -1;
		}

		internal static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer != -1)
				{
					mask |= 1 << layer;
				}
			}
			return mask;
		}
	}
}

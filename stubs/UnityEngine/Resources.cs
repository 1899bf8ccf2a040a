// Stand-in for UnityEngine.Resources (Unity 5.x): text assets read from the Resources folder, prefabs and other assets from the builders the host registers.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		internal static string Folder = "Resources";
		internal static readonly Dictionary<string, Func<Object>> Builders = new Dictionary<string, Func<Object>>();
		static readonly Dictionary<string, Object> sLoaded = new Dictionary<string, Object>();
		static readonly string[] TEXT_EXTENSIONS = { ".xml", ".txt", ".json", ".bytes", ".csv" };

		public static Object Load(string path)
		{
			Object asset;
			if (sLoaded.TryGetValue(path, out asset) && asset)
			{
				return asset;
			}
			Func<Object> builder;
			if (Builders.TryGetValue(path, out builder))
			{
				asset = Engine.BuildPrefab(builder);
			}
			else
			{
				foreach (string extension in TEXT_EXTENSIONS)
				{
					string file = Path.Combine(Folder, path + extension);
					if (File.Exists(file))
					{
						asset = new TextAsset(File.ReadAllText(file));
						break;
					}
				}
			}
			if (asset != null)
			{
				asset.name = Path.GetFileName(path);
				sLoaded[path] = asset;
			}
			return asset;
		}
	}

	public class TextAsset : Object
	{
		readonly string mText;

		internal TextAsset(string text)
		{
			mText = text;
		}

		public string text
		{
			get { return mText; }
		}
	}
}

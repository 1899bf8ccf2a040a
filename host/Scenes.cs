// The scenes the game loads by name and the prefabs it loads from Resources, as the host builds them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Wick.Host
{
	public static class Scenes
	{
		static readonly Dictionary<string, Action> sScenes = new Dictionary<string, Action>();

		public static void Register()
		{
			sScenes["Splash"] = SplashScene.Build;
			sScenes["WickButt"] = WickButtScene.Build;
			sScenes["Menu"] = MenuScene.Build;
			sScenes["Main"] = MainScene.Build;
			sScenes["MainPrequel"] = PrequelScene.Build;
			Prefabs.Register();
			Engine.SceneBuilder = Build;
		}

		static bool Build(string name)
		{
			Action build;
			if (!sScenes.TryGetValue(name, out build))
			{
				return false;
			}
			build();
			return true;
		}
	}
}

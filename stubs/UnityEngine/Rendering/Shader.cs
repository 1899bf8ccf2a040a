// Stand-in for UnityEngine.Shader (Unity 5.x): a shader asset is its name; Find gives the one asset of that name.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> sShaders = new Dictionary<string, Shader>();

		Shader(string name)
		{
			this.name = name;
		}

		public static Shader Find(string name)
		{
			Shader shader;
			if (!sShaders.TryGetValue(name, out shader) || !shader)
			{
				shader = new Shader(name);
				sShaders[name] = shader;
			}
			return shader;
		}
	}
}

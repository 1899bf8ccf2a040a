// Stand-in for UnityEngine.WindZone and Cloth (Unity 5.x): the wind's values and the cloth's enabled flag are kept.
namespace UnityEngine
{
	public sealed class WindZone : Component
	{
		float mWindMain = 1.0f;
		float mWindTurbulence = 1.0f;

		WindZone()
		{
		}

		public float windMain
		{
			get { return mWindMain; }
			set { mWindMain = value; }
		}

		public float windTurbulence
		{
			get { return mWindTurbulence; }
			set { mWindTurbulence = value; }
		}
	}

	public sealed class Cloth : Component
	{
		bool mEnabled = true;

		Cloth()
		{
		}

		public bool enabled
		{
			get { return mEnabled; }
			set { mEnabled = value; }
		}

		internal override bool IsEnabled
		{
			get { return mEnabled; }
		}
	}
}

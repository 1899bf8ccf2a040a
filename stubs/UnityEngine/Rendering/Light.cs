// Stand-in for UnityEngine.Light, LightShadows, LensFlare and Flare (Unity 5.x): their values are kept and read back.
namespace UnityEngine
{
	public enum LightShadows
	{
		None = 0,
		/// <summary>
		/// Unity also has Hard (1), which this enum lacks.
		/// </summary>
		Soft = 2
	}

	public sealed class Light : Behaviour
	{
		Color mColor = Color.white;
		float mIntensity = 1.0f;
		float mRange = 10.0f;
		LightShadows mShadows = LightShadows.None;

		Light()
		{
		}

		public Color color
		{
			get { return mColor; }
			set { mColor = value; }
		}

		public float intensity
		{
			get { return mIntensity; }
			set { mIntensity = value; }
		}

		public float range
		{
			get { return mRange; }
			set { mRange = value; }
		}

		public LightShadows shadows
		{
			get { return mShadows; }
			set { mShadows = value; }
		}
	}

	public sealed class Flare : Object
	{
		internal Flare(string name)
		{
			this.name = name;
		}
	}

	public sealed class LensFlare : Behaviour
	{
		float mBrightness = 1.0f;
		Flare mFlare;

		LensFlare()
		{
		}

		public float brightness
		{
			get { return mBrightness; }
			set { mBrightness = value; }
		}

		public Flare flare
		{
			get { return mFlare; }
			set { mFlare = value; }
		}
	}
}

// Stand-in for UnityEngine.Texture, Texture2D and RenderTexture (Unity 5.x): an image reduced to its name and size.
namespace UnityEngine
{
	public class Texture : Object
	{
		internal int mWidth;
		internal int mHeight;

		internal Texture()
		{
		}

		public int width
		{
			get { return mWidth; }
		}

		public int height
		{
			get { return mHeight; }
		}
	}

	public sealed class Texture2D : Texture
	{
		internal Texture2D(string name, int width, int height)
		{
			this.name = name;
			mWidth = width;
			mHeight = height;
		}
	}

	public sealed class RenderTexture : Texture
	{
		internal RenderTexture(int width, int height)
		{
			mWidth = width;
			mHeight = height;
		}
	}
}

// Stand-in for UnityEngine.Material (Unity 5.x): the shader's properties are kept by name and read back; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Material : Object
	{
		const string COLOR = "_Color";
		const string MAIN_TEXTURE = "_MainTex";

		Shader mShader;
		Dictionary<string, Color> mColors = new Dictionary<string, Color>();
		Dictionary<string, float> mFloats = new Dictionary<string, float>();
		Dictionary<string, Vector4> mVectors = new Dictionary<string, Vector4>();
		Dictionary<string, Texture> mTextures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> mTextureOffsets = new Dictionary<string, Vector2>();
		string[] mShaderKeywords = new string[0];
		// The renderer whose own instance this is (see Renderer.material); null for a shared material.
		internal Renderer mOwner;

		internal Material(string name)
		{
			this.name = name;
		}

		internal Material(Shader shader)
		{
			mShader = shader;
			name = shader != null ? shader.name : "";
		}

		// A copy with all the source's values, as Unity's new Material(Material).
		internal Material(Material source)
		{
			name = source.name;
			mShader = source.mShader;
			mColors = new Dictionary<string, Color>(source.mColors);
			mFloats = new Dictionary<string, float>(source.mFloats);
			mVectors = new Dictionary<string, Vector4>(source.mVectors);
			mTextures = new Dictionary<string, Texture>(source.mTextures);
			mTextureOffsets = new Dictionary<string, Vector2>(source.mTextureOffsets);
			mShaderKeywords = (string[])source.mShaderKeywords.Clone();
		}

		internal Shader shader
		{
			get { return mShader; }
			set { mShader = value; }
		}

		public Color color
		{
			get { return GetColor(COLOR); }
			set { SetColor(COLOR, value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset(MAIN_TEXTURE); }
			set { SetTextureOffset(MAIN_TEXTURE, value); }
		}

		public string[] shaderKeywords
		{
			get { return (string[])mShaderKeywords.Clone(); }
			set { mShaderKeywords = value != null ? (string[])value.Clone() : new string[0]; }
		}

		// A colour never set reads as white (the usual default of _Color and _TintColor).
		public Color GetColor(string propertyName)
		{
			Color value;
			return mColors.TryGetValue(propertyName, out value) ? value : Color.white;
		}

		public void SetColor(string propertyName, Color color)
		{
			mColors[propertyName] = color;
		}

		public void SetFloat(string propertyName, float value)
		{
			mFloats[propertyName] = value;
		}

		public void SetVector(string propertyName, Vector4 vector)
		{
			mVectors[propertyName] = vector;
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			mTextures[propertyName] = texture;
		}

		internal Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 value;
			return mTextureOffsets.TryGetValue(propertyName, out value) ? value : Vector2.zero;
		}

		public void SetTextureOffset(string propertyName, Vector2 offset)
		{
			mTextureOffsets[propertyName] = offset;
		}
	}
}

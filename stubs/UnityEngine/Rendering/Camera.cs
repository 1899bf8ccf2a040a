// Stand-in for UnityEngine.Camera (Unity 5.x): a perspective camera on its transform; Camera.main and WorldToScreenPoint are computed for real; its image effects run each frame.
using System;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		// Unity's "MainCamera" tag: a camera the host marks wins Camera.main.
		internal bool isMainCamera;
		// Vertical field of view in degrees, and the clip planes.
		internal float fieldOfView = 60.0f;
		internal float nearClipPlane = 0.3f;
		internal float farClipPlane = 1000.0f;

		Camera()
		{
		}

		// The frame's rendering (Unity renders after the scripts' updates): the image effects enabled on the camera's object get OnRenderImage with blank textures.
		internal override void EngineUpdate()
		{
			RenderTexture source = new RenderTexture(Screen.width, Screen.height);
			RenderTexture destination = new RenderTexture(Screen.width, Screen.height);
			foreach (Component c in mGameObject.mComponents.ToArray())
			{
				if (c is MonoBehaviour && c.mEnableCalled && !c.mDestroyed && Engine.HasMessage(c, "OnRenderImage"))
				{
					Engine.Send(c, "OnRenderImage", source, destination);
				}
			}
		}

		// The main camera: the marked one, else the first live, active and enabled camera.
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Object o in Engine.FindObjects(typeof(Camera)))
				{
					Camera camera = (Camera)o;
					if (!camera.enabled)
					{
						continue;
					}
					if (camera.isMainCamera)
					{
						return camera;
					}
					if (first == null)
					{
						first = camera;
					}
				}
				return first;
			}
		}

		// Width over height: the screen's.
		public float aspect
		{
			get { return (float)Screen.width / Screen.height; }
		}

		// Pixels from the bottom-left of the screen; z is the depth along the camera's forward (negative behind it).
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float depth = local.z;
			float w = Math.Abs(depth) < 1e-6f ? (depth < 0.0f ? -1e-6f : 1e-6f) : depth;
			float tanHalf = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float ndcX = local.x / (w * tanHalf * aspect);
			float ndcY = local.y / (w * tanHalf);
			return new Vector3((ndcX * 0.5f + 0.5f) * Screen.width, (ndcY * 0.5f + 0.5f) * Screen.height, depth);
		}
	}
}

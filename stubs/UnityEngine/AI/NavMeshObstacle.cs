// Stand-in for UnityEngine.NavMeshObstacle (Unity 5.3/5.4): its size is kept; agents do not avoid it.
namespace UnityEngine
{
	public class NavMeshObstacle : Behaviour
	{
		float mHeight = 2f;
		float mRadius = 0.5f;

		public float height
		{
			get { return mHeight; }
			set { mHeight = value; }
		}

		public float radius
		{
			get { return mRadius; }
			set { mRadius = value; }
		}
	}
}

// Stand-in for UnityEngine.Rigidbody (Unity 5.x): its settings are kept; it marks its colliders as a body for trigger messages. No simulation.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		bool mIsKinematic;
		bool mUseGravity = true;

		public bool isKinematic
		{
			get { return mIsKinematic; }
			set { mIsKinematic = value; }
		}

		public bool useGravity
		{
			get { return mUseGravity; }
			set { mUseGravity = value; }
		}

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
		}
	}
}

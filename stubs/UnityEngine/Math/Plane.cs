// Stand-in for UnityEngine.Plane (Unity 5.x): a plane as unit normal and distance, for real (nothing public is used).
namespace UnityEngine
{
	public struct Plane
	{
		Vector3 m_Normal;
		float m_Distance;

		internal Plane(Vector3 inNormal, Vector3 inPoint)
		{
			m_Normal = inNormal.normalized;
			m_Distance = -Vector3.Dot(m_Normal, inPoint);
		}

		internal Vector3 normal
		{
			get { return m_Normal; }
		}

		internal float GetDistanceToPoint(Vector3 point)
		{
			return Vector3.Dot(m_Normal, point) + m_Distance;
		}
	}
}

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

		internal Plane(Vector3 inNormal, float d)
		{
			m_Normal = inNormal.normalized;
			m_Distance = d;
		}

		internal Vector3 normal
		{
			get { return m_Normal; }
			set { m_Normal = value; }
		}

		internal float distance
		{
			get { return m_Distance; }
			set { m_Distance = value; }
		}

		internal float GetDistanceToPoint(Vector3 point)
		{
			return Vector3.Dot(m_Normal, point) + m_Distance;
		}

		internal bool GetSide(Vector3 point)
		{
			return GetDistanceToPoint(point) > 0f;
		}

		internal bool Raycast(Ray ray, out float enter)
		{
			float vdot = Vector3.Dot(ray.direction, m_Normal);
			float ndot = -Vector3.Dot(ray.origin, m_Normal) - m_Distance;
			if (Mathf.Approximately(vdot, 0f))
			{
				enter = 0f;
				return false;
			}
			enter = ndot / vdot;
			return enter > 0f;
		}

		public override string ToString()
		{
			return string.Format("(normal:{0}, distance:{1})", m_Normal, m_Distance);
		}
	}
}

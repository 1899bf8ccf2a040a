// Stand-in for UnityEngine.AnimatorStateInfo (Unity 5.x): a snapshot of an Animator's state; all zero when there is none.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		int m_Name;
		float m_Length;
		float m_NormalizedTime;

		internal AnimatorStateInfo(int shortNameHash, float length, float normalizedTime)
		{
			m_Name = shortNameHash;
			m_Length = length;
			m_NormalizedTime = normalizedTime;
		}

		public int shortNameHash
		{
			get { return m_Name; }
		}

		public float length
		{
			get { return m_Length; }
		}

		public float normalizedTime
		{
			get { return m_NormalizedTime; }
		}
	}
}

using UnityEngine;
using System.Collections;


/// <summary>
/// This class controls falling animated leaves on the splashscreen
/// </summary>
public class FallingLeaves : MonoBehaviour
{
	/// <summary>
	/// This is the parent GameObject that contains children that represent leaves.
	/// Children of this parent GameObject will be selected randomly in a round robin fashion.
	/// </summary>
	public ParentArray m_LeafGOs;
	/// <summary>
	/// One entry per child of m_LeafGOs, in the same order; rebuilt on every Reset with all leaves
	/// inactive.
	/// </summary>
	private Leaf[] m_Leaves;

	/// <summary>
	/// Seconds between spawn attempts are drawn afresh from this range after each attempt.
	/// </summary>
	public float m_MinLeafSpawnTime = 1.5f;
	public float m_MaxLeafSpawnTime = 4f;

	public float m_MinLeafFallSpeed = 50f;
	public float m_MaxLeafFallSpeed = 150f;

	/// <summary>
	/// swayTimer grows by deltaTime times this value, so one swing lasts 1 / swaySpeed seconds;
	/// e.g. 20 gives 0.05 s.
	/// </summary>
	public float m_MinLeafSwaySpeed = 20f;
	public float m_MaxLeafSwaySpeed = 50f;

	/// <summary>
	/// Sway distance is in world units; the leaf's x stays between its spawn x and spawn x plus
	/// this distance.
	/// </summary>
	public float m_MinLeafSway = 15f;
	public float m_MaxLeafSway = 50f;

	/// <summary>
	/// The square area in which leaves will be spawned. It's recommended that the scale in the x direction not
	/// be too large since leaves are expected to stay close to the x coordinate they spawn at.
	/// </summary>
	public BoxCollider m_LeafArea;
	private float m_Timer;
	private float m_Time;

	/// <summary>
	/// Helper class used to initialize and store information about leaves -
	/// chiefly, whether or not they're active and the GameObject passed to AnimateLeaf.
	/// </summary>
	class Leaf
	{
		/// <summary>
		/// m_Active is true while a SpawnLeaf coroutine moves this leaf; Update only picks leaves
		/// where it is false.
		/// </summary>
		public GameObject m_GO;
		public bool m_Active;

		public Leaf(GameObject go)
		{
			m_GO = go;
			m_Active = false;
		}
	}

	void Start()
	{
		Reset();
	}

	/// <summary>
	/// Initializes the m_Leaves array with the m_LeafGOs.m_ChildObjects leaves.
	/// </summary>
	void OnEnable()
	{
		// Disable and prepare all leaf GameObjects.
		Reset();
	}

	/// <summary>
	/// Disables all leaves and initializes them into the m_Leaves array.
	/// </summary>
	void Reset()
	{
		// Assumes m_LeafGOs is set and every child entry is non-null; a null child throws when it
		// is disabled below.
		m_Leaves = new Leaf[m_LeafGOs.m_ChildObjects.Length];
		for (int i = 0; i < m_Leaves.Length; ++i)
		{
			m_Leaves[i] = new Leaf(m_LeafGOs.m_ChildObjects[i]);
		}
		m_Time = Random.Range(m_MinLeafSpawnTime, m_MaxLeafSpawnTime);
		m_Timer = m_Time;
		// All leaves are disabled by default.
		foreach (Leaf leaf in m_Leaves)
		{
			leaf.m_GO.SetActive(false);
			leaf.m_Active = false;
		}
	}

	/// <summary>
	/// Increments m_Timer and, when m_Timer is greater than a random time between m_MinLeafSpawnTime and
	/// m_MaxLeafSpawnTime, tries to spawn a leaf.
	/// </summary>
	void Update()
	{
		// Each expiry makes at most one spawn attempt, and the timer restarts even when every leaf
		// is busy, so no spawn is queued.
		if ((m_Timer += Time.deltaTime) >= m_Time)
		{
			foreach (Leaf leaf in m_Leaves)
			{
				// Takes the lowest-index free leaf, so low indices are reused first.
				if (!leaf.m_Active)
				{
					// StartCoroutine runs SpawnLeaf up to its first yield right away, so m_Active
					// is already true before the next Update scans the array.
					StartCoroutine(SpawnLeaf(leaf));
					break;
				}
			}
			m_Timer = 0f;
			m_Time = Random.Range(m_MinLeafSpawnTime, m_MaxLeafSpawnTime);
		}
	}

	/// <summary>
	/// Spawns a leaf at a random point within the bounds of m_LeafArea, then lerps its position from above
	/// to below its respective m_LeafArea.
	/// </summary>
	/// <returns></returns>
	IEnumerator SpawnLeaf(Leaf leaf)
	{
		// Uses the collider's size with the transform position only; the collider center and
		// transform scale are not applied.
		float areaHalfWidth = m_LeafArea.size.x * 0.5f;
		float areaHalfHeight = m_LeafArea.size.y * 0.5f;
		Vector3 start = Vector3.zero;
		// Pick a random starting x coordinate based on the width of the leaf area.
		start.x = m_LeafArea.transform.position.x + Random.Range(-areaHalfWidth, areaHalfWidth);
		// Always start from the top of the leaf area for now.
		start.y = m_LeafArea.transform.position.y + areaHalfHeight;
		// Keep the depth of the leaf area.
		start.z = m_LeafArea.transform.position.z;

		// The fall ends one full area height below the start, which is the bottom edge of the
		// area.
		Vector3 goal = start;
		// Goal is same x as start, but start one leaf area below.
		goal.y -= m_LeafArea.size.y;

		leaf.m_GO.SetActive(true);
		leaf.m_GO.transform.position = start;
		leaf.m_Active = true;

		// Declare fall speed outside of loop for efficiency.
		float fallSpeed = Random.Range(m_MinLeafFallSpeed, m_MaxLeafFallSpeed);
		if (fallSpeed <= float.Epsilon)
		{
			Debug.LogWarning("Leaf fallSpeed passed is too low, aborting spawning of new leaf!");
			yield break;
		}

		// Randomly initalize vars related to leaf swaying.
		float swaySpeed = Random.Range(m_MinLeafSwaySpeed, m_MaxLeafSwaySpeed);
		float swayDist = Random.Range(m_MinLeafSway, m_MaxLeafSway);
		// The integer overload excludes the upper bound, so this is 0 or 1 with equal odds.
		bool swayingLeft = Random.Range(0, 2) == 0 ? false : true;
		// Create start and goal x posititions from the single generated distance to the left and right of start x.
		float swayStart = swayingLeft ? start.x + swayDist : start.x;
		float swayGoal = swayingLeft ? start.x : start.x + swayDist;
		// Initialize start timer.
		float swayTimer = 0f;

		// Ends once y reaches the bottom edge; e.g. an area 600 high at fallSpeed 100 takes 6
		// seconds.
		while (leaf.m_GO.transform.position.y > goal.y)
		{
			Vector3 pos = leaf.m_GO.transform.position;

			pos.y -= Time.deltaTime * fallSpeed;
			pos.x = swayingLeft ? Mathf.SmoothStep(swayStart, swayGoal, swayTimer) : Mathf.SmoothStep(swayGoal, swayStart, swayTimer);

			// once this swaying oscillation is finished, invert all appropriate data.
			// algorithmically this allows 'back-and-forth' swaying.
			if (swayTimer >= 1f)
			{
				// The endpoint was placed this frame with swayTimer at 1, so flipping now starts
				// the next swing where the leaf already is.
				swayingLeft = !swayingLeft;
				swayTimer = 0f;
			}
			swayTimer += Time.deltaTime * swaySpeed;      // Increment sway time!
			// Clamping to 1 makes each swing land exactly on its endpoint before the direction
			// flips.
			swayTimer = swayTimer >= 1f ? 1f : swayTimer;

			// Actually move position.
			leaf.m_GO.transform.position = pos;
			yield return null;
		}
		// Frees the leaf for reuse by Update.
		leaf.m_Active = false;
		leaf.m_GO.SetActive(false);
	}
}

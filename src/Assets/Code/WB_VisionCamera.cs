using UnityEngine;

// What the player's eyes make of Wickbutt: whether he is in view at all, and about how many pixels of him show in a
// small vision render (m_Resolution pixels high) of the camera's view - his bounds' size on screen, times the share of
// line-of-sight samples across him that nothing blocks (Wickbutt himself aside). Counted after the frame's moves, read by WB_AI the next frame.
public class WB_VisionCamera : MonoBehaviour
{
	public Camera m_Camera;				// the player's camera (this object's camera when left empty)
	public Renderer m_Target;			// Wickbutt's visible avatar (WB_AI.mVisibleAvatar)
	public int m_Resolution = 64;		// height in pixels of the vision render
	public int m_Samples = 6;			// line-of-sight samples along each side of the target

	public bool Visible = false;
	public int VisibleCount = 0;

	void Awake()
	{
		if (m_Camera == null)
		{
			m_Camera = GetComponent<Camera>();
		}
	}

	void LateUpdate()
	{
		Visible = false;
		VisibleCount = 0;

		if (m_Target == null || !m_Target.enabled || !m_Target.gameObject.activeInHierarchy)
			return;

		Bounds bounds = m_Target.bounds;
		Plane[] planes = GeometryUtility.CalculateFrustumPlanes(m_Camera);
		if (!GeometryUtility.TestPlanesAABB(planes, bounds))
			return;

		float coveredPixels = GetScreenArea(bounds) * ((float)m_Resolution / Screen.height) * ((float)m_Resolution / Screen.height);
		if (coveredPixels <= 0.0f)
			return;

		VisibleCount = Mathf.RoundToInt(coveredPixels * GetUnblockedShare(bounds));
		Visible = VisibleCount > 0;
	}

	// The screen area (in screen pixels) of the rectangle around the bounds' corners that lie in front of the camera.
	float GetScreenArea(Bounds bounds)
	{
		Vector3 center = bounds.center;
		Vector3 extents = bounds.extents;
		float minX = float.MaxValue;
		float minY = float.MaxValue;
		float maxX = float.MinValue;
		float maxY = float.MinValue;
		bool anyInFront = false;

		for (int i = 0; i < 8; ++i)
		{
			Vector3 corner = center + new Vector3((i & 1) == 0 ? -extents.x : extents.x, (i & 2) == 0 ? -extents.y : extents.y, (i & 4) == 0 ? -extents.z : extents.z);
			Vector3 screen = m_Camera.WorldToScreenPoint(corner);
			if (screen.z <= 0.0f)
				continue;

			anyInFront = true;
			minX = Mathf.Min(minX, screen.x);
			minY = Mathf.Min(minY, screen.y);
			maxX = Mathf.Max(maxX, screen.x);
			maxY = Mathf.Max(maxY, screen.y);
		}

		if (!anyInFront)
			return 0.0f;

		minX = Mathf.Clamp(minX, 0.0f, Screen.width);
		maxX = Mathf.Clamp(maxX, 0.0f, Screen.width);
		minY = Mathf.Clamp(minY, 0.0f, Screen.height);
		maxY = Mathf.Clamp(maxY, 0.0f, Screen.height);
		return (maxX - minX) * (maxY - minY);
	}

	// The share of sample points across the target, facing the camera, that are on screen and in line of sight.
	float GetUnblockedShare(Bounds bounds)
	{
		Transform cameraTransform = m_Camera.transform;
		Vector3 eye = cameraTransform.position;
		Vector3 right = cameraTransform.right;
		Vector3 up = cameraTransform.up;
		Vector3 extents = bounds.extents;
		float halfWidth = Mathf.Abs(right.x) * extents.x + Mathf.Abs(right.y) * extents.y + Mathf.Abs(right.z) * extents.z;
		float halfHeight = Mathf.Abs(up.x) * extents.x + Mathf.Abs(up.y) * extents.y + Mathf.Abs(up.z) * extents.z;

		int seen = 0;
		for (int i = 0; i < m_Samples; ++i)
		{
			for (int j = 0; j < m_Samples; ++j)
			{
				float u = ((i + 0.5f) / m_Samples) * 2.0f - 1.0f;
				float v = ((j + 0.5f) / m_Samples) * 2.0f - 1.0f;
				Vector3 point = bounds.center + right * (u * halfWidth) + up * (v * halfHeight);

				Vector3 screen = m_Camera.WorldToScreenPoint(point);
				if (screen.z <= 0.0f || screen.x < 0.0f || screen.x > Screen.width || screen.y < 0.0f || screen.y > Screen.height)
					continue;

				Vector3 direction = point - eye;
				float distance = direction.magnitude;
				RaycastHit hit;
				if (Physics.Raycast(new Ray(eye, direction / distance), out hit, distance)
					&& hit.collider.GetComponentInParent<WB_AI>() == null)
					continue;

				++seen;
			}
		}

		return (float)seen / (m_Samples * m_Samples);
	}
}

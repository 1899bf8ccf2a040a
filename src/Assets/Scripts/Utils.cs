using UnityEngine;

/// <summary>
/// Small helpers the game's events and characters share: where the player is and looks, what is on screen, random numbers.
/// </summary>
public static class Utils
{
	private const int GIZMO_CIRCLE_SEGMENTS = 32;

	/// <summary>
	/// Distance from the player to a point.
	/// </summary>
	public static float PlayerDistToObject(Vector3 position)
	{
		return Vector3.Distance(GameManager.Instance.Player.transform.position, position);
	}

	/// <summary>
	/// Distance from the player to an object.
	/// </summary>
	public static float PlayerDistToObject(Component obj)
	{
		return PlayerDistToObject(obj.transform.position);
	}

	/// <summary>
	/// Distance from the player to an object.
	/// </summary>
	public static float PlayerDistToObject(GameObject obj)
	{
		return PlayerDistToObject(obj.transform.position);
	}

	/// <summary>
	/// The player's view direction against the direction from the point to the player: -1 when the player looks straight at it, 1 when it is right behind.
	/// </summary>
	public static float PlayerDotProductTo(Vector3 position)
	{
		Transform player = GameManager.Instance.Player.transform;
		return Vector3.Dot(player.forward, (player.position - position).normalized);
	}

	/// <summary>
	/// The player's view direction against the direction from the object to the player: -1 when the player looks straight at it.
	/// </summary>
	public static float PlayerDotProductTo(Component obj)
	{
		return PlayerDotProductTo(obj.transform.position);
	}

	/// <summary>
	/// The player's view direction against the direction from the object to the player: -1 when the player looks straight at it.
	/// </summary>
	public static float PlayerDotProductTo(GameObject obj)
	{
		return PlayerDotProductTo(obj.transform.position);
	}

	/// <summary>
	/// The object's facing against the direction from the player to the object: -1 when it faces the player straight on.
	/// </summary>
	public static float DotProductToPlayer(Transform t)
	{
		return Vector3.Dot(t.forward, (t.position - GameManager.Instance.Player.transform.position).normalized);
	}

	/// <summary>
	/// Vertical distance between two points.
	/// </summary>
	public static float HeightDifference(Vector3 a, Vector3 b)
	{
		return Mathf.Abs(a.y - b.y);
	}

	/// <summary>
	/// Whether the enemy's model is shown and inside the main camera's view.
	/// </summary>
	public static bool EnemyOnScreen(Enemy enemy)
	{
		Renderer renderer = enemy.GetComponentInChildren<SkinnedMeshRenderer>();
		if (!renderer.enabled)
			return false;

		Plane[] planes = GeometryUtility.CalculateFrustumPlanes(Camera.main);
		return GeometryUtility.TestPlanesAABB(planes, renderer.bounds);
	}

	/// <summary>
	/// Whether the point is in front of the main camera and inside the screen.
	/// </summary>
	public static bool PointOnScreen(Transform t)
	{
		Vector3 screenPoint = Camera.main.WorldToScreenPoint(t.position);
		return screenPoint.z > 0.0f &&
			screenPoint.x >= 0.0f && screenPoint.x <= Screen.width &&
			screenPoint.y >= 0.0f && screenPoint.y <= Screen.height;
	}

	/// <summary>
	/// Whether the player stands inside the box.
	/// </summary>
	public static bool PlayerInBound(BoxCollider box)
	{
		return box.bounds.Contains(GameManager.Instance.Player.transform.position);
	}

	/// <summary>
	/// A random number from 0 to max - 1.
	/// </summary>
	public static int Random(int max)
	{
		return UnityEngine.Random.Range(0, max);
	}

	/// <summary>
	/// Heads or tails.
	/// </summary>
	public static bool RandBool
	{
		get { return UnityEngine.Random.Range(0, 2) == 0; }
	}

	/// <summary>
	/// A random percentage, 0 to 99.
	/// </summary>
	public static int Rand100
	{
		get { return UnityEngine.Random.Range(0, 100); }
	}

	/// <summary>
	/// One of the clips, picked at random.
	/// </summary>
	public static AudioClip GetRandomClip(AudioClip[] clips)
	{
		return clips[Random(clips.Length)];
	}

	/// <summary>
	/// Turns off every collider of the object and its children.
	/// </summary>
	public static void DisableColliders(GameObject obj)
	{
		Collider[] colliders = obj.GetComponentsInChildren<Collider>();
		for (int i = 0; i < colliders.Length; i++)
		{
			colliders[i].enabled = false;
		}
	}

	/// <summary>
	/// Turns off gravity on every rigidbody of the object and its children.
	/// </summary>
	public static void DisableGravity(GameObject obj)
	{
		Rigidbody[] bodies = obj.GetComponentsInChildren<Rigidbody>();
		for (int i = 0; i < bodies.Length; i++)
		{
			bodies[i].useGravity = false;
		}
	}

	/// <summary>
	/// Draws a flat circle gizmo around the centre.
	/// </summary>
	public static void DrawCircleGizmo(Vector3 center, float radius, Color color)
	{
		Gizmos.color = color;

		Vector3 previous = center + new Vector3(radius, 0.0f, 0.0f);
		for (int i = 1; i <= GIZMO_CIRCLE_SEGMENTS; i++)
		{
			float angle = i * Mathf.PI * 2.0f / GIZMO_CIRCLE_SEGMENTS;
			Vector3 next = center + new Vector3(Mathf.Cos(angle) * radius, 0.0f, Mathf.Sin(angle) * radius);
			Gizmos.DrawLine(previous, next);
			previous = next;
		}
	}
}

using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// Moves its transform along a path of MoveNodes (a smooth curve through their positions) at a given speed,
/// eased over the whole path by a HOTween tween.
/// </summary>
public class CameraMover : MonoBehaviour
{
	//! Points sampled along each curve segment between two nodes.
	private const int CURVE_STEPS_PER_SEGMENT = 16;

	//! The tween of the move in progress; null when not moving.
	[HideInInspector]
	public Tweener mTranslateTween = null;

	//! The distance along the path the tween drives (a HOTween target needs a public field or property).
	private class PathPosition
	{
		public CameraMover mMover;
		private float mDistance;

		public float Distance
		{
			get { return mDistance; }
			set
			{
				mDistance = value;
				if (mMover != null)
				{
					mMover.transform.position = mMover.GetPathPoint(mDistance);
				}
			}
		}
	}

	private PathPosition mPathPosition;
	//! The path sampled into points, and the distance along the path of each.
	private List<Vector3> mPathPoints = new List<Vector3>();
	private List<float> mPathDistances = new List<float>();
	private float mMoveTimer = 0.0f;

	/// <summary>
	/// Starts moving along the nodes (from the first to the last) at this speed, eased by the given ease.
	/// </summary>
	public void StartMove(List<MoveNode> nodes, float speed, EaseType ease)
	{
		if (mTranslateTween != null)
		{
			mTranslateTween.Kill();
			mTranslateTween = null;
		}

		if (nodes.Count == 0)
		{
			return;
		}

		if (mPathPosition == null)
		{
			mPathPosition = new PathPosition();
			mPathPosition.mMover = this;
		}

		BuildPath(nodes);

		float pathLength = mPathDistances[mPathDistances.Count - 1];
		float duration = (speed > 0.0f) ? pathLength / speed : 0.0f;

		mPathPosition.Distance = 0.0f;
		mMoveTimer = 0.0f;

		TweenParms parms = new TweenParms();
		parms.Prop("Distance", pathLength);
		mTranslateTween = HOTween.To(mPathPosition, duration, parms);
		mTranslateTween.easeType = ease;
	}

	/// <summary>
	/// Whether a move is in progress.
	/// </summary>
	public bool IsActive()
	{
		return mTranslateTween != null;
	}

	// After the tweens of this frame: the move ends once its whole duration has passed.
	void LateUpdate()
	{
		if (mTranslateTween == null)
		{
			return;
		}

		mMoveTimer += Time.deltaTime;
		if (mMoveTimer >= mTranslateTween.fullDuration)
		{
			mTranslateTween.Kill();
			mTranslateTween = null;
			mPathPosition.Distance = mPathDistances[mPathDistances.Count - 1];
		}
	}

	void OnDestroy()
	{
		if (mTranslateTween != null)
		{
			mTranslateTween.Kill();
			mTranslateTween = null;
		}
	}

	// Samples the Catmull-Rom curve through the node positions.
	private void BuildPath(List<MoveNode> nodes)
	{
		mPathPoints.Clear();
		mPathDistances.Clear();

		Vector3[] positions = new Vector3[nodes.Count];
		for (int i = 0; i < nodes.Count; i++)
		{
			positions[i] = nodes[i].transform.position;
		}

		mPathPoints.Add(positions[0]);
		mPathDistances.Add(0.0f);

		for (int segment = 0; segment < positions.Length - 1; segment++)
		{
			Vector3 p0 = positions[System.Math.Max(segment - 1, 0)];
			Vector3 p1 = positions[segment];
			Vector3 p2 = positions[segment + 1];
			Vector3 p3 = positions[System.Math.Min(segment + 2, positions.Length - 1)];

			for (int step = 1; step <= CURVE_STEPS_PER_SEGMENT; step++)
			{
				Vector3 point = CatmullRom(p0, p1, p2, p3, (float)step / CURVE_STEPS_PER_SEGMENT);
				float distance = mPathDistances[mPathDistances.Count - 1] + Vector3.Distance(mPathPoints[mPathPoints.Count - 1], point);
				mPathPoints.Add(point);
				mPathDistances.Add(distance);
			}
		}
	}

	// The point at this distance along the sampled path.
	private Vector3 GetPathPoint(float distance)
	{
		if (distance <= 0.0f || mPathPoints.Count == 1)
		{
			return mPathPoints[0];
		}

		for (int i = 1; i < mPathPoints.Count; i++)
		{
			if (distance <= mPathDistances[i])
			{
				float length = mPathDistances[i] - mPathDistances[i - 1];
				float t = (length > 0.0f) ? (distance - mPathDistances[i - 1]) / length : 1.0f;
				return Vector3.Lerp(mPathPoints[i - 1], mPathPoints[i], t);
			}
		}

		return mPathPoints[mPathPoints.Count - 1];
	}

	private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
	{
		float t2 = t * t;
		float t3 = t2 * t;
		return (p1 * 2.0f
				+ (p2 - p0) * t
				+ (p0 * 2.0f - p1 * 5.0f + p2 * 4.0f - p3) * t2
				+ (p1 * 3.0f - p0 - p2 * 3.0f + p3) * t3) * 0.5f;
	}
}

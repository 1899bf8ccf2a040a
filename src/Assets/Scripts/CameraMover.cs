using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// Moves its transform along a path of MoveNodes (a smooth curve through their positions) at a given speed,
/// eased over the whole path by a HOTween tween.
/// </summary>
public class CameraMover : MonoBehaviour
{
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

	// Samples the Catmull-Rom curve through the node positions (MoveManager.CurvePoints) and measures it.
	private void BuildPath(List<MoveNode> nodes)
	{
		mPathPoints.Clear();
		mPathDistances.Clear();

		Vector3[] positions = new Vector3[nodes.Count];
		for (int i = 0; i < nodes.Count; i++)
		{
			positions[i] = nodes[i].transform.position;
		}

		mPathPoints.AddRange(MoveManager.CurvePoints(positions));
		mPathDistances.Add(0.0f);
		for (int i = 1; i < mPathPoints.Count; i++)
		{
			mPathDistances.Add(mPathDistances[i - 1] + Vector3.Distance(mPathPoints[i - 1], mPathPoints[i]));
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
}

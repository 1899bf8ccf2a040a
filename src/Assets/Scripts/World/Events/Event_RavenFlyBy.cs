/*
 * Runs a raven fly-by that only starts after a cooldown. On entering, the event aborts if a raven
 * already exists, the cooldown is still running, any of the listed locations is occupied, or the
 * player is looking too far down. Otherwise it spawns a fly-by raven at m_SpawnPos and hands the
 * raven this event. Each frame, OnUpdate checks whether the raven count has dropped to zero or the
 * raven has become invalid. When that happens it finishes the event, restarts the random cooldown
 * and orphans the raven. Start runs the cooldown once, so the first fly-by also waits.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class Event_RavenFlyBy : EventBase
{
	public GameObject m_RavenPrefab;
	public Transform m_SpawnPos;

	private Raven m_Raven;
	private bool m_Encountered;

	public float m_MinTimeUntilNextFlyBy = 45.0f;
	public float m_MaxTimeUntilNextFlyBy = 150.0f;
	public float m_MinVerticalFOV = 30.0f;

	private bool m_PreventNextFlyBy = false;
	private float m_TimeUntilNextFlyBy;
	private float m_TimerUntilNextFlyBy;

	private void Start ()
	{
		StartCoroutine(UpdateTimerUntilNextFlyBy());
	}

	public override void OnEnter()
	{
		base.OnEnter();

		m_Encountered = false;

		// This is the only abort path that also counts as an encounter.
		if (Raven.msCurrentRavensInWorld > 0 || m_PreventNextFlyBy)
		{
			//skip raven
			EncounterCounter++;
			EventManager.Instance.AbortEvent(this);
			return;
		}

		if (EventManager.Instance.IsLocationOccupied(EventLocationType.OUTSIDESHACK) ||
			EventManager.Instance.IsLocationOccupied(EventLocationType.AROUNDBRIDGE) ||
			EventManager.Instance.IsLocationOccupied(EventLocationType.ONBRIDGE) ||
			EventManager.Instance.IsLocationOccupied(EventLocationType.UNDERBRIDGE) ||
			EventManager.Instance.IsLocationOccupied(EventLocationType.INSIDESHACK) ||
			EventManager.Instance.IsLocationOccupied(EventLocationType.INSIDEBUS) ||
			EventManager.Instance.IsLocationOccupied(EventLocationType.BUS))
		{
			//Abort! Abort!
			EventManager.Instance.AbortEvent(this);
			return;
		}
		
		Transform playerTransform = GameManager.Instance.Player.transform.transform;
		// 57.2958 converts radians to degrees, so the angle between view and straight down is 0
		// looking down, 90 level and 180 up. With m_MinVerticalFOV 30, any angle below 60 (looking
		// over 30 degrees downward) aborts.
		float angle = 57.2958f * Mathf.Acos(Vector3.Dot(playerTransform.transform.forward, Vector3.down));
		angle = Mathf.Abs(angle);

		if (angle < 90.0f - m_MinVerticalFOV)
		{
			EventManager.Instance.AbortEvent(this);
			return;
		}
		
		GameObject raven = (GameObject)UnityEngine.Object.Instantiate(m_RavenPrefab, m_SpawnPos.position, m_SpawnPos.rotation);
		raven.name = "FlyBy_Raven";

		m_Raven = raven.GetComponent<Raven>();
		m_Raven.m_RavenType = Raven.Type.FLY_BY;
		
		m_Raven.EncounterRaven(raven.transform, this);
		m_Raven.TakeOwnership();
	}
	
	public override void OnUpdate()
	{
		mEventTimer += Time.deltaTime;
		
		if (Raven.msCurrentRavensInWorld <= 0 || m_Raven.CurrentState == Raven.State.INVALID)
        {
			EventManager.Instance.FinishEvent(this);
			// Restarts the cooldown, which immediately blocks fly-bys again.
			StartCoroutine(UpdateTimerUntilNextFlyBy());

			m_Raven.OrphanObject();
		}
	}
	
	public void AbortEvent()
	{
		EncounterCounter++;
		EventManager.Instance.AbortEvent(this);
	}
	
	public override void OnLeave()
	{
	}

	private IEnumerator UpdateTimerUntilNextFlyBy()
	{
		// Set before the wait so an OnEnter during the countdown takes the skip path.
		m_PreventNextFlyBy = true;
		m_TimerUntilNextFlyBy = 0.0f;
		m_TimeUntilNextFlyBy = Random.Range(m_MinTimeUntilNextFlyBy, m_MaxTimeUntilNextFlyBy);
		
		while (m_TimerUntilNextFlyBy < m_TimeUntilNextFlyBy)
		{
			m_TimerUntilNextFlyBy += Time.deltaTime;
			yield return null;
		}

		m_PreventNextFlyBy = false;
	}
}

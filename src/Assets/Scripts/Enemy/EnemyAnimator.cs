using UnityEngine;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(Rigidbody))]
public class EnemyAnimator : MonoBehaviour 
{
	private const float MOVEMENT_SPEED = 10.0f;
	private const float MOVEMENT_LERP_SPEED = 2.5f;

	private const float DIRECTION_TURNING_SPEED = 10.0f;
	private const float DIRECTION_LERP_SPEED = 2.0f;

	private Vector3 mLastPosition;
	private float mLastDirection;

	private Animator mAnimator;
	private Enemy mEnemy;

	private AnimatorStateInfo currentBaseState;			// a reference to the current state of the animator, used for base layer
	private AnimatorStateInfo layer2CurrentState;	// a reference to the current state of the animator, used for top layer

	public float animSpeed = 1.5f;				// a public setting for overall animator animation speed
	public float lookSmoother = 3f;				// a smoothing setting for camera motion

	// Use this for initialization
	void Start () 
	{
		mAnimator = gameObject.GetComponent<Animator>();
		if ( mAnimator.layerCount == 2 )
		{
			mAnimator.SetLayerWeight(1, 1.0f);	
		}
		mEnemy = GetComponentInParent<Enemy>();

		mLastDirection = 0.0f;		
	}

	void FixedUpdate()
	{
		float direction = 0.0f;
		float lastDir = mAnimator.GetFloat("Direction");
		float lastSpeed = mAnimator.GetFloat("Speed");

		if ( mEnemy.CurrentState != CharacterStates.FALL && mEnemy.CurrentState != CharacterStates.LAND )
		{
			// Yaw change since the last step, wrapped. From 350 to 10 the raw delta is -340, which
			// wraps to 20. It is then scaled by 10 and lerped, giving a clamped turn value in [-1,
			// 1].
			direction = mEnemy.mModelTransform.eulerAngles.y;
			direction -= mLastDirection;

			// keep it in the range [-180, 180]
			if ( direction > 180 )
			{
				direction -= 360;
			} 
			else if ( direction < -180 )
			{
				direction += 360;
			} 

			// scale up and lerp
			direction *= DIRECTION_TURNING_SPEED;
			// Inside FixedUpdate, Time.deltaTime returns the fixed step.
			direction = Mathf.Lerp( lastDir, direction, Time.deltaTime * DIRECTION_LERP_SPEED );		
			direction = Mathf.Clamp( direction, -1.0f, 1.0f );

			mAnimator.SetFloat( "Direction", direction );
		}
			
		if ( mEnemy.CurrentState != CharacterStates.FALL && mEnemy.CurrentState != CharacterStates.LAND && mEnemy.CurrentState != CharacterStates.WAIT )
		{			
			if ( mEnemy.CurrentState != CharacterStates.RUNTOWARDS && mEnemy.EnemyID != Enemy.EENEMYID.LILLIAN )
			{
				transform.localPosition = Vector3.zero;				
			}

			// Distance moved per fixed step times 10; 0.05 units gives 0.5 before smoothing.
			float speed = Vector3.Distance( mLastPosition, transform.position ) * MOVEMENT_SPEED;
			speed = Mathf.Lerp( lastSpeed, speed, Time.deltaTime * MOVEMENT_LERP_SPEED );
			speed = Mathf.Clamp(speed, -1.0f, 1.0f);

			mAnimator.SetFloat( "Speed", speed );		
		}
		else 
		{
			mAnimator.SetFloat( "Speed", 0.0f );		
		}

		mLastPosition = transform.position;
		// Recorded even during FALL and LAND, so turning resumes from the current yaw afterwards.
		mLastDirection = mEnemy.mModelTransform.eulerAngles.y;
	}
}

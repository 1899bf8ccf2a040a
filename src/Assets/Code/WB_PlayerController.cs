using UnityEngine;

// The player of the WickButt mini-game: walks (and runs) with WASD / the arrows, looks with the mouse, and loses
// sanity while Wickbutt is in sight (WB_AI drains it); with no sanity left, Wickbutt has the player.
[RequireComponent(typeof(CharacterController))]
public class WB_PlayerController : MonoBehaviour
{
	public Camera m_MainCamera;			// the player's eyes, a child of this object
	public Transform[] visionPoints;	// points on the player that Wickbutt looks for
	public float Sanity = 1.0f;

	public float mWalkSpeed = 3.0f;
	public float mRunSpeed = 6.0f;
	public KeyCode mRunKey = KeyCode.LeftShift;
	public float mLookSensitivity = 2.0f;
	public float mMaxLookAngle = 80.0f;

	private CharacterController mCharacterController;
	private float mPitch = 0.0f;
	private float mFallSpeed = 0.0f;
	private int mReportedSanity = 9;	// whole tenths of sanity left at the last report

	void Awake()
	{
		mCharacterController = GetComponent<CharacterController>();
	}

	void Start()
	{
		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Locked;
	}

	void Update()
	{
		if (WB_Game.Instance.State != WB_Game.GameState.Playing)
			return;

		if (Sanity <= 0.0f)
		{
			WB_Game.Instance.GameOver(WB_Game.GameOverType.DeathByWickbutt);
			return;
		}

		// report the sanity lost, a tenth at a time
		int tenths = (int)(Sanity * 10.0f);
		if (tenths < mReportedSanity)
		{
			mReportedSanity = tenths;
			Debug.Log("WickButt: sanity " + (int)(Sanity * 100.0f) + "%");
		}

		// look: turn the body, tilt the camera
		transform.Rotate(Vector3.up, Input.GetAxis("Mouse X") * mLookSensitivity);
		mPitch = Mathf.Clamp(mPitch - Input.GetAxis("Mouse Y") * mLookSensitivity, -mMaxLookAngle, mMaxLookAngle);
		m_MainCamera.transform.localRotation = Quaternion.Euler(mPitch, 0.0f, 0.0f);

		// move
		Vector3 move = transform.forward * Input.GetAxis("Vertical") + transform.right * Input.GetAxis("Horizontal");
		if (move.magnitude > 1.0f)
		{
			move = move.normalized;
		}
		float speed = Input.GetKey(mRunKey) ? mRunSpeed : mWalkSpeed;

		if (mCharacterController.isGrounded)
		{
			mFallSpeed = 0.0f;
		}
		mFallSpeed += Physics.gravity.y * Time.deltaTime;

		mCharacterController.Move((move * speed + Vector3.up * mFallSpeed) * Time.deltaTime);
	}
}

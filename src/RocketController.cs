/*
 * Steers the player's rocket from the arrow keys or from touches on the MoveLeft and MoveRight
 * objects. It builds a steering value in [-1, 1] that drifts back toward 0 once input stops. The
 * input handlers only change steerValue and touchUP. While GameMaster reports FLYING, FixedUpdate
 * sets velocity from steering and thrust, clamps the position to Boundary, tilts the rocket and,
 * in MARATHON mode, counts distance. In any other state the rocket is held still.
 */
using UnityEngine;
using DG.Tweening;
using HedgehogTeam.EasyTouch;

[System.Serializable]
public class Boundary
{
	/// <summary>
	/// World-space limits applied to the rigidbody's x and z position on each physics step; y is
	/// left unclamped.
	/// </summary>
	public float xMin, xMax, zMin, zMax;
}

public class RocketController : MonoBehaviour
{
	public float speedHorizontal;
	public float tilt;
	public Boundary boundary;
	public GameObject MoveRight;
	public GameObject MoveLeft;
	
	private enum Direction { LEFT, RIGHT, NONE }
	private Direction RocketDirection;
	private Direction RocketDirectionWas;
	public float steerValue;
	/// <summary>
	/// Steering change per second. From 0, holding one direction reaches full lock of 1 in about
	/// 0.67 s.
	/// </summary>
	private float steerConstant = 1.5f;
	public float rocketThrust = 0.6f;  // To apply constant upper thrust. Change it to change forward speed.
	public bool touchUP = true;
	

	void OnEnable ()
	{
		// Subscribed here and removed in OnDisable, so each enable adds the handlers once and a
		// disabled rocket ignores touches.
		EasyTouch.On_TouchStart += OnTouchStartHandler;
		EasyTouch.On_TouchDown += OnTouchDownHandler;
		EasyTouch.On_TouchUp += OnTouchUpHandler;
		
		RocketDirection = Direction.NONE;
		RocketDirectionWas = Direction.NONE;
		steerValue = 0;
	}
	
	void OnDisable ()
	{
		EasyTouch.On_TouchStart -= OnTouchStartHandler;
		EasyTouch.On_TouchDown -= OnTouchDownHandler;
		EasyTouch.On_TouchUp -= OnTouchUpHandler;
		steerValue = 0;
	}

	void OnDestroy()
	{
		steerValue = 0;
	}

	// For testing: Left-Right Arrow Keys
	void Update()
	{
		if (Input.GetKey("left"))
		{
				SteerPlayerLeft();
		}
	
		if (Input.GetKey("right"))
		{
				SteerPlayerRight();
		}

		if (Input.GetKeyUp("left"))
		{
			touchUP = true;
		}

		if (Input.GetKeyUp("right"))
		{
			touchUP = true;
		}
	}
	
	// Touch Start
	void OnTouchStartHandler(Gesture gesture)
	{
		if (gesture.pickedObject == MoveLeft || gesture.pickedObject == MoveRight)
		{
			// A fresh press on either button restarts steering from 0 instead of continuing from
			// the decaying value.
			steerValue = 0;
		}
	}
	
	// Move while finger is on the button
	void OnTouchDownHandler(Gesture gesture)
	{
		if (gesture.pickedObject == MoveLeft)
		{
			SteerPlayerLeft();
		}
		else if (gesture.pickedObject == MoveRight)
		{
			SteerPlayerRight();
		}
	}
	
	void SteerPlayerLeft()
	{
		steerValue -= steerConstant * Time.deltaTime;
		if (steerValue <= -1.0f)
		{
			steerValue = -1.0f;
		}
		RocketDirection = Direction.LEFT;
		touchUP = false;
	}
	
	void SteerPlayerRight()
	{
		steerValue += steerConstant * Time.deltaTime;
		if (steerValue >= 1.0f)
		{
			steerValue = 1.0f;
		}
		RocketDirection = Direction.RIGHT;
		touchUP = false;
	}

	// After finger is lifted
	void OnTouchUpHandler(Gesture gesture)
	{
		touchUP = true;
	}

	// Rocket controller logic
	void FixedUpdate()
	{
		if (touchUP && steerValue > 0)
		{
			// With no input, steering returns toward 0 at the same rate it built up. The clamp
			// stops it at 0 rather than overshooting.
			steerValue = Mathf.Clamp(steerValue - steerConstant * Time.deltaTime, 0, 2);
		}
		else if (touchUP && steerValue < 0)
		{
			steerValue = Mathf.Clamp(steerValue + steerConstant * Time.deltaTime, -2, 0);
		}

		if (Singleton<GameMaster>.Instance.playerState == GameMaster.PlayerState.FLYING)
		{
			// Vector for the local direction of the space ship.
			Vector3 locForward = new Vector3 (steerValue, rocketThrust, 0);
			
			// Current velocity = direction * forwardSpeed.
			GetComponent<Rigidbody>().velocity = locForward * speedHorizontal;
			
			// Restrict inside playing area.
			GetComponent<Rigidbody>().position = new Vector3 (
				Mathf.Clamp (GetComponent<Rigidbody>().position.x, boundary.xMin, boundary.xMax),
				GetComponent<Rigidbody>().position.y,
				Mathf.Clamp (GetComponent<Rigidbody>().position.z, boundary.zMin, boundary.zMax)
				);
			
			// Example: with steerValue 0.5 and speedHorizontal 10, the x velocity is 5, so a tilt
			// of 2 rolls the rocket -10 degrees about z.
			GetComponent<Rigidbody>().rotation = Quaternion.Euler (0.0f, 0.0f, GetComponent<Rigidbody>().velocity.x * -tilt);

			if (Singleton<GameMaster>.Instance.GAMEMODE == GameMaster.GameMode.MARATHON)
			{
				Singleton<GameMaster>.Instance.birdDistance++;
				Singleton<GUIManager>.Instance.heightLabelInGame.text = Singleton<GameMaster>.Instance.birdDistance + " m";
			}
		}
		else
		{
			GetComponent<Rigidbody>().velocity = new Vector3 (0, 0, 0);
		}
	}
	

}

/*
 * Keeps the camera on the coin through a small state machine. LateUpdate turns it toward the coin
 * in LookAt. Once the coin has nearly stopped, it moves to MoveTowards and parks the camera behind
 * the coin as seen from targetKale, then settles in Steady. Update runs the pinch zoom and
 * one-finger orbit each unpaused frame, and both move the camera only in Steady. A coinSpeed above
 * 1.8 sends the camera back to LookAt from any state. The touch fields and mouseOrbit carry state
 * from one frame to the next.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
public enum CameraState
{
	Steady,
	Init,
	LookAt,
	MoveTowards
}


public class OnlineMultiplayerCamera : MonoBehaviour {
	public Rigidbody coin;
	public CameraTouch cameraTouch;

	public float zoomSpeed=0.5f;
	public float camLookDumping;
	public float camMoveDumping;
	public float mouseOrbitSpeed;
	public float camVerticalMax;
	public float camVerticalMin;

	public Transform targetKale;
	public CameraState camState;
	
	public MultiplayerWoodBallManager controller;
	
	/// <summary>
	/// Bit mask for layer 8. It is ORed with lmb (layer 9) so the orbit raycast only hits those two
	/// layers.
	/// </summary>
	private LayerMask lmc=1<<8;
	private LayerMask lmb=1<<9;
	
	private Touch touch;
	private Touch touchZero;
	private Touch touchOne;
	
	private Ray ray;
	private RaycastHit rayhit;
	
	private Quaternion rotation;
	private Transform coinTransform;
	
	private float camVertical;
	
	private Vector3 diff;
	
	private bool mouseOrbit;
	private Vector2 touchZeroPrevPos;
	private Vector2 touchOnePrevPos;
	private float currDist;
	private float lastDist;
	private float zoomFactor;
	private float magnitude;
	private Camera cam;
	private OnlineMultiplayerController onlineMTController;
	void Awake()
	{
			camState=CameraState.LookAt;
			coinTransform=coin.transform;
			cam=GetComponent<Camera>();
			onlineMTController=OnlineMultiplayerController.Instance;
	}
	void Update()
	{
		{
			if(!onlineMTController.GamePaused)
			{
				Pinch2Zoom();
				TouchOrbit();
				// The check runs every unpaused frame, so a moving coin cancels orbiting or
				// zooming and restarts the LookAt to Steady sequence.
				if(controller.coinSpeed>1.8f)
				{
					camState=CameraState.LookAt;
				}
			}
		}
	}
	
	void LateUpdate()
	{
		if(!onlineMTController.GamePaused)
		{
			switch(camState)
			{
			case CameraState.LookAt:
				rotation=Quaternion.LookRotation(coinTransform.position-transform.position);
				transform.rotation=Quaternion.Slerp(transform.rotation,rotation,Time.deltaTime*camLookDumping);
				
				// The Slerp step only approaches the target rotation. The switch waits until the
				// gap is under 0.1 degrees and the coin's squared speed is under 0.5.
				if(Quaternion.Angle(transform.rotation,rotation)<0.1f)
				{
					if(coin.velocity.sqrMagnitude<0.5f)
					{
						camState=CameraState.MoveTowards;
					}
				}
				break;
				
			case CameraState.MoveTowards:
				float distance;
				if (targetKale == controller.otherKale) {
						distance = 3;
				} else {
						distance = 4;
				}
				// Places the camera on the far side of the coin from targetKale. For example, coin
				// at (0,0,0) and otherKale at (0,0,10) give (0,0,-1)*3 = (0,0,-3), and the height
				// is then set to 2.5.
				Vector3 movepos=coinTransform.position+(coinTransform.position-targetKale.position).normalized*distance;
				if (targetKale == controller.otherKale) {
						movepos.y = 2.5f;
				} else {
						movepos.y = 3.5f;
				}
				transform.position=Vector3.MoveTowards(transform.position,movepos,Time.deltaTime*camMoveDumping);
				transform.LookAt(coinTransform);
				// A squared distance under 0.1 means within about 0.32 units.
				if((transform.position-movepos).sqrMagnitude<0.1f)
				{
					camState =  CameraState.Steady;
				}
				break;

			}
		}


	}
	
	void Pinch2Zoom()
	{
		if ( Input.touchCount == 2 && camState==CameraState.Steady) {
			touchZero = Input.GetTouch (0);
			touchOne = Input.GetTouch (1);  
			ExecuteZoom();
		}
	}
	
	void TouchOrbit()
	{
		if(Input.touchCount==1)
		{
			touch=Input.GetTouch(0);
			if(UserSessionScript.Instance.shoot2==1)
			{
				if(cameraTouch.isOrbit)
				{
					ExecuteOrbit();
				}
			}
			else
			{
					ExecuteOrbit();
			}

		}
	}
	
	void ExecuteOrbit()
	{
		if(touch.phase==TouchPhase.Began)
		{
			mouseOrbit=false;
			ray=cam.ScreenPointToRay(touch.position);
			// Orbiting is armed only when the touch starts on something within 10 units on layer 8
			// or 9 that is not tagged "coin". A miss leaves mouseOrbit false for the whole drag.
			if(Physics.Raycast(ray,out rayhit,10f,lmb|lmc))
			{
				if(!rayhit.transform.tag.Equals("coin"))
				{
					mouseOrbit=true;
					UserSessionScript.Instance.isOrbitUsed=true;
				}
			}
		}
		if(touch.phase==TouchPhase.Moved && mouseOrbit&& camState==CameraState.Steady)
		{
			// camVertical is 1 when the camera is level and falls as it pitches. It is checked
			// before and after the vertical rotation.
			camVertical=Vector3.Dot(transform.up,Vector3.up);
			float axis_h=touch.deltaPosition.x;
			float axis_v=-touch.deltaPosition.y;
			
			transform.RotateAround(coinTransform.position,Vector3.up,axis_h*mouseOrbitSpeed*Time.deltaTime);
			if(camVertical >= camVerticalMin && camVertical <= camVerticalMax)
			{
				transform.RotateAround(coinTransform.position,transform.right,axis_v*mouseOrbitSpeed*Time.deltaTime);
				camVertical=Vector3.Dot(transform.up,Vector3.up);
				if(camVertical< camVerticalMin || camVertical > camVerticalMax)
				{
					// Undoes the pitch when it crossed camVerticalMin or camVerticalMax, so the
					// camera stops at the limit. Horizontal rotation is never limited.
					transform.RotateAround(coinTransform.position,transform.right,-axis_v*mouseOrbitSpeed*Time.deltaTime);
				}
			}	
		}
		
		if(touch.phase==TouchPhase.Ended)
		{
			mouseOrbit=false;
		}
	}
	
	void ExecuteZoom()
	{
		UserSessionScript.Instance.isZoomUsed=true;
		touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
		touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
		
		currDist = Vector2.Distance(touchZero.position , touchOne.position);
		lastDist = Vector2.Distance(touchZeroPrevPos , touchOnePrevPos);
		// Pinching in gives a positive value, which moves the camera away from the coin. For
		// example, fingers 200 px apart last frame and 190 now give 10, clamped to 1.
		zoomFactor=Mathf.Clamp(lastDist-currDist,-1f,1f);
		
		
		diff=transform.position-coinTransform.position;
		magnitude=diff.magnitude;
		diff=diff.normalized;
		// Distance is kept strictly between 1.5 and 7, and a step that leaves that range is
		// undone. If the camera already sits outside it, zoom does nothing.
		if(magnitude > 1.5f && magnitude < 7f )
		{
			transform.position=transform.position+diff*zoomFactor*zoomSpeed*Time.deltaTime;
			diff=transform.position-coinTransform.position;
			magnitude=diff.magnitude;
			diff=diff.normalized;
			if(magnitude<=1.5f || magnitude>=7f)
			{
				transform.position=transform.position-diff*zoomFactor*zoomSpeed*Time.deltaTime;
			}
		}
	}
}

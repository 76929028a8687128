/*
 * Orbits the camera around rotateAtObj from touch input, keeping a pitch (RotationX), a yaw
 * (RotationY) and a Distance that UpdateCameraPos turns into a position every frame. Update runs
 * queued events first. It then either plays a resume animation driven by three clTimerBetweenValue
 * lerps, or runs a stand/drag/scale state machine in which one finger in the upper screen area
 * drags and two fingers pinch-zoom. Drag writes axis values and the RigidX/RigidY speed factors,
 * which keep decaying after release, so rotation coasts to a stop. Start calls BeginTutorial, so
 * no input is handled until EndTutorial is called, and Pause stops input until Resume.
 */
using UnityEngine;
using DG.Tweening;

public class CameraRotate : MonoBehaviour
{
    public float speed = 10;
	
	/// <summary>
	/// True while a single touch is moving. RigidX and RigidY hold their speed while it is set and
	/// decay it once it clears.
	/// </summary>
	private bool onDrag;
    private float curSpeedX;
    private float curSpeedY;
    private float axisX;
    private float axisY;
    /// <summary>
    /// Drag strength: the length of the halved axis vector, capped at Camera_Rotate_Sensitivity and
    /// never zero. It divides the coast-down rate in RigidX and RigidY, so a stronger swipe coasts
    /// longer.
    /// </summary>
    private float cXY;
    public GameObject rotateAtObj;
    public GameObject TestObj; 

    private bool startPosFlag;
	
	public float distance;
	private float distanceX;
	private float distanceY;
	private float lastFrameScaleDistance;
	private Vector2 lastTouchPos1 = Vector2.zero;
	private Vector2 lastTouchPos2 = Vector2.zero;
	private float zoomSpeed = 1000;
	private float MaxZoom = 400;
	private float Minoom = -400;
	public float minDistance = 24;
	public float maxDistance = 35;
	public float MinRoateX;
	public float MaxRoateX = 120.0f;

	/// <summary>
	/// Set only when the drag touch began in the upper screen area. Moves are ignored until then.
	/// </summary>
	private bool beginClick = false;
	/// <summary>
	/// Set once both pinch touches are in the upper screen area. It stays set until all touches
	/// lift.
	/// </summary>
	private bool beginMove = false;
	
	public float RotationX;
	public float RotationY;

	public float Distance {
		get { return distance; }
		set { distance = value;  }
	}
	private bool isWork = true;

    /// <summary>
    /// While true, Update returns right after running events.
    /// </summary>
    bool isTutorial;

    clTimerBetweenValue lerpForX;
    clTimerBetweenValue lerpForY;
    clTimerBetweenValue lerpForDistance;

    /// <summary>
    /// True while the lerps animate the camera back to the SceneConfig defaults. It blocks touch
    /// input and makes repeated ResumeCameraPos calls do nothing.
    /// </summary>
    bool isResuming;

    /// <summary>
    /// Records that a drag started at guide step 12, so lifting all fingers can broadcast 14
    /// exactly once.
    /// </summary>
    bool isSendMsg;

    NormalEventContainer    normalEventContainer;

    private Vector3 originalPos = new Vector3(0, 0, 1);

	void Start()
	{
        normalEventContainer = new NormalEventContainer();

        RotationX = SceneConfig.Camera_Default_RotateX;
        RotationY = SceneConfig.Camera_Default_RotateY;

        lerpForX = new clTimerBetweenValue(SceneConfig.Camera_Resume_Time, 0, 1, false);
        lerpForY = new clTimerBetweenValue(SceneConfig.Camera_Resume_Time, 0, 1, false);
        lerpForDistance = new clTimerBetweenValue(SceneConfig.Camera_Resume_Time, 0, 1, false);

        isResuming = false;

        curState = state.eStand;

        // The camera stays at the default pose until EndTutorial is called. The UpdateCameraPos
        // call that follows places it there at once.
        BeginTutorial();
        UpdateCameraPos();
	}

    public void AddNormalEvent(NormalEventBase evnt)
    {
        normalEventContainer.Add(evnt);
    }

	public void BeginTutorial()
	{
		isTutorial = true;
	}

	public void EndTutorial()
	{
		isTutorial = false;
	}

    public void Pause()
    {
        isWork = false;
    }

    /// <summary>
    /// Clears drag, pinch and axis state, so input held across the pause does not keep rotating.
    /// </summary>
    public void Resume()
    {
        isWork = true;
        ResetCtrlState();
    }

    public void ResetCtrlState()
    {
        onDrag = false;
        beginMove = false;
        axisY = 0;
        axisX = 0;
        curState = state.eStand;
    }

    /// <summary>
    /// Zeroes only the axes and leaves curSpeedX/Y untouched. A switch between drag and pinch
    /// therefore stops rotation input without disturbing the state.
    /// </summary>
    public void ResetPropty()
    {
        axisY = 0;
        axisX = 0;
    }

    public void ResumeCameraPos()
    {
        if (isResuming)
        {
            return;
        }

        // Shifts RotationX by whole turns toward the default, so the lerp does not spin through
        // extra revolutions; the int cast truncates toward zero. With a default of 30, a RotationX
        // of 750 gives offset -2 and rotateX 30, so nothing moves.
        float originalDiffX = SceneConfig.Camera_Default_RotateX - RotationX;
        int originalOffsetX = (int)(originalDiffX / 360.0f);
        float rotateX = RotationX + originalOffsetX * 360;

        float diffRotateX = Mathf.Abs(rotateX - SceneConfig.Camera_Default_RotateX);
        // If the angle is still more than half a turn away, one more turn is taken so the lerp
        // goes the short way. With a default of 30, a RotationX of 250 becomes -110, a 140-degree
        // move instead of 220.
        if (diffRotateX > 180)
        {
            if (SceneConfig.Camera_Default_RotateX < RotationX)
            {
                rotateX -= 360;
            }
            else
            {
                rotateX += 360;
            }
        }

        lerpForX.resetFloat(rotateX, SceneConfig.Camera_Default_RotateX);

        // Yaw gets the same whole-turn and short-way wrapping; this matters more here because
        // Update never clamps yaw.
        float originalDiffY = SceneConfig.Camera_Default_RotateY - RotationY;
        int originalOffsetY = (int)(originalDiffY / 360.0f);
        float rotateY = RotationY + originalOffsetY * 360;

        float diffRotateY = Mathf.Abs(rotateY - SceneConfig.Camera_Default_RotateY);
        if (diffRotateY > 180)
        {
            if (SceneConfig.Camera_Default_RotateY < RotationY)
            {
                rotateY -= 360;
            }
            else
            {
                rotateY += 360;
            }
        }

        lerpForY.resetFloat(rotateY, SceneConfig.Camera_Default_RotateY);

        lerpForDistance.resetFloat(Distance, SceneConfig.Camera_Default_Distance);

        isResuming = true;
    }

    /// <summary>
    /// eStand waits for touches, eDrag rotates with one finger and eScale pinch-zooms. Any frame
    /// with no touches returns to eStand.
    /// </summary>
    enum state
    {
        eStand = 1,
        eDrag,
        eScale
    };

    state curState;

    void Update()
    {
        // Events run every frame, even during the tutorial, a pause or a resume.
        normalEventContainer.Run(Time.deltaTime);

        if (isTutorial)
            return;

        if (!isWork)
            return;

        if (isResuming)
        {
            RotationX = lerpForX.fRun(Time.deltaTime);
            RotationY = lerpForY.fRun(Time.deltaTime);
            Distance = lerpForDistance.fRun(Time.deltaTime);

            UpdateCameraPos();

            // All three lerps were built with Camera_Resume_Time, so only the X lerp is checked to
            // end the resume.
            if (lerpForX.isFinished())
            {
                isResuming = false;
                ResetCtrlState();
            }

            return;
        }

        if (curState == state.eStand)
        {      
            // Two or more fingers start a pinch immediately. The starting finger gap is stored so
            // the first ScaleUpdate measures change from it.
            if (Input.touchCount > 1)
            {
                if (MergeLogic.MergeGlobalData.GetInstance().GetNewPlayerGuide() == 14)
                    CollectLogic.MergeLogicManager.m_Instance.BroadCastGuideLine(15);

                curState = state.eScale;
                calculateDistance ();
                ResetPropty();
            }
            else if (Input.touchCount == 1)
            {
                // Screen y grows upward from the bottom, so only a touch in the top 40% of the
                // screen starts a drag.
                if (Input.GetTouch(0).position.y >= Screen.height * 0.6f)
                {
                    if (MergeLogic.MergeGlobalData.GetInstance().GetNewPlayerGuide() == 12)
                    {
                        isSendMsg = true;
                        CollectLogic.MergeLogicManager.m_Instance.BroadCastGuideLine(13);
                    }

                    curState = state.eDrag;
                    ResetPropty();
                    // DragUpdate runs in this same frame so the Began phase that sets beginClick
                    // is not missed.
                    DragUpdate();
                }
            }
        }
        else if (curState == state.eDrag)
        {
            DragUpdate();

            // A second finger during a drag switches to pinch and zeroes the axes, so the drag
            // stops rotating.
            if (Input.touchCount > 1)
            {
                if (MergeLogic.MergeGlobalData.GetInstance().GetNewPlayerGuide() == 14)
                    CollectLogic.MergeLogicManager.m_Instance.BroadCastGuideLine(15);

                curState = state.eScale;
                calculateDistance();
                ResetPropty();
            }
        }
        else if (curState == state.eScale)
        {
            ScaleUpdate();

            // The pinch ends only when every finger lifts; dropping to one finger stays in eScale.
            if (Input.touchCount == 0)
            {
                if (MergeLogic.MergeGlobalData.GetInstance().GetNewPlayerGuide() == 14)
                    CollectLogic.MergeLogicManager.m_Instance.BroadCastGuideLine(16);

                ResetCtrlState();
            }
        }

        // This runs after every state, so lifting all fingers always returns to eStand and clears
        // both gates. It leaves the axes set, so the Rigid speeds can coast.
        if (Input.touchCount == 0)
        {
            if (isSendMsg && MergeLogic.MergeGlobalData.GetInstance().GetNewPlayerGuide() == 12)
            {
                CollectLogic.MergeLogicManager.m_Instance.BroadCastGuideLine(14);

                isSendMsg = false;
            }

            curState = state.eStand;
            beginClick = false;
            beginMove = false;

        }

        // Vertical drag (axisY) changes pitch and horizontal drag (axisX) changes yaw, each scaled
        // by its decaying speed factor. Only pitch is clamped, to the MinRoateX..MaxRoateX range.
        RotationX += axisY * RigidY();
        RotationY += axisX * RigidX();

        if (RotationX > MaxRoateX)
            RotationX = MaxRoateX;

        if (RotationX < MinRoateX)
            RotationX = MinRoateX;

        UpdateCameraPos();
    }

    /// <summary>
    /// Reads one-finger motion into the axes. On release onDrag clears but the axes keep their last
    /// values, which the Rigid speeds then scale down to nothing.
    /// </summary>
    private void DragUpdate()
    {
        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                if (Input.GetTouch(0).position.y >= Screen.height * 0.6f)
                {
                    beginClick = true;
                }
            }

            if (beginClick)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    onDrag = true;
                    // The Mouse X/Mouse Y input axes are halved, and cXY is their combined length.
                    axisX = Input.GetAxis("Mouse X") * 0.5f;
                    axisY = Input.GetAxis("Mouse Y") * 0.5f;
                    cXY = Mathf.Sqrt(axisX * axisX + axisY * axisY);
                    if (cXY >= SceneConfig.Camera_Rotate_Sensitivity)
                        cXY = SceneConfig.Camera_Rotate_Sensitivity;

                    // A zero-length move would make cXY divide by zero in RigidX/RigidY, so it
                    // becomes 1 and the axes are set to zero, giving no rotation.
                    if (cXY == 0)
                    {
                        cXY = 1;
                        axisX = 0;
                        axisY = 0;
                    }
                }

                if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
                {
                    onDrag = false;
                    beginClick = false;
                }
            }
        }
    }

	/// <summary>
	/// Needs two touches; it is only reached when touchCount &gt; 1.
	/// </summary>
	private void calculateDistance()
	{
		lastFrameScaleDistance = (Input.GetTouch(0).position - Input.GetTouch(1).position).magnitude;
	}
	
	/// <summary>
	/// Zooms by the change in finger gap since the last step. The change times deltaTime times 3 is
	/// taken off Distance, so spreading the fingers 20 px in a 0.02 s frame moves the camera 1.2
	/// units closer.
	/// </summary>
	private void ScaleUpdate()
	{
		if (Input.touchCount > 1) 
		{
			Vector2 pos1 = Input.GetTouch(0).position;
			Vector2 pos2 = Input.GetTouch(1).position;

			// Zoom waits until both fingers are in the upper 40% of the screen, then keeps working
			// wherever they move.
			if (!beginMove && pos1.y >= Screen.height * 0.6f && pos2.y >= Screen.height * 0.6f)
			{
				beginMove = true;
			}

			// Before beginMove is set the stored gap is not refreshed, so the first zoom step
			// measures from the gap at pinch start.
			if (beginMove)
			{
				float currDistance = (Input.GetTouch (0).position - Input.GetTouch (1).position).magnitude;
				float offset = currDistance - lastFrameScaleDistance;
				float ratio = offset * Time.deltaTime;
				ratio *= 0.5f;
				ZoomPosition (ratio * 6);

				lastFrameScaleDistance = currDistance;
			}
		}
	}

    /// <summary>
    /// Rotates the unit +Z vector by pitch and yaw and puts the camera Distance units from
    /// rotateAtObj along it, facing the target. With both angles at 0 the camera sits on the
    /// target's +Z side; a yaw of 90 moves it to the +X side.
    /// </summary>
    public void UpdateCameraPos()
    {
        Quaternion q = Quaternion.Euler(RotationX, RotationY, 0);
        Matrix4x4 m = Matrix4x4.TRS(Vector3.zero, q, Vector3.one);
        Vector3 v = m.MultiplyVector(originalPos);

        this.transform.position = rotateAtObj.transform.position + v * Distance;
        this.transform.LookAt(rotateAtObj.transform);
    }

    private float GetDistance(Vector2 pos1, Vector2 pos2)
    {
        if (lastTouchPos1 == Vector2.zero && lastTouchPos2 == Vector2.zero)
        {
            return 0;
        }
        return (pos2 - pos1).sqrMagnitude - (lastTouchPos2 - lastTouchPos1).sqrMagnitude;
    }

    /// <summary>
    /// Positive values move the camera closer. Distance is clamped to the minDistance..maxDistance
    /// range.
    /// </summary>
    private void ZoomPosition(float forward)
    {
        Distance -= forward;

        if (Distance < minDistance)
            Distance = minDistance;

        if (Distance > maxDistance)
            Distance = maxDistance;

        transform.position = transform.position + forward * transform.forward;
    }

	/// <summary>
	/// Returns the yaw speed factor. While dragging, the factor is reset to speed if it had run
	/// down to 0. After release it falls by 2 * speed / cXY per second until it reaches 0 and stays
	/// there. With speed 10 and cXY 1, the coast lasts half a second.
	/// </summary>
	public float RigidX()
	{
		
		if (onDrag)
		{
			
			if (curSpeedX <= 0)
				curSpeedX = speed;
		}
		else
		{
			
			if (curSpeedX > 0)
			{
				curSpeedX -= speed * 2 * Time.deltaTime / cXY;
				
			}
			
			else
				curSpeedX = 0;
		}

		return curSpeedX;
	}


	/// <summary>
	/// Applies the same rule to the pitch factor, kept separately in curSpeedY.
	/// </summary>
	public float RigidY()
	{
		
		if (onDrag)
		{
			
			if (curSpeedY <= 0)
				curSpeedY = speed;
		}
		else
		{
			if (curSpeedY > 0)
			{
				curSpeedY -= speed * 2 * Time.deltaTime / cXY;
				
			}
			else
				curSpeedY = 0;
		}

		return curSpeedY;
	}
}

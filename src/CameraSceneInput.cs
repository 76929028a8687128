/*
 * Turns a short one-finger tap into a chest-box open request. The press point is stored on Began,
 * and on Ended a ray is cast only if the finger moved no more than a width-scaled distance. A hit
 * whose bound ChestBoxBase allows clicks is broadcast to MergeLogicManager. Pause and Resume
 * switch the whole check off and on.
 */
using UnityEngine;

public class CameraSceneInput : MonoBehaviour
{
	private Camera      sceneCamera;
	private Vector3     pressPoint;
	private float       distance;
	private bool        isWork = true;

    void Awake()
    {
        sceneCamera = GetComponent<Camera>();
        // The tap tolerance scales with screen width; on a 1080-pixel-wide screen it is about 10
        // pixels.
        distance = 0.00925925925f * Screen.width;
    }

    void Start()
    {
    }
	
	void Update ()
    {
        if (!isWork)
            return;

        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);

            if (touch.phase == TouchPhase.Began)
            {
                pressPoint = touch.position;
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                Vector3 dest = touch.position;
                float mag = (dest - pressPoint).magnitude;
                if (mag <= distance)
                {
                    RayForChestBox(touch.position);
                }
            }
        }
	}

	void RayForChestBox(Vector3 clickPosition)
	{
		Ray ray = sceneCamera.ScreenPointToRay(clickPosition);
		RaycastHit hit = new RaycastHit ();
		// Only colliders on the ChestBox layer within 200 units count, and the hit object must
		// carry a ChestBoxMono.
		if (Physics.Raycast (ray, out hit, 200.0f, 1 << LayerMask.NameToLayer("ChestBox")))
		{
			GameObject obj = hit.collider.gameObject;
          
			ChestBoxBase chestBoxBase = obj.GetComponent<ChestBoxMono>().bindChestBox;
			if (chestBoxBase.isCouldClick)
			{
				CollectLogic.MergeLogicManager.m_Instance.BroadCastOpenChestBox(chestBoxBase.mType, chestBoxBase.mPos);
			}
		}
	}

    public void Pause()
    {
        isWork = false;
    }

    public void Resume()
    {
        isWork = true;
    }
}

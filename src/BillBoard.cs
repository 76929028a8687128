/*
 * Copies the assigned camera's Euler angles onto this object every frame and on each new
 * assignment, so both face the same way; without a camera nothing changes.
 */
using UnityEngine;

public class BillBoard : MonoBehaviour {
	private Camera _lookAtCamera;
	
	public Camera lookAtCamera
	{
		get
		{
			return _lookAtCamera;
		}
		set
		{
			_lookAtCamera = value;
			Calculate();
		}
	}
	
	void Start ()  {

	}
	
	// Update is called once per frame
	void Update () 
	{
		Calculate();
	}
	
	public void Calculate() 
	{
		if (lookAtCamera != null)
		{
			transform.eulerAngles = lookAtCamera.transform.eulerAngles;
		}
	}
}

/*
 * Component that ties a scene object to its ChestBoxBase data.
 */
using UnityEngine;
/// <summary>
/// 绑定宝箱物体
/// </summary>
public class ChestBoxMono : MonoBehaviour {
    public ChestBoxBase bindChestBox;

	void Start () 
	{
	    
	}
	
	void Update () 
	{
	    
	}
}

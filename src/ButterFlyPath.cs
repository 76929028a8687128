/*
 * Holds an ordered list of point objects and returns how many there are and the world position of
 * one by index.
 */
using UnityEngine;
/// <summary>
/// 蝴蝶海洋，获得固定蝴蝶坐标信息的绳子，蝴蝶会在绳子首尾与绳子随机点移动
/// </summary>
public class ButterFlyPath : MonoBehaviour {
    public GameObject[] PathList;

	void Start () 
	{
	    
	}
	
	void Update () 
	{
	    
	}

    public int GetPathLength()
    {
        return PathList.Length;
    }

    public Vector3 GetPos(int index)
    {
        return PathList[index].transform.position;
    }
}

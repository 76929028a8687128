using GameFrameWork;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Has no behaviour; Start and Update are empty.
/// </summary>
public class LogoLayer : MonoBehaviour {

    void Start () {
    }
	void Update () {
		
	}
}

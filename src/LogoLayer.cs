/*
 * An empty MonoBehaviour whose Start and Update do nothing.
 */
using GameFrameWork;
using UnityEngine;

public class LogoLayer : MonoBehaviour {

    void Start () {
    }
	void Update () {
		
	}
}

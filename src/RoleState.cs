/*
 * At start, adds an animation event to each clip named "mergeborn_1" in this Animator's
 * controller; the event calls test with 9, 0.8 s into the clip, and the Animator is then rebound.
 * test logs the value it receives.
 */
using UnityEngine;

public class RoleState : MonoBehaviour {

    //测试方法，可自行修改
    Animator mAnimator;
    // Use this for initialization
    void Start() {
        mAnimator = GetComponent<Animator>();
        RuntimeAnimatorController controller = mAnimator.runtimeAnimatorController;

        AnimationEvent evt = new AnimationEvent();
        evt.functionName = "test";
        // The event time is in seconds from the start of the clip.
        evt.time = 0.8f;
        evt.intParameter = 9;

        AnimationClip[] list = controller.animationClips;
        for (int i = 0; i < list.Length; i++)
        {
            if (list[i].name == "mergeborn_1")
            {
                controller.animationClips[i].AddEvent(evt);
            }
        }
        // Rebinds the Animator after the clip changes.
        mAnimator.Rebind();
    }

	// Update is called once per frame
	void Update () {

    }

    private void test(int a)
    {
        Debug.Log("test"+a);
    }
}

/*
 * Scales an audio source's volume every frame by how far this object is from a camera object,
 * multiplied by the audio manager's global sound level. Nothing changes until SetAudioSource and
 * SetCamera have both supplied non-null values.
 */
using UnityEngine;

public class ABAudioDistanceMono : MonoBehaviour
{
	AudioSource audioSource;
    GameObject cameraObj;
	float minDis;
	float maxDis;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        UpdateVolume();
    }

    public void UpdateVolume()
    {
        if (cameraObj != null && audioSource != null)
        {
            float gain = 0;
            float length = (gameObject.transform.position - cameraObj.transform.position).magnitude;

            // Gain falls linearly from 1 at minDis to 0 at maxDis. With minDis 5 and maxDis 15, a
            // distance of 10 gives 1 - 5/10 = 0.5.
            if (length <= minDis)
                gain = 1;
            else if (length >= maxDis)
                gain = 0;
            else
                gain = 1 - (length - minDis) / (maxDis - minDis);

            audioSource.volume = Single<ABAudioManagerDepend>.m_Instance.m_SoundValue * gain;
        }
    }

    public void SetAudioSource(AudioSource _audioSource)
    {
        audioSource = _audioSource;
    }

    public void SetCamera(GameObject camera,float _minDis,float _maxDis)
    {
        cameraObj = camera;
        minDis = _minDis;
        maxDis = _maxDis;
    }
}

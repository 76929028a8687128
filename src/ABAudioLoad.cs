/*
 * Loads audio clips one at a time from the music or sound folder under the application data path.
 * Callers queue requests with AddLoadEvent. Update starts a coroutine for the next request only
 * while none is running. The coroutine then tells the manager whether each load finished with a
 * clip or failed. The isLoading flag is what keeps loads serial, so each path through LoadAudio
 * must clear it or the queue stalls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ABAudioLoad : MonoBehaviour
{
    private static string preMusicPath;
    private static string preSoundPath;

    private static string fileMusicPath;
    private static string fileSoundPath;

    private bool isLoading;

    public ABAudioManagerDepend manager;

    class LocalLoadAudioPacket
    {
        public string name;
        public bool isMusic;
        public LocalLoadAudioPacket(string _name, bool _isMusic)
        {
            name = _name;
            isMusic = _isMusic;
        }
    }

    Queue<LocalLoadAudioPacket> loadQueue = new Queue<LocalLoadAudioPacket>();

    void Awake()
    {
        preMusicPath = "file://" + Application.dataPath + "/audio/music/";
        preSoundPath = "file://" + Application.dataPath + "/audio/sound/";


        fileMusicPath = Application.dataPath + "/audio/music/";
        fileSoundPath = Application.dataPath + "/audio/sound/";

    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (!isLoading && loadQueue.Count > 0)
        {
            isLoading = true;
            StartCoroutine(LoadAudio(loadQueue.Dequeue()));
        }
    }

    public void AddLoadEvent(string name, bool isMusic)
    {
        loadQueue.Enqueue(new LocalLoadAudioPacket(name, isMusic));
    }



    IEnumerator LoadAudio(LocalLoadAudioPacket packet)
    {
        string path = packet.isMusic ? fileMusicPath + packet.name : fileSoundPath + packet.name;

        // A missing file is reported as a failure without starting any request.
        if (System.IO.File.Exists(path))
        {
            WWW www = new WWW(packet.isMusic ? preMusicPath + packet.name : preSoundPath + packet.name);
            yield return www;

            AudioClip clip = www.GetAudioClip();
            // A file that cannot be read or decoded ends the request with an error.
            if (string.IsNullOrEmpty(www.error))
                manager.FinishLocalLoad(packet.name, clip, packet.isMusic);
            else
                manager.FailedLocalLoad(packet.name, packet.isMusic);
            www.Dispose();
            // Cleared only after the manager has been told the result, so the next queued load
            // starts on a later Update.
            isLoading = false;

        }
        else
        {
            manager.FailedLocalLoad(packet.name, packet.isMusic);
            isLoading = false;

        }
    }
}

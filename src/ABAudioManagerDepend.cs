/*
 * Plays background music and sound effects through one looping music AudioSource plus a new
 * AudioSource object for each sound. LoadMusicClip and LoadSoundClip store clips in keyed tables.
 * Each play call rebuilds the same key; when no clip is stored under it, sound calls do nothing
 * and music calls log a message. One-shots go into mSounds or a capped limit container, and loops
 * go into mLoopSounds under a caller handle. Update(SecTime) advances the music fades and destroys
 * finished one-shots. Init must run first, because it creates the roots, the music source and
 * every collection.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using GameFrameWork;

/// <summary>
/// 音效管理器，能够播放背景音乐，音效
/// 为了音效管理器的可重用性，该类写的极为小巧便于移植
/// </summary>
public class ABAudioManagerDepend : BaseManager<ABAudioManagerDepend>
{
    #region 声明类中使用的变量
    /// <summary>
    /// Static flag set by BeginLocalLoad and cleared by EndLocalLoad; FinishLocalLoad,
    /// FailedLocalLoad and both non-beta load paths clear it.
    /// </summary>
    public static bool BetaForSoundFlag;
    //公共变量  
    public GameObject AudioRoot;
    public GameObject MusicRoot;
    public GameObject SoundRoot;
    public GameObject AudioListener;
    public Dictionary<string, AudioClip> mAudios;
    /// <summary>
    /// Clip tables are keyed by keyPath, not by bare name: MusicKeyPath or SoundKeyPath plus the
    /// name, or the name plus BetaExtName in beta mode. For example, sound "hit" is looked up as
    /// "single/audio/sound/hit", so a clip plays only if it was stored under exactly that string.
    /// </summary>
    public Dictionary<string, AudioClip> mSoundClips;   //可播放的音效片段
    public Dictionary<string, AudioClip> mMusicClips;   //可播放的音乐片段
    /// <summary>
    /// Set by ChangeMusic and LerpChangeMusic, and cleared by StopMusic and at the start of
    /// LerpStopMusic. It gates ResumeMusic and the same-track early return.
    /// </summary>
    private bool isPlayingMusic = false;      //是否正在播放ｍｕｓｉｃ
    private ABAudioLoad mLocalLoad = null;

    //播放音乐的ａｕｄｉｏ
    public AudioSource mMusic;
    //播放音效的GameObject,能够同时播放多个音效
    public List<AudioSource> mSounds;
    /// <summary>
    /// Looping sources keyed by a caller-chosen handle rather than by clip, so one clip can loop
    /// under several handles. Update never reclaims them; only RemoveLoopSound and CleanSound
    /// destroy them.
    /// </summary>
    public Dictionary<string, AudioSource> mLoopSounds;

    /// <summary>
    /// One container per limit key, each capping how many of its one-shots may play at once;
    /// CreateLimitContainer must run before any AddLimit call with that key.
    /// </summary>
    private Dictionary<string, ABAudioLimitContainer> mLimitContainerMap;

    private const string mMusicPath = "Audio/Music/";
    private const string mSoundPath = "Audio/Sound/";
    //音乐渐变开启的插值
    private clTimerBetweenValue musicBeginLerp;
    //音乐渐变关闭插值
    private clTimerBetweenValue musicStopLerp;

    private Action localLoadCallBack;
    private string BetaExtName = ".ogg";

    /// <summary>
    /// Saved by CloseMusic and restored by OpenMusic. isMusicBegin starts true, so OpenMusic
    /// returns early until a close has stored a value, and this 0.7 default is never what it
    /// restores.
    /// </summary>
    private float mPreMusicValue = 0.7f;     //记录上一次开启以前的音量

    private float mPreSoundValue = 1.0f;

    //音乐的音量大小值
    public float mMusicValue = 0.7f;
    //音效的音量大小值
    public float mSoundValue = 1.0f;
    #region ab
    private string abMusicePath = "audio/music/";

    private string abSoundePath = "audio/sound/";

    private string SoundKeyPath = "single/audio/sound/";

    private string MusicKeyPath = "single/audio/music/";

    private bool isAudioBegin = true;

    /// <summary>
    /// Open/closed state for CloseMusic/OpenMusic. The guards make repeated calls no-ops, so a
    /// second close cannot overwrite the saved volume with 0.
    /// </summary>
    private bool isMusicBegin = true;

    private bool isSoundBegin = true;

    /// <summary>
    /// True only between PauseSound and StopSound/ResumeSound; while true, Update keeps non-playing
    /// one-shots instead of destroying them.
    /// </summary>
    private bool isSoundPause = false;


    #endregion

    /// <summary>
    /// Name without key prefix, compared by ChangeMusic and LerpChangeMusic to skip restarting the
    /// track already playing.
    /// </summary>
    public string CurMusicName = String.Empty;
    #endregion

    /// <summary>
    /// 声音管理初始化
    /// </summary>
    /// <param name="pParas"></param>
    public override bool Init(params object[] pParas)
    {
        // Every root is marked DontDestroyOnLoad, and music and one-shots are parented beneath
        // them, so they survive scene loads unless a caller reparents them.
        AudioRoot = new GameObject("AudioManager");
        GameObject.DontDestroyOnLoad(AudioRoot);
        MusicRoot = new GameObject("MusicRoot");
        GameObject.DontDestroyOnLoad(MusicRoot);
        MusicRoot.SetParent(AudioRoot);
        SoundRoot = new GameObject("SoundRoot");
        GameObject.DontDestroyOnLoad(SoundRoot);
        SoundRoot.SetParent(AudioRoot);
        AudioListener = new GameObject("AudioListener");
        GameObject.DontDestroyOnLoad(AudioListener);
        AudioListener.SetParent(AudioRoot);
        // The manager supplies its own AudioListener, which SetListenerParent can later attach to
        // a moving target.
        AudioListener.AddComponent<AudioListener>();
        if (isBetaVersion)
        {
            //临时处理
            GameObject local = new GameObject("LocalLoad");
            mLocalLoad = local.AddComponent<ABAudioLoad>();
            mLocalLoad.manager = this;
            GameObject.DontDestroyOnLoad(local);
        }

        GameObject music = new GameObject("Music");
        mMusic = music.AddComponent<AudioSource>();
        mMusic.Stop();
        // The single music source loops, so a track keeps playing until it is changed, faded out
        // or stopped.
        mMusic.loop = true;
        mSounds = new List<AudioSource>();
        music.SetParent(MusicRoot);
        mAudios = new Dictionary<string, AudioClip>();
        mLoopSounds = new Dictionary<string, AudioSource>();


        m_IsInit = true;
        // Both fades are re-armed by resetTime and resetFloat before each use, so these
        // constructor values only set the initial state.
        musicStopLerp = new clTimerBetweenValue(0.5f, 1.0f, 0.0f);
        musicBeginLerp = new clTimerBetweenValue(0.5f, 0.0f, 1.0f);


        mSoundClips = new Dictionary<string, AudioClip>();
        mMusicClips = new Dictionary<string, AudioClip>();

        mLimitContainerMap = new Dictionary<string, ABAudioLimitContainer>();
        return true;

    }

    //开启传递音效的断面，即下一次功能会是局部加载
    public static void BeginLocalLoad()
    {
        BetaForSoundFlag = true;
    }
    //关闭
    public static void EndLocalLoad()
    {
        BetaForSoundFlag = false;
    }

    /// <summary>
    /// Stores a clip delivered by the beta loader, runs the callback and clears the flag. A key
    /// already in the table makes Dictionary.Add throw, which skips both the callback and
    /// EndLocalLoad.
    /// </summary>
    public void FinishLocalLoad(string keyPath, AudioClip clip, bool isMusic)
    {
        if (isMusic)
        {
            mMusicClips.Add(keyPath, clip);
        }
        else
        {
            mSoundClips.Add(keyPath, clip);
        }
        if (localLoadCallBack != null)
            localLoadCallBack();
        EndLocalLoad();
    }

    /// <summary>
    /// A miss only logs and clears the flag; nothing is stored, so later play calls for that name
    /// find no clip.
    /// </summary>
    public void FailedLocalLoad(string keyPath, bool isMusic)
    {
        Debug.LogError(isMusic ? ("AudioManager MusicFile not found :" + keyPath) : ("AudioManager SoundFile not found :" + keyPath));
        EndLocalLoad();
    }

    /// <summary>
    /// The callback is kept until replaced and runs after every successful FinishLocalLoad, not
    /// just once.
    /// </summary>
    public void SetLocalLoadCallBack(Action cb)
    {
        localLoadCallBack = cb;
    }

    /// <summary>
    /// 改变AudioListener的父对象
    /// </summary>
    /// <param name="parent"></param>
    public void SetListenerParent(Transform parent, Vector3 relativePos)
    {
        // localPosition is applied after reparenting, so relativePos is measured in the new
        // parent's space.
        AudioListener.transform.parent = parent;
        AudioListener.transform.localPosition = relativePos;
    }

    /// <summary>
    /// Loops are stopped but stay registered in mLoopSounds; use CleanSound to destroy them.
    /// </summary>
    public void StopAudio()
    {
        StopMusic();
        StopSound();
        StopLoopSound();
    }

    public void PauseAudio()
    {
        PauseMusic();
        PauseSound();
        PauseLoopSound();
    }

    public void ResumeAudio()
    {
        ResumeMusic();
        ResumeSound();
        ResumeLoopSound();
    }

    /// <summary>
    /// Mutes by setting volumes to 0 rather than stopping, so sources keep playing silently and
    /// OpenAudio restores the saved volumes.
    /// </summary>
    public void CloseAudio()
    {
        CloseMusic();
        CloseSound();
    }

    public void OpenAudio()
    {
        OpenMusic();
        OpenSound();
    }

    #region Music

    /// <summary>
    /// Starts a track with a fade-in lasting time seconds. Update raises the volume from 0 toward
    /// the current m_MusicValue; with 0.7 and 0.5s, the volume climbs from 0 to 0.7 over half a
    /// second of SecTime.
    /// </summary>
    public void LerpChangeMusic(string pMusicName, float time = 0.5f)
    {
        string keyPath = String.Empty;
        if (isBetaVersion)
        {
            keyPath = pMusicName + BetaExtName;
        }
        else
        {
            keyPath = MusicKeyPath + pMusicName;
        }
        if (mMusicClips.ContainsKey(keyPath))
        {
            // At zero volume a fade would run from 0 to 0, so the track is switched directly.
            if (m_MusicValue <= 0)
            {
                ChangeMusic(pMusicName);
                return;
            }
            // A repeat request for the track already playing does not restart it. After
            // LerpStopMusic has cleared isPlayingMusic, the same name does restart.
            if (isPlayingMusic && pMusicName == CurMusicName)
                return;

            CurMusicName = pMusicName;
            isPlayingMusic = true;

            musicBeginLerp.resetTime(time);
            // The fade target is read now; the volume setting itself is not changed, so Update
            // writes only the source volume.
            musicBeginLerp.resetFloat(0f, m_MusicValue);
            musicBeginLerp.mbIsStarted = true;

            mMusic.clip = mMusicClips[keyPath];
            mMusic.Play();
            mMusic.volume = musicBeginLerp.mfBeginValue;
            // Cancels a fade-out in progress, which would otherwise keep lowering the volume and
            // finally stop the new track.
            musicStopLerp.mbIsStarted = false;
        }
        else
        {
            Debug.Log(pMusicName + "音乐不存在");
        }

    }

    /// <summary>
    /// Switches tracks immediately at the current music volume, with no fade.
    /// </summary>
    public void ChangeMusic(string pMusicName)
    {
        string keyPath = String.Empty;
        if (isBetaVersion)
        {
            keyPath = pMusicName + BetaExtName;
        }
        else
        {
            keyPath = MusicKeyPath + pMusicName;
        }
        if (mMusicClips.ContainsKey(keyPath))
        {
            //当前正在播放，是同一首音乐，就返回
            if (isPlayingMusic && pMusicName == CurMusicName)
                return;

            CurMusicName = pMusicName;

            mMusic.clip = mMusicClips[keyPath];
            mMusic.Play();
            mMusic.volume = m_MusicValue;
            isPlayingMusic = true;
        }
        else
        {
            Debug.Log(pMusicName + "音乐不存在");
        }
    }

    /// <summary>
    /// Fades the music to 0 over time seconds; Update stops the source once the fade finishes.
    /// </summary>
    public void LerpStopMusic(float time = 0.5f)
    {
        if (!isPlayingMusic)
            return;
        if (m_MusicValue <= 0)
        {
            StopMusic();
            return;
        }
        // Cleared at the start so ResumeMusic won't restart the fading track, and a
        // LerpChangeMusic to the same name is not skipped.
        isPlayingMusic = false;

        musicStopLerp.resetTime(time);
        musicStopLerp.resetFloat(m_MusicValue, 0f);
        musicStopLerp.mbIsStarted = true;
        // Cancels a fade-in so the two fades do not fight over the volume in Update.
        musicBeginLerp.mbIsStarted = false;
    }

    public void StopMusic()
    {
        isPlayingMusic = false;
        mMusic.Stop();
    }

    /// <summary>
    /// isPlayingMusic is left unchanged, so ResumeMusic knows to play again.
    /// </summary>
    public void PauseMusic()
    {
        mMusic.Pause();
    }

    /// <summary>
    /// Does nothing after StopMusic or LerpStopMusic, so a paused-then-stopped track is not
    /// revived.
    /// </summary>
    public void ResumeMusic()
    {
        if (isPlayingMusic)
        {
            mMusic.Play();
        }
    }

    //设置声音大小，范围为０－１.0f
    private void updateMusicValue()
    {
        // Writes the stored setting straight to the source; an active fade in Update overwrites it
        // on the next frame.
        mMusic.volume = mMusicValue;
    }

    public void SetMusicValue(float pValue)
    {
        m_MusicValue = pValue;
    }

    /// <summary>
    /// The setter stores the value and pushes it to the source at once; writing the public
    /// mMusicValue field directly skips that push.
    /// </summary>
    public float m_MusicValue
    {
        get
        {
            return mMusicValue;
        }
        set
        {
            mMusicValue = value;
            updateMusicValue();
        }

    }

    /// <summary>
    /// With music at 0.7, closing saves 0.7 and sets the volume to 0; OpenMusic later restores 0.7.
    /// </summary>
    public void CloseMusic()
    {
        if (!isMusicBegin)
        {
            return;
        }
        isMusicBegin = false;
        // A fade-in still running would raise the volume again, so it is cancelled.
        musicBeginLerp.mbIsStarted = false;
        mPreMusicValue = m_MusicValue;
        m_MusicValue = 0.0f;
    }

    public void OpenMusic()
    {
        if (isMusicBegin)
        {
            return;
        }
        isMusicBegin = true;
        SetMusicValue(mPreMusicValue);
        updateMusicValue();
    }
    #endregion

    #region Sound
    /// <summary>
    /// Plays a one-shot at a world position as a fully 3D sound. A volumeRate of 0 or below, or an
    /// unknown clip, creates nothing.
    /// </summary>
    public void Add3DSound(string pSoundName, Vector3 position, float minDis = 1.0f, float maxDis = 50.0f, float volumeRate = 1.0f)
    {
        if (volumeRate <= 0)
            return;
        string keyPath = String.Empty;
        if (isBetaVersion)
        {
            keyPath = pSoundName + BetaExtName;
        }
        else
        {
            keyPath = SoundKeyPath + pSoundName;
        }
        if (mSoundClips.ContainsKey(keyPath))
        {
            var soundObj = new GameObject();
            AudioSource audio = soundObj.AddComponent<AudioSource>();
            soundObj.SetParent(SoundRoot);
            soundObj.transform.position = position;
            audio.clip = mSoundClips[keyPath];
            // Volume is the sound setting times the rate, for example 0.8 × 0.5 = 0.4.
            audio.volume = m_SoundValue * volumeRate;
            audio.spatialBlend = 1.0f;
            audio.priority = 128;
            audio.panStereo = 0.0f;
            audio.reverbZoneMix = 1.0f;
            audio.minDistance = minDis;
            audio.maxDistance = maxDis;
            // With linear rolloff, the volume falls from full at minDis to silent at maxDis.
            audio.rolloffMode = AudioRolloffMode.Linear;
            audio.Play();
            // Tracked in mSounds so Update destroys the object once it stops playing.
            mSounds.Add(audio);
        }

    }
    /// <summary>
    /// Distance-based one-shot: this method sets no volume itself; it gives the source, aimObject
    /// and range to the attached ABAudioDistanceMono, then calls its UpdateVolume once after Play.
    /// </summary>
    public void AddDistanceSound(string pSoundName, Vector3 position, GameObject aimObject, float minDis = 1.0f, float maxDis = 50.0f, float volumeRate = 1.0f)
    {
        if (volumeRate <= 0)
            return;
        string keyPath = String.Empty;
        if (isBetaVersion)
        {
            keyPath = pSoundName + BetaExtName;
        }
        else
        {
            keyPath = SoundKeyPath + pSoundName;
        }
        if (mSoundClips.ContainsKey(keyPath))
        {
            var obj = new GameObject();
            AudioSource audio = obj.AddComponent<AudioSource>();
            ABAudioDistanceMono audioDistance = obj.AddComponent<ABAudioDistanceMono>();
            audioDistance.SetAudioSource(audio);
            audioDistance.SetCamera(aimObject, minDis, maxDis);
            obj.SetParent(SoundRoot);
            obj.transform.position = position;
            audio.clip = mSoundClips[keyPath];
            audio.Play();
            audioDistance.UpdateVolume();
            mSounds.Add(audio);
        }
    }

    public void AddDistanceSound(string pSoundName, Transform parent, Vector3 relativePos, GameObject aimObject, float minDis = 1.0f, float maxDis = 50.0f, float volumeRate = 1.0f)
    {
        if (volumeRate <= 0)
            return;
        string keyPath = String.Empty;
        if (isBetaVersion)
        {
            keyPath = pSoundName + BetaExtName;
        }
        else
        {
            keyPath = SoundKeyPath + pSoundName;
        }
        if (mSoundClips.ContainsKey(keyPath))
        {
            var obj = new GameObject();
            AudioSource audio = obj.AddComponent<AudioSource>();
            ABAudioDistanceMono audioDistance = obj.AddComponent<ABAudioDistanceMono>();
            audioDistance.SetAudioSource(audio);
            audioDistance.SetCamera(aimObject, minDis, maxDis);
            obj.SetParent(SoundRoot);
            // The later assignment wins, so the object ends up under the caller's parent, not
            // SoundRoot, and is destroyed with it.
            obj.transform.parent = parent;
            obj.transform.localPosition = relativePos;
            audio.clip = mSoundClips[keyPath];
            audio.Play();
            audioDistance.UpdateVolume();
            mSounds.Add(audio);
        }
    }

    /// <summary>
    /// Plays a one-shot with no position; it is reclaimed by Update like the others.
    /// </summary>
    public void AddSound(string pSoundName, float volumeRate = 1.0f)
    {
        if (volumeRate <= 0)
            return;
        string keyPath = String.Empty;
        if (isBetaVersion)
        {
            keyPath = pSoundName + BetaExtName;
        }
        else
        {
            keyPath = SoundKeyPath + pSoundName;
        }
        if (mSoundClips.ContainsKey(keyPath))
        {
            var soundObj = new GameObject();
            AudioSource audio = soundObj.AddComponent<AudioSource>();
            soundObj.SetParent(SoundRoot);
            audio.clip = mSoundClips[keyPath];
            audio.volume = m_SoundValue * volumeRate;
            audio.Play();
            mSounds.Add(audio);
        }

    }


    /// <summary>
    /// Starts or restarts a loop under handle pName. If the handle already exists, pSoundName is
    /// ignored and the existing source is played again with new pitch and volume.
    /// </summary>
    public void AddLoopSound(string pSoundName, string pName, float speed = 1.0f)
    {
        if (mLoopSounds.ContainsKey(pName))
        {
            mLoopSounds[pName].Play();
            mLoopSounds[pName].pitch = speed;
            mLoopSounds[pName].volume = m_SoundValue;
        }
        else
        {
            string keyPath = String.Empty;
            if (isBetaVersion)
            {
                keyPath = pSoundName + BetaExtName;
            }
            else
            {
                keyPath = SoundKeyPath + pSoundName;
            }
            if (mSoundClips.ContainsKey(keyPath))
            {
                var soundObj = new GameObject();
                AudioSource audio = soundObj.AddComponent<AudioSource>();
                soundObj.SetParent(SoundRoot);
                audio.clip = mSoundClips[keyPath];
                audio.volume = m_SoundValue;
                audio.loop = true;
                audio.Play();
                // Pitch scales playback speed; 1.5 plays faster and higher, and 1.0 is normal.
                audio.pitch = speed;
                mLoopSounds.Add(pName, audio);
            }
        }
    }

    /// <summary>
    /// Distance-based loop. An existing handle only gets Play and a new pitch; its volume and
    /// position are left alone.
    /// </summary>
    public void AddDistanceLoopSound(string pSoundName, string pName, Vector3 position, GameObject aimObject, float minDis = 1.0f, float maxDis = 50.0f, float volumeRate = 1.0f, float speed = 1.0f)
    {
        if (mLoopSounds.ContainsKey(pName))
        {
            mLoopSounds[pName].Play();
            mLoopSounds[pName].pitch = speed;
        }
        else
        {
            string keyPath = String.Empty;
            if (isBetaVersion)
            {
                keyPath = pSoundName + BetaExtName;
            }
            else
            {
                keyPath = SoundKeyPath + pSoundName;
            }
            if (mSoundClips.ContainsKey(keyPath))
            {
                var obj = new GameObject();
                AudioSource audio = obj.AddComponent<AudioSource>();
                ABAudioDistanceMono audioDistance = obj.AddComponent<ABAudioDistanceMono>();
                audioDistance.SetAudioSource(audio);
                audioDistance.SetCamera(aimObject, minDis, maxDis);
                obj.SetParent(SoundRoot);
                obj.transform.position = position;
                audio.clip = mSoundClips[keyPath];
                audio.loop = true;
                audio.Play();
                audio.pitch = speed;
                audioDistance.UpdateVolume();
                mLoopSounds.Add(pName, audio);
            }
        }
    }
    public void AddDistanceLoopSound(string pSoundName, string pName, Transform parent, Vector3 relativePos, GameObject aimObject, float minDis = 1.0f, float maxDis = 50.0f, float volumeRate = 1.0f, float speed = 1.0f)
    {
        if (mLoopSounds.ContainsKey(pName))
        {
            mLoopSounds[pName].Play();
            mLoopSounds[pName].pitch = speed;
        }
        else
        {
            string keyPath = String.Empty;
            if (isBetaVersion)
            {
                keyPath = pSoundName + BetaExtName;
            }
            else
            {
                keyPath = SoundKeyPath + pSoundName;
            }
            if (mSoundClips.ContainsKey(keyPath))
            {
                var obj = new GameObject();
                AudioSource audio = obj.AddComponent<AudioSource>();
                ABAudioDistanceMono audioDistance = obj.AddComponent<ABAudioDistanceMono>();
                audioDistance.SetAudioSource(audio);
                audioDistance.SetCamera(aimObject, minDis, maxDis);
                // Parented directly to the caller's transform, never under SoundRoot.
                obj.SetParent(parent);
                obj.transform.localPosition = relativePos;

                audio.clip = mSoundClips[keyPath];
                audio.loop = true;
                audio.Play();
                audio.pitch = speed;
                audioDistance.UpdateVolume();
                mLoopSounds.Add(pName, audio);
            }
        }
    }


    #region 音效上限

    /// <summary>
    /// A duplicate key is ignored and the first limit stays; use ChangeLimitContainerCount to alter
    /// it.
    /// </summary>
    public void CreateLimitContainer(string limitKey, int limitCount)
    {
        if (!mLimitContainerMap.ContainsKey(limitKey))
        {
            mLimitContainerMap.Add(limitKey, new ABAudioLimitContainer(limitKey, limitCount));
        }
    }

    /// <summary>
    /// Lowering the count does not stop sounds already playing; it only blocks new ones until
    /// enough have finished.
    /// </summary>
    public void ChangeLimitContainerCount(string limitKey, int limitCount)
    {
        if (mLimitContainerMap.ContainsKey(limitKey))
        {
            mLimitContainerMap[limitKey].ChangeLimitCount(limitCount);
        }
    }


    /// <summary>
    /// Rejected when the key is unknown or the container is full. With limit 3 and three playing, a
    /// fourth call does nothing until Update removes a finished one.
    /// </summary>
    public void AddLimitSound(string limitKey, string pSoundName, float volumeRate = 1.0f)
    {
        if (mLimitContainerMap.ContainsKey(limitKey) && mLimitContainerMap[limitKey].CheckIsCouldAdd())
        {
            if (volumeRate <= 0)
                return;
            string keyPath = String.Empty;
            if (isBetaVersion)
            {
                keyPath = pSoundName + BetaExtName;
            }
            else
            {
                keyPath = SoundKeyPath + pSoundName;
            }
            if (mSoundClips.ContainsKey(keyPath))
            {
                var soundObj = new GameObject();
                AudioSource audio = soundObj.AddComponent<AudioSource>();
                soundObj.SetParent(SoundRoot);
                audio.clip = mSoundClips[keyPath];
                audio.volume = m_SoundValue * volumeRate;
                audio.Play();
                // Held by the container instead of mSounds, so StopSound, PauseSound, ResumeSound
                // and CleanSound never reach it; only volume changes and the container's own
                // Update do.
                mLimitContainerMap[limitKey].Add(audio);
            }
        }
    }

    /// <summary>
    /// Capped version of AddDistanceSound, placed at a world position.
    /// </summary>
    public void AddLimitDistanceSound(string limitKey, string pSoundName, Vector3 position, GameObject aimObject, float minDis = 1.0f, float maxDis = 50.0f, float volumeRate = 1.0f)
    {
        if (mLimitContainerMap.ContainsKey(limitKey) && mLimitContainerMap[limitKey].CheckIsCouldAdd())
        {
            if (volumeRate <= 0)
                return;
            string keyPath = String.Empty;
            if (isBetaVersion)
            {
                keyPath = pSoundName + BetaExtName;
            }
            else
            {
                keyPath = SoundKeyPath + pSoundName;
            }
            if (mSoundClips.ContainsKey(keyPath))
            {
                var obj = new GameObject();
                AudioSource audio = obj.AddComponent<AudioSource>();
                ABAudioDistanceMono audioDistance = obj.AddComponent<ABAudioDistanceMono>();
                audioDistance.SetAudioSource(audio);
                audioDistance.SetCamera(aimObject, minDis, maxDis);
                obj.SetParent(SoundRoot);
                obj.transform.position = position;
                audio.clip = mSoundClips[keyPath];
                audio.Play();
                audioDistance.UpdateVolume();
                mLimitContainerMap[limitKey].Add(audio);
            }
        }
    }

    /// <summary>
    /// Capped version placed under the caller's parent, with relativePos in that parent's space.
    /// </summary>
    public void AddLimitDistanceSound(string limitKey, string pSoundName, Transform parent, Vector3 relativePos, GameObject aimObject, float minDis = 1.0f, float maxDis = 50.0f, float volumeRate = 1.0f)
    {
        if (mLimitContainerMap.ContainsKey(limitKey) && mLimitContainerMap[limitKey].CheckIsCouldAdd())
        {
            if (volumeRate <= 0)
                return;

            string keyPath = String.Empty;
            if (isBetaVersion)
            {
                keyPath = pSoundName + BetaExtName;
            }
            else
            {
                keyPath = SoundKeyPath + pSoundName;
            }
            if (mSoundClips.ContainsKey(keyPath))
            {
                var obj = new GameObject();
                AudioSource audio = obj.AddComponent<AudioSource>();
                ABAudioDistanceMono audioDistance = obj.AddComponent<ABAudioDistanceMono>();
                audioDistance.SetAudioSource(audio);
                audioDistance.SetCamera(aimObject, minDis, maxDis);
                obj.SetParent(SoundRoot);
                obj.transform.parent = parent;
                obj.transform.localPosition = relativePos;

                audio.clip = mSoundClips[keyPath];
                audio.Play();
                audioDistance.UpdateVolume();
                mLimitContainerMap[limitKey].Add(audio);
            }
        }
    }

    #endregion

    /// <summary>
    /// Stops, destroys and unregisters, so the handle can be reused for a new loop.
    /// </summary>
    public void RemoveLoopSound(string pName)
    {
        if (mLoopSounds.ContainsKey(pName))
        {
            mLoopSounds[pName].Stop();
            GameObject.Destroy(mLoopSounds[pName].gameObject);
            mLoopSounds.Remove(pName);
        }
    }

    /// <summary>
    /// Stops the loop but keeps it registered, so AddLoopSound with the same handle plays it again.
    /// </summary>
    public void StopLoopSound(string pName)
    {
        if (mLoopSounds.ContainsKey(pName))
        {
            mLoopSounds[pName].Stop();
        }
    }

    /// <summary>
    /// Sets loop volumes without changing mSoundValue, so the next sound-volume change overwrites
    /// them.
    /// </summary>
    public void SetLoopSoundValue(float value)
    {
        foreach (var audio in mLoopSounds)
        {
            audio.Value.volume = value;
        }
    }

    public void StopSound()
    {
        // Clearing the pause flag lets the next Update destroy the one-shots that were just
        // stopped.
        isSoundPause = false;
        for (int i = 0; i < mSounds.Count; i++)
        {
            mSounds[i].Stop();
        }
    }

    public void StopLoopSound()
    {
        foreach (var audio in mLoopSounds)
        {
            audio.Value.Stop();
        }
    }

    public void PauseSound()
    {
        // A paused source reports not playing, so Update keeps the one-shots until ResumeSound.
        isSoundPause = true;
        for (int i = 0; i < mSounds.Count; i++)
        {
            mSounds[i].Pause();
        }
    }

    public void PauseLoopSound()
    {
        foreach (var audio in mLoopSounds)
        {
            audio.Value.Pause();
        }
    }

    /// <summary>
    /// Calls Play on every tracked one-shot and clears the pause flag.
    /// </summary>
    public void ResumeSound()
    {
        isSoundPause = false;
        for (int i = 0; i < mSounds.Count; i++)
        {
            mSounds[i].Play();
        }
    }

    /// <summary>
    /// Plays every registered loop, including ones stopped one by one through StopLoopSound(pName).
    /// </summary>
    public void ResumeLoopSound()
    {
        foreach (var audio in mLoopSounds)
        {
            audio.Value.Play();
        }
    }
    /// <summary>
    /// Pushes the plain setting to every loop, tracked one-shot and limit container.
    /// </summary>
    private void updateSoundValue()
    {
        foreach (var audio in mLoopSounds)
        {
            audio.Value.volume = mSoundValue;
        }
        for (int i = 0; i < mSounds.Count; i++)
        {
            mSounds[i].volume = mSoundValue;
        }

        foreach (var container in mLimitContainerMap)
        {
            container.Value.SetVolumeValue(mSoundValue);
        }
    }

    public void SetSoundValue(float pValue)
    {
        m_SoundValue = pValue;
    }

    public float m_SoundValue
    {
        get
        {
            return mSoundValue;
        }
        set
        {
            mSoundValue = value;
            updateSoundValue();
        }
    }


    /// <summary>
    /// Mirrors CloseMusic: saves the current sound volume once, then sets 0.
    /// </summary>
    public void CloseSound()
    {
        if (!isSoundBegin)
        {
            return;
        }
        isSoundBegin = false;
        mPreSoundValue = m_SoundValue;
        m_SoundValue = 0;
    }

    public void OpenSound()
    {
        if (isSoundBegin)
        {
            return;
        }
        isSoundBegin = true;
        SetSoundValue(mPreSoundValue);
    }
    #endregion
    #region cleanSource

    /// <summary>
    /// Builds the key from SoundKeyPath in either mode. The clip is unregistered only when
    /// ABManagerDepend reports it released, so a refused release leaves it playable.
    /// </summary>
    public void CleanSoundClip(string pName)
    {
        string keyPath = SoundKeyPath + pName;
        if (mSoundClips.ContainsKey(keyPath))
        {
            bool bIsReealse = ABManagerDepend.GetInstance().RealeaseByKeyPath(keyPath, true);
            if (bIsReealse)
            {
                mSoundClips.Remove(keyPath);
            }
        }
    }

    /// <summary>
    /// In beta mode the load is queued on the ABAudioLoad component and this call returns at once.
    /// Otherwise the clip is fetched synchronously and stored under the key returned by
    /// LoadAssetBundle.
    /// </summary>
    public void LoadMusicClip(string pName)
    {
        if (isBetaVersion)
        {
            mLocalLoad.AddLoadEvent(pName + BetaExtName, true);
            return;
        }

        string path = abMusicePath + pName;
        string keyPath = string.Empty;
        keyPath = ABManagerDepend.GetInstance().LoadAssetBundle(path, false);
        ABManagerDepend.GetInstance().LoadAssetBundle(path, false);
        AudioClip clip = ABManagerDepend.GetInstance().GetResource<AudioClip>(keyPath, pName);
        // A clip already stored under this key is kept and the new one is not added.
        if (!mMusicClips.ContainsKey(keyPath))
        {
            mMusicClips.Add(keyPath, clip);
        }
        EndLocalLoad();
    }

    public void LoadMusicClip(string[] pName)
    {
        for (int i = 0; i < pName.Length; i++)
        {
            LoadMusicClip(pName[i]);
        }
    }

    /// <summary>
    /// Same flow as LoadMusicClip, for the sound table.
    /// </summary>
    public void LoadSoundClip(string pName)
    {
        if (isBetaVersion)
        {
            mLocalLoad.AddLoadEvent(pName + BetaExtName, false);
            return;
        }
        string path = abSoundePath + pName;
        string keyPath = string.Empty;
        keyPath = ABManagerDepend.GetInstance().LoadAssetBundle(path, false);
        AudioClip clip = ABManagerDepend.GetInstance().GetResource<AudioClip>(keyPath, pName);
        if (!mSoundClips.ContainsKey(keyPath))
        {
            mSoundClips.Add(keyPath, clip);
        }
        EndLocalLoad();
    }

    public void LoadSoundClip(string[] pName)
    {
        for (int i = 0; i < pName.Length; i++)
        {
            LoadSoundClip(pName[i]);
        }
    }

    /// <summary>
    /// Destroys every one-shot in mSounds and every registered loop; limit-container sounds are
    /// left alone.
    /// </summary>
    public void CleanSound()
    {
        for (int i = 0; i < mSounds.Count; i++)
        {
            if (mSounds[i] != null)
                GameObject.Destroy(mSounds[i].gameObject);
        }
        mSounds.Clear();
        // The handles are copied first because RemoveLoopSound removes entries, and changing a
        // dictionary while enumerating it throws.
        List<string> nameList = new List<string>(mLoopSounds.Keys);
        for (int i = 0; i < nameList.Count; i++)
        {
            RemoveLoopSound(nameList[i]);
        }
    }

    /// <summary>
    /// Only drops the source's clip reference; the clip stays in mMusicClips.
    /// </summary>
    public void CleanMusic()
    {
        StopMusic();
        mMusic.clip = null;
    }

    /// <summary>
    /// When isStopCurMusic is true, the current track is stopped whether or not it is the clip
    /// being released. Like CleanSoundClip, the key is always built from MusicKeyPath.
    /// </summary>
    public void CleanMusicClip(string pName, bool isStopCurMusic = true)
    {
        if (isStopCurMusic)
        {
            mMusic.Stop();
            mMusic.clip = null;
        }
        string keyPath = MusicKeyPath + pName;
        if (mMusicClips.ContainsKey(keyPath))
        {
            bool bIsReealse = ABManagerDepend.GetInstance().RealeaseByKeyPath(keyPath, true);
            if (bIsReealse)
            {
                mMusicClips.Remove(keyPath);
            }
        }
    }

    /// <summary>
    /// Force-releases every stored music key and clears the table without checking any result.
    /// </summary>
    public void CleanAllMusicClip()
    {
        CleanMusic();
        List<string> namePathList = new List<string>(mMusicClips.Keys);
        for (int i = 0; i < namePathList.Count; i++)
        {
            ABManagerDepend.GetInstance().ForceRealeaseByKeyPath(namePathList[i], true);
        }
        mMusicClips.Clear();
    }

    /// <summary>
    /// Sources are destroyed first so no tracked one-shot or loop still plays a clip that is being
    /// released.
    /// </summary>
    public void CleanAllSoundClip()
    {
        CleanSound();

        List<string> namePathList = new List<string>(mSoundClips.Keys);
        for (int i = 0; i < namePathList.Count; i++)
        {
            ABManagerDepend.GetInstance().ForceRealeaseByKeyPath(namePathList[i], true);
        }
        mSoundClips.Clear();
    }

    public void CleanAllClip()
    {
        CleanAllSoundClip();
        CleanAllMusicClip();
    }
    #endregion

    /// <summary>
    /// 每帧刷新音乐渐变，并回收播放完毕的音效
    /// </summary>
    public override void Update(float SecTime)
    {
        // A fade writes the source volume directly each frame, overriding any value set by
        // updateMusicValue in between.
        if (musicBeginLerp.mbIsStarted)
        {
            mMusic.volume = musicBeginLerp.fRun(SecTime);
            if (musicBeginLerp.isFinished())
            {
                musicBeginLerp.mbIsStarted = false;
            }
        }

        if (musicStopLerp.mbIsStarted)
        {
            mMusic.volume = musicStopLerp.fRun(SecTime);
            if (musicStopLerp.isFinished())
            {
                // The end of a fade-out is what actually stops the music source.
                mMusic.Stop();
                musicStopLerp.mbIsStarted = false;
            }
        }

        for (int i = 0; i < mSounds.Count; i++)
        {
            // A source destroyed with a caller's parent is only dropped from the list.
            if (mSounds[i] == null || (!isSoundPause && !mSounds[i].isPlaying))
            {
                AudioSource audio = mSounds[i];
                mSounds.Remove(audio);
                if (audio != null)
                    GameObject.Destroy(audio.gameObject);
                // Steps back after a removal so the item that moved into slot i is checked. In
                // [a,b,c], removing b at i=1 leaves [a,c], and c is checked at i=1 next.
                i--;
            }
        }
        foreach (var container in mLimitContainerMap)
        {
            container.Value.Update(SecTime);
        }
    }

    /// <summary>
    /// Decides every key-building branch and the load route. When true, keys are name plus ".ogg"
    /// and loads go to the ABAudioLoad component; as false, keys use the path prefixes and loads go
    /// through ABManagerDepend.
    /// </summary>
    public static readonly bool isBetaVersion = false;
    #region Limmit

    /// <summary>
    /// Tracks the one-shots started under one limit key and refuses new ones at the cap.
    /// </summary>
    private class ABAudioLimitContainer
    {
        public string mName;
        List<AudioSource> mSounds;
        int mLimitCount;
        public ABAudioLimitContainer(string name, int limitCount)
        {
            mName = name;
            mLimitCount = limitCount;
            mSounds = new List<AudioSource>();
        }

        public void Add(AudioSource sound)
        {
            mSounds.Add(sound);
        }

        public void SetVolumeValue(float value)
        {
            for (int i = 0; i < mSounds.Count; i++)
            {
                mSounds[i].volume = value;
            }
        }

        public void Update(float SecTime)
        {
            for (int i = 0; i < mSounds.Count; i++)
            {
                // Unlike the manager's own Update, this ignores the pause flag; PauseSound never
                // pauses these sources, so they keep playing.
                if (mSounds[i] == null || !mSounds[i].isPlaying)
                {
                    AudioSource audio = mSounds[i];
                    mSounds.Remove(audio);
                    if (audio != null)
                        GameObject.Destroy(audio.gameObject);
                    i--;
                }
            }
        }

        public void ChangeLimitCount(int count)
        {
            mLimitCount = count;
        }

        public int GetLimitCount()
        {
            return mLimitCount;
        }

        public int GetCurCount()
        {
            return mSounds.Count;
        }

        /// <summary>
        /// The count must be strictly below the limit, so a limit of 0 or below blocks every sound.
        /// </summary>
        public bool CheckIsCouldAdd()
        {
            return mSounds.Count < mLimitCount;
        }
    }
    #endregion
}

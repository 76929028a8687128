/*
 * Drives the startup loading screen: a coroutine loads build scene 1 asynchronously, then a fixed
 * list of asset bundles, audio clips, particle bundles and model bundles, and finally initializes
 * SceneProcessManager. Progress is shown by filling the 'loading' image and sliding the
 * 'butterflyroot' node along x in step with the fill. Update prints the fill as a percentage every
 * frame. The bar is split into bands: scene up to 0.3, core bundles to 0.5, worker prefabs to 0.6,
 * audio to 0.7, particles to 0.8 and models to 1.0. Update also counts elapsed time so the
 * coroutine can keep the screen up for at least 2.5 seconds before setting MergeGlobalData's
 * IfLoadingSuc flag.
 */
using GameFrameWork;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MergeLogic;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class LoadingLayer : MonoBehaviour
{

    /// <summary>
    /// Lower bound in seconds on how long the loading screen stays up; compared with _LoadingTime
    /// at the end of LoadRres.
    /// </summary>
    private float _loadingMinTime = 2.5f;
    private float _LoadingTime;
    private Image gamebar;
    private AsyncOperation loadState;
    private Transform buttterFly;
    /// <summary>
    /// Butterfly's starting local position, captured in Awake; every later move is an offset from
    /// it.
    /// </summary>
    private Vector3 stPos;
    /// <summary>
    /// Horizontal travel of the butterfly for a full bar; its x is stPos.x + dis * fill, so a fill
    /// of 0.5 puts it 257.5 units right of its start.
    /// </summary>
    private int dis = 515;
    private Text progressText;
    private bool soundFlag;
    void Awake()
    {
        // The object is registered globally and kept alive across scene loads, because LoadRres
        // loads scene 1 while this screen keeps showing progress and its coroutine keeps running
        // afterwards.
        MergeGlobalData.GetInstance().LoadingLayerObj = gameObject;
        GameObject.DontDestroyOnLoad(gameObject);
        gamebar = UnityHelper.FindTheChildNode(gameObject, "loading").gameObject.GetComponent<Image>();
        // Starts empty; LoadRres drives the fill from 0 up to 1.
        gamebar.fillAmount = 0f;
        buttterFly = UnityHelper.FindTheChildNode(gameObject, "butterflyroot");
        stPos = buttterFly.localPosition;
        progressText = UnityHelper.FindTheChildNode(gameObject, "loadingStr").GetComponent<Text>();
    }
    private void Start()
    {
        // Only when the screen is taller than MergeDef.ResolutionHeight does the 'name' node get a
        // uniform scale taken from the ratio of the two heights.
        if (Screen.height > MergeDef.ResolutionHeight)
        {
            float fScale = MergeDef.ResolutionHeight / Screen.height;
            Vector3 scale = new Vector3(fScale, fScale, fScale);
            UnityHelper.FindTheChildNode(gameObject, "name").localScale = scale;
        }
        StartCoroutine(LoadRres());
    }
    void Update()
    {
        // Counts from the first frame and is compared against _loadingMinTime at the end.
        _LoadingTime += Time.deltaTime;
        // The int cast truncates, so a fill of 0.347 displays as "34%".
        progressText.text = ((int)(gamebar.fillAmount * 100f)).ToString() + "%";
    }
    IEnumerator LoadRres()
    {
        // While build index 1 loads, its progress is squeezed into the first 30% of the bar, so a
        // progress of 0.9 shows as a fill of 0.27.
        loadState = SceneManager.LoadSceneAsync(1);
        while (true)
        {
            if (loadState.isDone)
                break;
            gamebar.fillAmount = loadState.progress * 0.3f;
            buttterFly.localPosition = new Vector3(stPos.x + dis * gamebar.fillAmount, stPos.y, stPos.z);
            yield return null;
        }
        // Snaps to the end of the scene band, since the loop exits on isDone without drawing the
        // final value.
        gamebar.fillAmount = 0.3f;
        // These loads are issued back to back without yielding; the bar only moves toward 0.5
        // after all of them have been called.
        ABManagerDepend.GetInstance().LoadAssetBundle("model_texture", true);
        ABManagerDepend.GetInstance().LoadAssetBundle("merge_effect_1", true);
        ABManagerDepend.GetInstance().LoadAssetBundle("merge_ui_1/zt1", false);
        ABManagerDepend.GetInstance().LoadAssetBundle("merge_ui_1/zt2", false);
        ABManagerDepend.GetInstance().LoadAssetBundle("merge_ui_1/zt3", false);
        ABManagerDepend.GetInstance().LoadAssetBundle("merge_ui_1", true);
        // The guide bundle is loaded only when IfNewPlayerGuide is set.
        if (MergeGlobalData.GetInstance().IfNewPlayerGuide)
        {
            ABManagerDepend.GetInstance().LoadAssetBundle("merge_guide", true);
        }
        // Each tween is followed by a wait of the same length, so it finishes before the next step
        // sets a new target.
        gamebar.DOFillAmount(0.5f, 0.1f);
        buttterFly.DOLocalMoveX(stPos.x + dis * 0.5f, 0.1f);
        yield return new WaitForSeconds(0.1f);
        ABManagerDepend.GetInstance().LoadAssetBundle("merge_worker_preb", true);
        gamebar.DOFillAmount(0.6f, 0.1f);
        buttterFly.DOLocalMoveX(stPos.x + dis * 0.6f, 0.1f);
        yield return new WaitForSeconds(0.1f);
        #region 加载音效
        var musicStrs = new[]{
            GameProject.GameDef.Audio_BGM_01,
            GameProject.GameDef.Audio_BGM_Bonus
        };
        var soundStrs = new[]{
            GameProject.GameDef.Audio_UI_Button_01,     
            GameProject.GameDef.Audio_UI_Buy_01,
            GameProject.GameDef.Audio_UI_Character_Synthesis_01,
            GameProject.GameDef.Audio_UI_Collecting_diamonds_01,
            GameProject.GameDef.Audio_UI_Collecting_gold_coins_01,
            GameProject.GameDef.Audio_UI_Delete_Character_01,
            GameProject.GameDef.Audio_UI_Gold_bag_01,
            GameProject.GameDef.Audio_UI_Open_Character_box_01,
            GameProject.GameDef.Audio_UI_Open_Treasure_chest_01,
            GameProject.GameDef.Audio_UI_Treasure_box_card_01,

            GameProject.GameDef.Audio_Scene_Collecting_gold_coins_01,
            GameProject.GameDef.Audio_Scene_Collecting_ore_01,
            GameProject.GameDef.Audio_Scene_Collecting_ore_02,
            GameProject.GameDef.Audio_Scene_Collecting_ore_03,
            GameProject.GameDef.Audio_Scene_Housing_upgrade_01,
            GameProject.GameDef.Audio_Scene_Running_water_01,
            GameProject.GameDef.Audio_Scene_Run_01,
            GameProject.GameDef.audio_scene_video_show,
            GameProject.GameDef.audio_scene_video_over,
            GameProject.GameDef.Audio_UI_Character_Upgrade_01,

            GameProject.GameDef.Audio_UI_Player_Upgrade_01, GameProject.GameDef.Audio_UI_Lack_of_props_01,
            GameProject.GameDef.Audio_UI_Unlock_01, GameProject.GameDef.Audio_UI_Drag_into_scene_01,GameProject.GameDef.Audio_UI_Scene_Recovery_01,
            GameProject.GameDef.Audio_UI_Tree_growth_01,GameProject.GameDef.Audio_UI_Chest_show_01, GameProject.GameDef.audio_ui_level_up_02
        };
        // The audio band runs from 0.6 to 0.7, split evenly over all clips: 2 music plus 28 sound
        // clips make 30, so each clip adds about 0.0033.
        var soundRate = 0.1f;
        var nCurSoundRate = 0.6f;
        var soundNum = musicStrs.Length + soundStrs.Length;
        var perSoundRate = soundRate / soundNum;
        for (int i = 0; i < musicStrs.Length; i++)
        {
            // After a clip is requested, the inner loop polls once per frame until
            // ABAudioManagerDepend.BetaForSoundFlag reads false, then advances the bar by one
            // clip's share and moves on to the next clip.
            ABAudioManagerDepend.BeginLocalLoad();
            ABAudioManagerDepend.GetInstance().LoadMusicClip(musicStrs[i]);
            while (true)
            {
                if (!ABAudioManagerDepend.BetaForSoundFlag)
                {
                    nCurSoundRate += perSoundRate;
                    gamebar.DOFillAmount(nCurSoundRate, 0.02f);
                    buttterFly.DOLocalMoveX(stPos.x + dis * nCurSoundRate, 0.02f);
                    yield return new WaitForSeconds(0.02f);
                    break;
                }
                yield return null;
            }
        }
        for (int i = 0; i < soundStrs.Length; i++)
        {
            // Same poll-then-advance pattern as the music loop, using LoadSoundClip.
            ABAudioManagerDepend.BeginLocalLoad();
            ABAudioManagerDepend.GetInstance().LoadSoundClip(soundStrs[i]);
            while (true)
            {
                if (!ABAudioManagerDepend.BetaForSoundFlag)
                {
                    nCurSoundRate += perSoundRate;
                    gamebar.DOFillAmount(nCurSoundRate, 0.02f);
                    buttterFly.DOLocalMoveX(stPos.x + dis * nCurSoundRate, 0.02f);
                    yield return new WaitForSeconds(0.02f);
                    break;
                }
                yield return null;
            }
        }
        #endregion
        #region 加载粒子
        // The particle band runs from 0.7 to 0.8 over nine bundles, about 0.0111 each; EffectNum
        // must match the nine load calls below or the band will not end at 0.8.
        var effectRate = 0.1f;
        var nCurRate = 0.7f;
        var EffectNum = 9;
        var perRate = effectRate / EffectNum;
        ABManagerDepend.GetInstance().LoadAssetBundle("collect_effect/addcoin");
        nCurRate += perRate;
        gamebar.DOFillAmount(nCurRate, 0.02f);
        buttterFly.DOLocalMoveX(stPos.x + dis * nCurRate, 0.02f);
        yield return new WaitForSeconds(0.02f);
        ABManagerDepend.GetInstance().LoadAssetBundle("collect_effect/addcoineffect");
        nCurRate += perRate;
        gamebar.DOFillAmount(nCurRate, 0.02f);
        buttterFly.DOLocalMoveX(stPos.x + dis * nCurRate, 0.02f);
        yield return new WaitForSeconds(0.02f);
        ABManagerDepend.GetInstance().LoadAssetBundle("collect_effect/born");
        nCurRate += perRate;
        gamebar.DOFillAmount(nCurRate, 0.02f);
        buttterFly.DOLocalMoveX(stPos.x + dis * nCurRate, 0.02f);
        yield return new WaitForSeconds(0.02f);
        ABManagerDepend.GetInstance().LoadAssetBundle("collect_effect/cancel");
        nCurRate += perRate;
        gamebar.DOFillAmount(nCurRate, 0.02f);
        buttterFly.DOLocalMoveX(stPos.x + dis * nCurRate, 0.02f);
        yield return new WaitForSeconds(0.02f);
        ABManagerDepend.GetInstance().LoadAssetBundle("collect_effect/houseup");
        nCurRate += perRate;
        gamebar.DOFillAmount(nCurRate, 0.02f);
        buttterFly.DOLocalMoveX(stPos.x + dis * nCurRate, 0.02f);
        yield return new WaitForSeconds(0.02f);
        ABManagerDepend.GetInstance().LoadAssetBundle("collect_effect/run");
        nCurRate += perRate;
        gamebar.DOFillAmount(nCurRate, 0.02f);
        buttterFly.DOLocalMoveX(stPos.x + dis * nCurRate, 0.02f);
        yield return new WaitForSeconds(0.02f);
        ABManagerDepend.GetInstance().LoadAssetBundle("collect_effect/run2");
        nCurRate += perRate;
        gamebar.DOFillAmount(nCurRate, 0.02f);
        buttterFly.DOLocalMoveX(stPos.x + dis * nCurRate, 0.02f);
        yield return new WaitForSeconds(0.02f);
        ABManagerDepend.GetInstance().LoadAssetBundle("collect_effect/stone_1");
        nCurRate += perRate;
        gamebar.DOFillAmount(nCurRate, 0.02f);
        buttterFly.DOLocalMoveX(stPos.x + dis * nCurRate, 0.02f);
        yield return new WaitForSeconds(0.02f);
        ABManagerDepend.GetInstance().LoadAssetBundle("collect_effect/work");
        nCurRate += perRate;
        gamebar.DOFillAmount(nCurRate, 0.02f);
        buttterFly.DOLocalMoveX(stPos.x + dis * nCurRate, 0.02f);
        yield return new WaitForSeconds(0.02f);
        #endregion
        #region 加载Model
        // The model band runs from 0.8 to 1.0 in 23 steps of about 0.0087: pig, 16 workers, 4
        // chests and finger make 22, and the SceneProcessManager.Init step after the region makes
        // the 23rd.
        var modelRate = 0.2f;
        var currModelRate = 0.8f;
        var ModelNum = 23;
        var perModelRate = modelRate / ModelNum;
        ABManagerDepend.GetInstance().LoadAssetBundle("collect_model/pig");
        currModelRate += perModelRate;
        gamebar.DOFillAmount(currModelRate, 0.02f);
        buttterFly.DOLocalMoveX(stPos.x + dis * currModelRate, 0.02f);
        yield return new WaitForSeconds(0.02f);
        // Bundle names are built from the counter, giving worker1 through worker16.
        for (int i = 1; i <= 16; i++)
        {
            ABManagerDepend.GetInstance().LoadAssetBundle("collect_model/worker" + i);
            currModelRate += perModelRate;
            gamebar.DOFillAmount(currModelRate, 0.02f);
            buttterFly.DOLocalMoveX(stPos.x + dis * currModelRate, 0.02f);
            yield return new WaitForSeconds(0.02f);
        }
        for (int i = 1; i <= 4; i++)
        {
            ABManagerDepend.GetInstance().LoadAssetBundle("collect_model/chest" + i);
            currModelRate += perModelRate;
            gamebar.DOFillAmount(currModelRate, 0.02f);
            buttterFly.DOLocalMoveX(stPos.x + dis * currModelRate, 0.02f);
            yield return new WaitForSeconds(0.02f);
        }
        ABManagerDepend.GetInstance().LoadAssetBundle("collect_model/finger");
        currModelRate += perModelRate;
        gamebar.DOFillAmount(currModelRate, 0.02f);
        buttterFly.DOLocalMoveX(stPos.x + dis * currModelRate, 0.02f);
        yield return new WaitForSeconds(0.02f);
        #endregion
        // Runs only after every bundle and clip above has been requested.
        SceneProcessManager.GetInstance().Init();
        currModelRate += perModelRate;
        // Targets exactly 1 rather than the accumulated float, so rounding cannot leave the bar
        // short.
        gamebar.DOFillAmount(1f, 0.02f);
        buttterFly.DOLocalMoveX(stPos.x + dis * currModelRate, 0.02f);
        yield return new WaitForSeconds(0.02f);
        // Pads the screen out to the minimum time: if 1.8 seconds have passed, it waits another
        // 0.7.
        if (_LoadingTime < _loadingMinTime)
        {
            yield return new WaitForSeconds(_loadingMinTime - _LoadingTime);
        }
        gamebar.fillAmount = 1f;
        // Set only after the bar is full and the minimum display time has passed.
        MergeGlobalData.GetInstance().IfLoadingSuc = true;
        yield return null;
    }
    void OnDestroy()
    {

    }
}

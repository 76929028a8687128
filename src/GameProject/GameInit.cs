/*
 * Bootstraps the game from a MonoBehaviour: Awake initialises core singletons, seeds first-run
 * save data, loads the merge_loading bundle and shows a logo layer. After two seconds that layer
 * is replaced by the GameLoading prefab.
 */
using GameFrameWork;
using GameProject;
using System;
using UnityEngine;
namespace GameProject
{
	public class GameInit : MonoBehaviour
	{
		private GameObject _logoLayer;

		private void Awake()
		{
			GamePreInit();
			ABManagerDepend.GetInstance().LoadAssetBundle("merge_loading", true, false);
			_logoLayer = Instantiate(ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_loading", "LogoLayer", false, true, false));
			// Invoke looks the method up by its name string, so renaming GameLoadingShow stops the
			// logo from being swapped.
			Invoke("GameLoadingShow", 2f);
		}

		private void GameLoadingShow()
		{
			Destroy(_logoLayer);
			Instantiate(ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_loading", "GameLoading", false, true, false));
		}

		private void GamePreInit()
		{
			Single<ABAudioManagerDepend>.m_Instance.Init();
			MergeLogic.MergeDef.GetInstance().Init();
			UserFileData.GetInstance();
			// Runs after UserFileData is created and before MergeGlobalData.Init, so its writes
			// come before that Init.
			FirstInitGame();
			MergeLogic.MergeGlobalData.GetInstance().Init();
		}

		private void FirstInitGame()
		{
			// The id_1 flag is set at once inside the block, so every later launch skips this
			// setup.
			if (!UserFileData.GetInstance().GetBoolForKey("id_1", false))
			{
				UserFileData.GetInstance().SetBoolForKey("id_1", true);
				for (int i = 0; i < 1; i++)
				{
					UserFileData.GetInstance().SetIntForKey("id_2_" + i, 1);
				}
				MergeLogic.MergeGlobalData.GetInstance().CanSaveEndTime = true;
				MergeLogic.MergeGlobalData.GetInstance().SavePlayerCoins(750f, '@');
				UserFileData.GetInstance().SetIntForKey("id_14", 1);
				UserFileData.GetInstance().SetBoolForKey("id_11", true);
				UserFileData.GetInstance().SetBoolForKey("id_33", true);
				// Seconds between a locally parsed 1970-1-1 and DateTime.Now, truncated to int.
				UserFileData.GetInstance().SetIntForKey("id_27", (int)(DateTime.Now.Subtract(DateTime.Parse("1970-1-1")).TotalMilliseconds / 1000.0));
				string value = DateTime.Now.ToString("yyyyMMdd");
				UserFileData.GetInstance().SetStringForKey("id_28", value);
			}
		}
	}
}

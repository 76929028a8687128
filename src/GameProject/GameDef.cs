/*
 * Holds shared game constants: two level enums, string names for audio and sound limits, and two
 * guide step numbers. Nothing here has behaviour; other code reads these values directly.
 */
namespace GameProject
{
	public class GameDef
	{
		/// <summary>
		/// Levels start at 1, so each name's number matches its suffix: LV_9 is 9 and LV_16 is 16.
		/// LV_END is 17, one past the last level.
		/// </summary>
		public enum MergeItemType
		{
			LV_1 = 1,
			LV_2,
			LV_3,
			LV_4,
			LV_5,
			LV_6,
			LV_7,
			LV_8,
			LV_9,
			LV_10,
			LV_11,
			LV_12,
			LV_13,
			LV_14,
			LV_15,
			LV_16,
			LV_END
		}

		/// <summary>
		/// Same layout as MergeItemType: Bonus_1 is 1 and Bonus_END is 9, one past Bonus_8.
		/// </summary>
		public enum BonusType
		{
			Bonus_1 = 1,
			Bonus_2,
			Bonus_3,
			Bonus_4,
			Bonus_5,
			Bonus_6,
			Bonus_7,
			Bonus_8,
			Bonus_END
		}

		/// <summary>
		/// Each field stores its string as written, inner spaces included, and a field's name and
		/// its value do not always follow the same pattern: Audio_BGM_Bonus holds
		/// audio_scene_video_bgm, and the Audio_Scene_ fields hold audio_mining_ values.
		/// </summary>
		public static readonly string Audio_BGM_01 = "audio_bgm_01";

		public static readonly string Audio_BGM_Bonus = "audio_scene_video_bgm";

		public static readonly string Audio_UI_Button_01 = "audio_ui_button_01";

		public static readonly string Audio_UI_Buy_01 = "audio_ui_buy_01";

		public static readonly string Audio_UI_Character_Synthesis_01 = "audio_ui_character synthesis_01";

		public static readonly string Audio_UI_Collecting_diamonds_01 = "audio_ui_collecting diamonds_01";

		public static readonly string Audio_UI_Collecting_gold_coins_01 = "audio_ui_collecting gold coins_01";

		public static readonly string Audio_UI_Delete_Character_01 = "audio_ui_delete character_01";

		public static readonly string Audio_UI_Gold_bag_01 = "audio_ui_gold_bag_01";

		public static readonly string Audio_UI_Open_Character_box_01 = "audio_ui_open character box_01";

		public static readonly string Audio_UI_Open_Treasure_chest_01 = "audio_ui_open treasure chest_01";

		public static readonly string Audio_UI_Treasure_box_card_01 = "audio_ui_treasure box card_01";

		public static readonly string audio_ui_level_up_02 = "audio_ui_level up_02";

		public static readonly string Audio_Scene_Collecting_gold_coins_01 = "audio_mining_collecting gold coins_01";

		public static readonly string Audio_Scene_Collecting_ore_01 = "audio_mining_collecting ore_01";

		public static readonly string Audio_Scene_Collecting_ore_02 = "audio_mining_collecting ore_02";

		public static readonly string Audio_Scene_Collecting_ore_03 = "audio_mining_collecting ore_03";

		public static readonly string Audio_Scene_Housing_upgrade_01 = "audio_mining_housing upgrade_01";

		public static readonly string Audio_Scene_Run_01 = "audio_mining_run_01";

		public static readonly string Audio_Scene_Running_water_01 = "audio_mining_running water_01";

		public static readonly string audio_scene_video_show = "audio_scene_video_show";

		public static readonly string audio_scene_video_over = "audio_scene_video_over";

		public static readonly string Audio_UI_Character_Upgrade_01 = "audio_ui_character upgrade_01";

		public static readonly string Audio_UI_Player_Upgrade_01 = "audio_ui_player upgrade_01";

		public static readonly string Audio_UI_Lack_of_props_01 = "audio_ui_lack of props_01";

		public static readonly string Audio_UI_Unlock_01 = "audio_ui_unlock_01";

		public static readonly string Audio_UI_Drag_into_scene_01 = "audio_ui_drag into scene_01";

		public static readonly string Audio_UI_Scene_Recovery_01 = "audio_ui_scene recovery_01";

		public static readonly string Audio_UI_Tree_growth_01 = "audio_ui_tree growth_01";

		public static readonly string Audio_UI_Chest_show_01 = "audio_ui_chest show_01";

		/// <summary>
		/// These two values differ in form from the audio names above: short camel-case words with
		/// no audio_ prefix.
		/// </summary>
		public static readonly string Limit_Audio_work = "workSound";

		public static readonly string Limit_Audio_Get_Coins = "getCoins";

		/// <summary>
		/// New-player guide steps, the same numbers as MergeDef.MergeTutorialState.T_22 and T_24.
		/// </summary>
		public const int GUIDE_NEWPLAYER_22 = 22;
		/// <summary>
		/// Being const ints, these are compiled into the code that uses them and can serve as
		/// switch case labels.
		/// </summary>
		public const int GUIDE_NEWPLAYER_24 = 24;
	}
}

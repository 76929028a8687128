/*
 * Defines the merge game's message names as public string constants, so code that compares or
 * passes message names can refer to one shared field rather than repeating a literal. The class
 * has no behaviour, only const fields. A C# const is copied into every assembly that reads it at
 * compile time, so changing a value means rebuilding that code too. No two values here are the
 * same, so no two fields stand for the same key.
 */
namespace MergeLogic
{
    /// <summary>
    /// Every member is const and therefore static, so the fields are reached through the type name
    /// and no instance is ever needed.
    /// </summary>
    public class MergeMsg
    {
        /// <summary>
        /// These three values leave out the MSG_ prefix that the other values have, so the text to
        /// match is MERGR_PLAY_ITEM_... rather than the field name.
        /// </summary>
        public const string MSG_MERGR_PLAY_ITEM_BEGINDRAG = "MERGR_PLAY_ITEM_BEGINDRAG";
        public const string MSG_MERGR_PLAY_ITEM_ENDDRAG = "MERGR_PLAY_ITEM_ENDDRAG";
        public const string MSG_MERGR_PLAY_ITEM_DRAG = "MERGR_PLAY_ITEM_DRAG";

        public const string MSG_DRAG_ITEMTOWORK = "MSG_DRAG_ITEMTOWORK";
        public const string MSG_CANCEL_WORK     = "MSG_CANCEL_WORK";
        public const string MSG_ITEM_WORK_TO_IDLE = "MSG_ITEM_WORK_TO_IDLE";

        public const string MSG_ADD_NEW_ITEM = "MSG_ADD_NEW_ITEM";
        public const string MSG_MERGE_SHOP_BACK = "MSG_MERGE_SHOP_BACK";
        public const string MSG_MERGE_SAVE_DATA = "MSG_MERGE_SAVE_DATA";
        public const string MSG_BOX_SHOW_ROLE = "MSG_BOX_SHOW_ROLE";
        public const string MSG_QUICK_BUY_ITEM = "MSG_QUICK_BUY_ITEM";

        /// <summary>
        /// Numbered unlock keys exist only for types 1, 2, 3, 4, 7 and 8; there is no constant for
        /// 5 or 6, and type 1 alone also has cancel and effect keys.
        /// </summary>
        public const string MSG_BONUS_UNLOCK_TILE_LOGIC = "MSG_BONUS_UNLOCK_TILE_LOGIC";
        public const string MSG_BONUS_UNLOCK_TYPE_1 = "MSG_BONUS_UNLOCK_TYPE_1";
        public const string MSG_BONUS_UNLOCK_TYPE_2 = "MSG_BONUS_UNLOCK_TYPE_2";
        public const string MSG_BONUS_UNLOCK_TYPE_3 = "MSG_BONUS_UNLOCK_TYPE_3";
        public const string MSG_BONUS_UNLOCK_TYPE_4 = "MSG_BONUS_UNLOCK_TYPE_4";
        public const string MSG_BONUS_UNLOCK_TYPE_7 = "MSG_BONUS_UNLOCK_TYPE_7";
        public const string MSG_BONUS_UNLOCK_TYPE_8 = "MSG_BONUS_UNLOCK_TYPE_8";
        public const string MSG_BONUS_CANCEL_TYPE_1 = "MSG_BONUS_CANCEL_TYPE_1";
        public const string MSG_BONUS_UNLOCK_TYPE_1_EFFECT = "MSG_BONUS_UNLOCK_TYPE_1_EFFECT";
        public const string MSG_BONUS_UNLOCK_TILE_ANIM = "MSG_BONUS_UNLOCK_TILE_ANIM";
        public const string MSG_BONUS_GROUND_LEVELUP = "MSG_BONUS_GROUND_LEVELUP";



        public const string MSG_GAMEBOX_GETCOIN_AINM = "MSG_GAMEBOX_GETCOIN_AINM";
        public const string MSG_GAMEBOX_DAIMOND = "MSG_GAMEBOX_DAIMOND";
        public const string MSG_GAMEBOX_ROLE = "MSG_GAMEBOX_ROLE";
        public const string MSG_MERGE_GAEMBOX_BACK = "MSG_MERGE_GAEMBOX_BACK";
        /// <summary>
        /// The value is MSG_MERGE_GAEMBOX_ALL_DAIMOND_BACK, which differs from the field name, so
        /// any code matching a raw string must use that value, not the name.
        /// </summary>
        public const string MSG_MERGE_GAEMBOX_ALL_COINS_DAIMNOD_BACK = "MSG_MERGE_GAEMBOX_ALL_DAIMOND_BACK";
        public const string MSG_MERGE_UNLOCKTILE_ANIM = "MSG_MERGE_UNLOCKTILE_ANIM";
        public const string MSG_SHOW_SAME_ITEM  = "MSG_SHOW_SAME_ITEM";
        public const string MSG_EXP_UP  = "MSG_EXP_UP";
        public const string MSG_REFRESH_COINS  = "MSG_REFRESH_COINS";
        public const string MSG_REFRESH_QUICKBUY  = "MSG_REFRESH_QUICKBUY";
        /// <summary>
        /// Removal and its cancellation are two separate keys, so matching one never matches the
        /// other.
        /// </summary>
        public const string MSG_REMOVE_MERGE_ITEM = "MSG_REMOVE_MERGE_ITEM";
        public const string MSG_REMOVE_MERGE_ITEM_CANCEL = "MSG_REMOVE_MERGE_ITEM_CANCEL";



        public const string MSG_WORK_EARN_COINS = "MSG_WORK_EARN_COINS";

        public const string MSG_GAMGSTART_CHECK_WORKER = "MSG_GAMGSTART_CHECK_WORKER";
        public const string MSG_GAMECOLLECT_OUTPUT     = "MSG_GAMECOLLECT_OUTPUT";
        public const string MSG_REFRESH_BONUS_TO_OUTPUT = "MSG_REFRESH_BONUS_TO_OUTPUT";
        public const string MSG_SUB_OUTPUT              = "MSG_SUB_OUTPUT";

        public const string MSG_NO_MORE_COINS = "MSG_NO_MORE_COINS";
        public const string MSG_NO_MORE_SPACE = "MSG_NO_MORE_SPACE";
        public const string MSG_NO_MORE_GEMS = "MSG_NO_MORE_GEMS";
        public const string MSG_NO_VIDEO_TIP = "MSG_NO_VIDEO_TIP";
        public const string MSG_NO_MORE_LV_UNLOCK = "MSG_NO_MORE_LV_UNLOCK";

        /// <summary>
        /// Show, hide and cancel are three distinct keys for the same chest, so each must be
        /// matched on its own.
        /// </summary>
        public const string MSG_SHOW_GAME_CHEST = "MSG_SHOW_GAME_CHEST";
        public const string MSG_HIDE_GAME_CHEST = "MSG_HIDE_GAME_CHEST";
        public const string MSG_CANCEL_GAME_CHEST = "MSG_CANCEL_GAME_CHEST";

        public const string MSG_RESUME_SHOW_OFFLINE_REWARD = "MSG_RESUME_SHOW_OFFLINE_REWARD";
        public const string MSG_OFFLINE_REWARD_BACK = "MSG_OFFLINE_REWARD_BACK";

        public const string MSG_RESET_SCENE_CAMERA = "MSG_RESET_SCENE_CAMERA";

        /// <summary>
        /// Guide keys exist only for steps 2, 4, 5, 6, 9 and 24, plus one for showing UI; other
        /// step numbers have no constant here.
        /// </summary>
        public const string MSG_GUIDE_2 = "MSG_GUIDE_2";
        public const string MSG_GUIDE_4 = "MSG_GUIDE_4";
        public const string MSG_GUIDE_5 = "MSG_GUIDE_5";
        public const string MSG_GUIDE_6 = "MSG_GUIDE_6";
        public const string MSG_GUIDE_9 = "MSG_GUIDE_9";
        public const string MSG_GUIDE_SHOWUI = "MSG_GUIDE_SHOWUI";
        public const string MSG_GUIDE_24 = "MSG_GUIDE_24";

        public const string MSG_SHOW_STARTER_PACK = "MSG_SHOW_STARTER_PACK";
        public const string MSG_SHOW_ADVANCE_PACK = "MSG_SHOW_ADVANCE_PACK";

        public const string MSG_GETMUCH_DIAMOND_ANIM_MAIN = "MSG_GETMUCH_DIAMOND_ANIM_MAIN";
        /// <summary>
        /// These are the hide counterparts of the two show keys above, giving the starter and
        /// advance packs one show key and one hide key each.
        /// </summary>
        public const string MSG_HIDE_STARTER_PACK = "MSG_HIDE_STARTER_PACK";
        public const string MSG_HIDE_ADVANCE_PACK = "MSG_HIDE_ADVANCE_PACK";

        public const string MSG_MOBILIZE_FOREVER = "MSG_MOBILIZE_FOREVER";


    }

}

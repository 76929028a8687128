/*
 * Describes one shop slot: its kind (only 1 builds an entry), item level, display order,
 * visibility flag and in-app purchase id.
 */
using MergeLogic;

public class ShopItemType
{
    public int type;

    public int sortIndex;

    public int logicIndex;

    public bool ifshow;

    public MergeDef.IAP_ITEM_ID iapId;

    public ShopItemType(int typetmp, int li, int si, bool show = true, MergeDef.IAP_ITEM_ID id = MergeDef.IAP_ITEM_ID.NULL)
    {
        type = typetmp;
        logicIndex = li;
        sortIndex = si;
        ifshow = show;
        iapId = id;
    }
}

/*
 * Pairs a built shop entry object with the item level it shows.
 */
using UnityEngine;

public class ShopItem
{
    public int logicIndex;

    public GameObject itemObj;

    public ShopItem(int index, GameObject obj)
    {
        logicIndex = index;
        itemObj = obj;
    }
}

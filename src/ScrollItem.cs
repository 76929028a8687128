/*
 * A pooled row of ScrollContent. Setting Index moves the row to that index's grid position,
 * renames it with two-digit padding (7 becomes "07", 12 stays "12") and calls OnInitializeItem so
 * the owner refills it. WarpContent must be set before Index, because the setter reads
 * _scrollContent.
 */
using UnityEngine;

public class ScrollItem : MonoBehaviour
{
    //逻辑数据索引
    private int _index;

    //主列表类
    private ScrollContent _scrollContent;

    /// <summary>
    /// The entry the row currently displays; the callback swaps it.
    /// </summary>
    public GameObject CurItem;

    /// <summary>
    /// 设置滚动Item
    /// </summary>
    /// <value>The warp content.</value>
    public ScrollContent WarpContent
    {
        set
        {
            _scrollContent = value;
        }
    }

    private void OnDestroy()
    {
        _scrollContent = null;
    }

    /// <summary>
    /// Gets the index.
    /// </summary>
    /// <value>The index.</value>
    public int Index
    {
        get
        {
            return _index;
        }
        set
        {
            _index = value;
            //更新位置
            transform.localPosition = _scrollContent.GetLocalPositionByIndex(_index);
            // -1 marks a pooled row; it is moved but not renamed or refilled.
            if (_index >= 0)
            {
                //更新item name
                gameObject.name = (_index < 10) ? "0" + _index : string.Empty + _index;
            }
            if (_scrollContent.OnInitializeItem != null && _index >= 0)
            {
                _scrollContent.OnInitializeItem(this, _index);
            }
        }
    }
}

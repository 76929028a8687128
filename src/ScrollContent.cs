using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

/// <summary>
/// Keeps a small pool of row objects and gives them only to data indices near the current scroll
/// position. Rows that scroll out of range go back to the pool and are reused for rows that scroll
/// in.
/// </summary>
public class ScrollContent : MonoBehaviour
{
    public enum ScrollDir
    {
        Horizontal,
        Vertical
    }

    /// <summary>
    /// 每个子物体的横向间隙
    /// </summary>
    public float CellWidthSpace;

    /// <summary>
    /// 每行子物体的数量
    /// </summary>
    public int MaxPerLine = 2;

    /// <summary>
    /// 每个子物体宽度
    /// </summary>
    public float CellWidth = 200f;

    /// <summary>
    /// 每个子物体的高度
    /// </summary>
    public float CellHeight = 200f;

    /// <summary>
    /// 每个子物体的间隙
    /// </summary>
    public float CellHeightSpace;

    /// <summary>
    /// Content
    /// </summary>
    public RectTransform MyScrollContent;

    /// <summary>
    /// 加宽宽高
    /// </summary>
    public float MarginW = 0;
    public float MarginH = 0;

    public ScrollDir MyScrollDir = ScrollDir.Vertical;

    /// <summary>
    /// 拖动的实体
    /// </summary>
    public GameObject ItemPrefab;

    /// <summary>
    /// 可见page个数
    /// </summary>
    public int ViewCount = 5;

    private ScrollRect _scrollRect;

    private int _dataCount;

    private int _curScrollPerLineIndex = -1;

    private List<ScrollItem> _listItem;

    private Stack<ScrollItem> _unUseItem;

    public Action<ScrollItem, int> OnInitializeItem;

    private void Awake()
    {
        _scrollRect = gameObject.GetComponent<ScrollRect>();
        _listItem = new List<ScrollItem>();
        _unUseItem = new Stack<ScrollItem>();

        // Locks scrolling to the configured axis only.
        if (MyScrollDir == ScrollDir.Vertical)
        {
            _scrollRect.vertical = true;
            _scrollRect.horizontal = false;
        }
        else
        {
            _scrollRect.vertical = false;
            _scrollRect.horizontal = true;
        }
    }

    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    private void OnDestroy()
    {
        _scrollRect = null;
        MyScrollContent = null;
        ItemPrefab = null;
        OnInitializeItem = null;
        _listItem.Clear();
        _unUseItem.Clear();
        _listItem = null;
        _unUseItem = null;
    }

    /// <summary>
    /// 初始化传入数据
    /// </summary>
    /// <param name="itemSize">Item size.</param>
    /// <param name="defShowIndex">默认起始显示的index</param>
    public void InitContent(int itemSize, int defShowIndex = 0)
    {
        // Needs a ScrollRect on this GameObject, a Content and a prefab. Otherwise it logs and
        // does nothing.
        if (_scrollRect == null || MyScrollContent == null || ItemPrefab == null)
        {
            Debug.LogError("异常:请检测<" + gameObject.name + ">对象上UIWarpContent对应ScrollRect、Content、GoItemPrefab 是否存在值...." + _scrollRect + " _" + MyScrollContent + "_" + ItemPrefab);
            return;
        }

        // A zero or negative count leaves the list untouched.
        if (itemSize <= 0)
        {
            return;
        }
        SetDataCount(itemSize);

        // Removing listeners first keeps repeated InitContent calls from stacking them.
        _scrollRect.onValueChanged.RemoveAllListeners();
        _scrollRect.onValueChanged.AddListener(OnValueChanged);

        // Rows already shown go back to the pool, and the line is reset so the rows are rebuilt.
        for (int i = _listItem.Count - 1; i >= 0; i--)
        {
            _listItem[i].Index = -1;
            _unUseItem.Push(_listItem[i]);
        }
        _listItem.Clear();
        _curScrollPerLineIndex = -1;

        //  默认起始显示的index
        if (defShowIndex == 0)
        {
            SetUpdateRectItem(0);
        }
        else
        {
            GotoItem(defShowIndex);
        }
    }

    private void OnValueChanged(Vector2 normalizedPos)
    {
        switch (MyScrollDir)
        {
            case ScrollDir.Vertical:    //竖滑
                var valueY = normalizedPos.y;
                // Positions past either end (elastic overscroll) are ignored, so nothing is
                // rebuilt while the list bounces. The ends themselves (0 and 1) still update.
                if (valueY > 1 || valueY < 0)
                {
                    return;
                }
                break;
            case ScrollDir.Horizontal:  //横滑
                var valueX = normalizedPos.x;
                if (valueX < 0 || valueX > 1)
                {
                    return;
                }
                break;
        }

        int scrollPerLineIndex = GetCurScrollPerLineIndex();
        // Rows are rebuilt only when the first visible line changes, not on every scroll step.
        if (_curScrollPerLineIndex == scrollPerLineIndex)
        {
            return;
        }
        SetUpdateRectItem(scrollPerLineIndex);
    }

    /// <summary>
    /// 传入data数据量
    /// </summary>
    /// <param name="count">Count.</param>
    private void SetDataCount(int count)
    {
        if (_dataCount == count)
        {
            return;
        }
        _dataCount = count;
        SetUpdateContentSize();
    }

    /// <summary>
    /// 计算 content 的大小;计算有多少行
    /// </summary>
    private void SetUpdateContentSize()
    {
        // With 16 items, MaxPerLine 2, CellHeight 200, CellHeightSpace 10 and MarginH 0: 8 lines,
        // height 8*200 + 7*10 = 1670. Only the vertical case adds a margin.
        int scrollPerLine = Mathf.CeilToInt((float)_dataCount / MaxPerLine);
        switch (MyScrollDir)
        {
            case ScrollDir.Horizontal:
                MyScrollContent.sizeDelta = new Vector2((CellWidth * scrollPerLine) + (CellWidthSpace * (scrollPerLine - 1)),
                    MyScrollContent.sizeDelta.y);
                break;
            case ScrollDir.Vertical:
                MyScrollContent.sizeDelta = new Vector2(MyScrollContent.sizeDelta.x,
                    (CellHeight * scrollPerLine) + (CellHeightSpace * (scrollPerLine - 1)) + MarginH);
                break;
        }
    }

    /// <summary>
    /// 更新item是否有显示
    /// </summary>
    /// <param name="scrollPerLineIndex">Scroll per line index.</param>
    private void SetUpdateRectItem(int scrollPerLineIndex)
    {
        if (scrollPerLineIndex < 0)
        {
            return;
        }
        _curScrollPerLineIndex = scrollPerLineIndex;

        // Only data indices in [line * MaxPerLine, (line + ViewCount) * MaxPerLine) get a row.
        // With line 3, MaxPerLine 2 and ViewCount 5, that is indices 6 to 15.
        int scrollStartIndex = _curScrollPerLineIndex * MaxPerLine;
        int scrollEndIndex = (_curScrollPerLineIndex + ViewCount) * MaxPerLine;

        //遍历已经显示的item,并移除超出用户界面范围的item
        for (int i = _listItem.Count - 1; i >= 0; i--)
        {
            ScrollItem item = _listItem[i];
            int dataIndex = item.Index;
            if (dataIndex < scrollStartIndex || dataIndex >= scrollEndIndex)
            {
                // The index is set to -1 before the row is pooled. The setter still moves the row,
                // but it skips renaming and OnInitializeItem.
                item.Index = -1;
                _listItem.Remove(item);
                _unUseItem.Push(item);
            }
        }
        // Indices past the data end are skipped, so the last window can hold fewer rows. Rows that
        // already show an index are left as they are.
        for (int i = scrollStartIndex; i < scrollEndIndex; i++)
        {
            //判断item是否超出数据
            if (i >= _dataCount)
            {
                continue;
            }
            if (IsExistDataByDataIndex(i))
            {
                continue;
            }
            CreateItem(i);
        }
    }

    /// <summary>
    /// 判断数据索引是否已经创建item
    /// </summary>
    /// <returns><c>true</c> if is exist data index; otherwise, <c>false</c>.</returns>
    /// <param name="dataIndex">Data index.</param>
    private bool IsExistDataByDataIndex(int dataIndex)
    {
        if (_listItem == null || _listItem.Count <= 0)
        {
            return false;
        }
        for (int i = 0; i < _listItem.Count; i++)
        {
            if (_listItem[i].Index == dataIndex)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 创建item出来
    /// </summary>
    /// <param name="dataIndex">Data index.</param>
    private void CreateItem(int dataIndex)
    {
        ScrollItem item;
        //如果复用列表里面有，直接拿过来使用，没有的话进行再实例化
        if (_unUseItem.Count > 0)
        {
            item = _unUseItem.Pop();
        }
        else
        {
            // New rows get their ScrollItem added at runtime, so the prefab needs no ScrollItem.
            item = AddChild(ItemPrefab, MyScrollContent).AddComponent<ScrollItem>();
        }

        // WarpContent must be set before Index, because the Index setter reads it.
        item.WarpContent = this;
        item.Index = dataIndex;
        _listItem.Add(item);
    }

    /// <summary>
    /// 添加子对象
    /// </summary>
    /// <param name="goPrefab">Go prefab.</param>
    /// <param name="parent">Parent.</param>
    private GameObject AddChild(GameObject goPrefab, Transform parent)
    {
        if (goPrefab == null || parent == null)
        {
            Debug.LogError("异常。UIWarpContent.cs addChild(goPrefab = null  || parent = null)");
            return null;
        }
        var go = Instantiate(goPrefab);
        go.layer = parent.gameObject.layer;
        // Passing false keeps the prefab's local layout under the Content. The layer is copied so
        // the row renders with its parent.
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// 返回位置
    /// 没有涉及到高度的计算;
    /// 返回一个index坐标
    /// </summary>
    /// <returns>The local position.</returns>
    /// <param name="index">Index.</param>
    public Vector3 GetLocalPositionByIndex(int index)
    {
        float pos_x = 0;
        float pos_y = 0;
        float pos_z = 0;
        switch (MyScrollDir)
        {
            case ScrollDir.Horizontal:
                pos_x = (index / MaxPerLine) * (CellWidth + CellWidthSpace);
                pos_y = -(index % MaxPerLine) * (CellHeight + CellHeightSpace);
                break;
            case ScrollDir.Vertical:
                // For index 5 with MaxPerLine 2, CellWidth 200 and CellWidthSpace 10: column 1
                // gives x = 210 + MarginW, and row 2 goes down 2 * (CellHeight + CellHeightSpace)
                // + MarginH.
                pos_x = (index % MaxPerLine) * (CellWidth + CellWidthSpace) + MarginW;
                pos_y = -(index / MaxPerLine) * (CellHeight + CellHeightSpace) - MarginH;
                break;
        }
        return new Vector3(pos_x, pos_y, pos_z);
    }

    /// <summary>
    /// 获取 当前ScrollView坐标所处行的索引
    /// </summary>
    /// <returns>The current scroll per line index.</returns>
    private int GetCurScrollPerLineIndex()
    {
        switch (MyScrollDir)
        {
            case ScrollDir.Horizontal:
                return Mathf.FloorToInt(Mathf.Abs(MyScrollContent.anchoredPosition.x) / (CellWidth + CellWidthSpace));
            case ScrollDir.Vertical:
                // The line is floor(|offset| / pitch). An offset of 450 with pitch 210 gives line
                // 2.
                return Mathf.FloorToInt(Mathf.Abs(MyScrollContent.anchoredPosition.y) / (CellHeight + CellHeightSpace));
        }
        return 0;
    }

    /// <summary>
    /// 添加一项
    /// </summary>
    /// <param name="dataIndex">逻辑index</param>
    public void AddItem(int dataIndex)
    {
        // dataIndex equal to _dataCount is allowed and appends.
        if (dataIndex < 0 || dataIndex > _dataCount)
        {
            return;
        }
        // With no row shown yet (an empty list) the window is simply filled.
        bool reachesEnd = (_listItem.Count <= 0);
        //要满足：添加项时，不超出显示范围
        for (int i = _listItem.Count - 1; i >= 0; i--)
        {
            ScrollItem item = _listItem[i];
            // reachesEnd is true when some shown row already holds the last index, meaning the window
            // reaches the data end.
            if (item.Index >= _dataCount - 1)
            {
                reachesEnd = true;
                break;
            }
        }

        //更改数据量
        SetDataCount(_dataCount + 1);
        // In that case, rows at or after dataIndex shift up one and the window is refilled.
        // Otherwise each affected row keeps its index, but reassigning it reruns the setter and
        // reloads its content.
        if (reachesEnd)
        {
            //逻辑index重拍
            for (int i = 0; i < _listItem.Count; i++)
            {
                ScrollItem item = _listItem[i];
                int index = item.Index;
                if (index >= dataIndex)
                {
                    item.Index = index + 1;
                }
                item = null;
            }

            SetUpdateRectItem(GetCurScrollPerLineIndex());
        }
        else
        {
            //刷新受影响的item
            for (int i = 0; i < _listItem.Count; i++)
            {
                ScrollItem item = _listItem[i];
                int index = item.Index;
                if (index >= dataIndex)
                {
                    item.Index = index;
                }
                item = null;
            }
        }
    }

    /// <summary>
    /// 删减一项
    /// </summary>
    /// <param name="dataIndex">逻辑index</param>
    public void DelItem(int dataIndex)
    {
        if (dataIndex < 0 || dataIndex >= _dataCount)
        {
            return;
        }
        // True when every data entry already has a row. The removed row is then destroyed instead
        // of pooled.
        bool allShown = (_listItem.Count >= _dataCount);

        SetDataCount(_dataCount - 1);
        for (int i = _listItem.Count - 1; i >= 0; i--)
        {
            ScrollItem item = _listItem[i];
            int itemIndex = item.Index;
            if (itemIndex == dataIndex)
            {
                _listItem.Remove(item);
                if (allShown)
                {
                    Destroy(item.gameObject);
                }
                else
                {
                    item.Index = -1;
                    _unUseItem.Push(item);
                }
            }
            // Rows after the removed one shift down one index. The refill below fills the gap at
            // the window end.
            if (itemIndex > dataIndex)
            {
                item.Index = itemIndex - 1;
            }
        }
        SetUpdateRectItem(GetCurScrollPerLineIndex());
    }

    /// <summary>
    /// Gotos the index path.
    /// </summary>
    /// <param name="ItemIndex">Item index.</param>
    public void GotoItem(int ItemIndex)
    {
        // This keeps a full screen below the target. With 16 items, MaxPerLine 2 and ViewCount 5,
        // the target is capped at 6, which is line 3; with fewer items than a screen holds, at 0.
        // The refresh below passes 0.5 so the end-of-range check does not block it.
        if (ItemIndex >= _dataCount - MaxPerLine * ViewCount)
        {
            ItemIndex = Math.Max(0, _dataCount - MaxPerLine * ViewCount);
        }

        //当前计算的位置
        float offset = 0;
        if (MyScrollDir == ScrollDir.Horizontal)
        {
            offset = (ItemIndex / MaxPerLine) * (CellWidth + CellWidthSpace);
        }
        else
        {
            offset = (ItemIndex / MaxPerLine) * (CellHeight + CellHeightSpace);
        }

        //移动到目标位置
        MyScrollContent.anchoredPosition = (MyScrollDir == ScrollDir.Horizontal) ? new Vector2(-offset, MyScrollContent.anchoredPosition.y)
            : new Vector2(MyScrollContent.anchoredPosition.x, offset);

        //直接刷新显示
        OnValueChanged(new Vector2(0.5f, 0.5f));
    }

    public void CanScroll(bool enable)
    {
        if (MyScrollDir == ScrollDir.Vertical)
        {
            _scrollRect.vertical = enable;
        }
        else
        {
            _scrollRect.horizontal = enable;
        }
    }
}

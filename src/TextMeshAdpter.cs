/*
 * Positions an image along local X past the end of a TextMesh, estimating the text width from font
 * size, character count and sizeParam.
 */
using UnityEngine;
//适配文字的长度信息，对齐应该有图片的容器
public class TextMeshAdpter : MonoBehaviour
{
    TextMesh tm;//文字组件
    public GameObject image;//图片
    public float imageSize;//图片宽度
    public Vector3 basePos;//根节点位置
    public float sizeParam;//文字显示格子

    void Awake()
    {
        tm = GetComponent<TextMesh>();
    }

    void Start()
    {

    }

    void Update()
    {

    }

    public void Match()
    {
        float textWidth = tm.fontSize * tm.text.Length * sizeParam;
        Vector3 pos = basePos;
        // For font size 20, 5 characters and sizeParam 1 the width is 100, so X moves 0.5 plus
        // half the image width.
        pos.x += textWidth / 200f + imageSize / 2f;
        image.transform.localPosition = pos;
    }

    public void SetText(string content)
    {
        tm.text = content;
        Match();
    }
}

/*
 * Fades in a dark overlay on this object's Image, scales up a child named root and fades in the
 * CanvasGroup when the object wakes; OutScene reverses this. Each method returns its tween length
 * so a caller can wait for it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class InOutShowAnim : MonoBehaviour 
{

    Image mask;
    Transform root;
    CanvasGroup rootGp;
	// Use this for initialization
	void Awake () {
        mask = gameObject.GetComponent<Image>();
        root = GameFrameWork.UnityHelper.FindTheChildNode(gameObject, "root");
        rootGp = GetComponent<CanvasGroup>();
        // Starts invisible, transparent and at zero scale so InScene animates from nothing.
        rootGp.alpha = 0;
        root.localScale = new Vector3(0, 0, 0);
        mask.color = new Color(0, 0, 0, 0);

        InScene();
	}
	
	void Start () 
    {
	
	}

    void Update()
    {
    }

    public float InScene()
    {
        // An alpha of 191/255 leaves the mask about three-quarters opaque.
        mask.DOColor(new Color(0/255.0f, 0/255.0f, 0/255.0f, 191.0f / 255.0f), 0.3f);
        if (MergeLogic.MergeDef.GetInstance().IsFuLLScreen)
        {
            root.DOScale(MergeLogic.MergeDef.GetInstance().FullScreenScale, 0.3f).SetEase(Ease.OutQuart);
        }
        else
        {
            root.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.3f).SetEase(Ease.OutQuart);
        }
        rootGp.DOFade(1.0f, 0.3f);
        return 0.3f;
    }

    public float OutScene()
    {
        mask.DOColor(new Color(0 / 255.0f, 0 / 255.0f, 0 / 255.0f, 0 / 255.0f), 0.25f);
        root.DOScale(new Vector3(0 , 0, 0), 0.25f).SetEase(Ease.InExpo);
        rootGp.DOFade(0, 0.25f);
        return 0.25f;
    }
}

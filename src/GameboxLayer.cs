/*
 * Runs the chest-opening popup. InitChest rolls random coin, role and diamond rewards for the
 * chest type, builds one hidden card object per reward and instantiates the chest model. Update
 * then watches the chest's opening animation and deals the cards one at a time through ShowCard,
 * and a tap can skip the wait between cards. After the last card, CardAllShow lays the cards out
 * in a grid and shows the claim button. Claiming adds the coins and diamonds to the saved totals,
 * broadcasts messages and closes the form. InitChest must run before Start, because Start
 * reparents the chest object that InitChest creates.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using GameFrameWork;
using GameProject;
using MergeLogic;
using DG.Tweening;


public class GameboxLayer : BaseUIForm {

	/// <summary>
	/// Also 0 until InitChest runs, 3 while CardAllShow lays out the cards, and 4 once the claim
	/// button has finished scaling in; Update does nothing at 0.
	/// </summary>
	private int _boxState;			//1获取中   2宝箱打开中
	private Animator _chestAnimator;
	private Animator _cardRootAnimator;
	private GameObject _chestObj;
	private GameObject _chestLightObj;
	private GameObject boxroot;
	private GameObject cardbottom;
	private GameObject getbt;
	private List<CarType> _cardList=new List<CarType> ();
	/// <summary>
	/// Parallel to _cardList: index i in both lists refers to the same reward, so both must be
	/// built and filtered in step.
	/// </summary>
	private List<GameObject> _cardObjList =new List<GameObject>();
	private GameObject[] cardItemBg = new GameObject[3];
	/// <summary>
	/// Number of cards dealt so far; the card currently on display is at index _curShowCard - 1.
	/// </summary>
	private int _curShowCard =0;
	/// <summary>
	/// Starts above _targetTime, so the first card is dealt on the first eligible frame without
	/// waiting 0.7 seconds.
	/// </summary>
	private float _showCarTime = 1.0f;
	private bool canClick = true;
	/// <summary>
	/// Seconds between dealt cards; ClickChestFunc drops it to 0 to skip the wait, and Update puts
	/// it back to 0.7 after each deal.
	/// </summary>
	private float _targetTime =0.7f;
	//1金币 2角色 3钻石
	private int logicIndex;
	void Awake(){
		CurrentUIType.UIForms_Type = UIFormType.PopUp;

		CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
		CurrentUIType.UI_IsCanBack = true;
	}
	void Start(){
		MergeLogic.MergeGlobalData.GetInstance ().CurLayerIndex = GameUIDef.UILAYERINDEX.BOXLAYER;
		// The global flag makes GetBtFunc, and so the back key, do nothing until ShowBt sets it
		// again.
		MergeGlobalData.GetInstance ().CanClick = false;
		RigisterButtonObjectEvent ("getbt", GetBtFunc, true);
		EventTriggerListener.Get (gameObject).onClick = ClickChestFunc;
		_cardRootAnimator = UnityHelper.FindTheChildNode (gameObject, "cardshowroot").gameObject.GetComponent<Animator> ();
		boxroot = UnityHelper.FindTheChildNode (gameObject, "boxroot").gameObject;
		cardbottom = UnityHelper.FindTheChildNode (gameObject, "cardbottom").gameObject;
		getbt = UnityHelper.FindTheChildNode (gameObject, "getbt").gameObject;
		// _chestObj is created in InitChest; this line needs that call to have happened first.
		_chestObj.transform.SetParent (boxroot.transform);
		_chestObj.transform.localPosition = new Vector3 (0, -414, -300);
		_chestObj.transform.localScale = new Vector3 (300, 300, 300);
        if (MergeDef.GetInstance().IsFuLLScreen)
        {
            UnityHelper.FindTheChildNode(gameObject, "root").transform.localScale = MergeDef.GetInstance().FullScreenScale;
        }

	}
	void Update(){
		if (_boxState <= 0) {
			return;
		}
        if (!_chestAnimator.isActiveAndEnabled)
        {
            return;
        }
		AnimatorStateInfo info = _chestAnimator.GetCurrentAnimatorStateInfo (0);
		// Reset every frame to 0.8; it is lowered to 0.4 only on the frame the chest opens, so
		// dealing can begin on that same frame.
		float targetTime = 0.8f;
		//打开宝箱动画开始
		if (_boxState == 1 &&info.IsName("show")&& info.normalizedTime >0.4f) {
			_chestLightObj.SetActive (true);
			_boxState = 2;
			targetTime = 0.4f;

			ABAudioManagerDepend.m_Instance.AddSound(GameDef.Audio_UI_Open_Treasure_chest_01, 1);
		}
		//开始弹跳出卡片
		if (_boxState == 2 && info.normalizedTime  > targetTime ) {
			// Example: at 0.7 seconds per card, four cards take about 2.1 seconds after the first;
			// after a tap _targetTime is 0, so the next frame deals at once.
			_showCarTime += Time.deltaTime;
			if ( _showCarTime>=_targetTime) {
				_showCarTime = 0;
				_targetTime = 0.7f;
				canClick = true;
				ShowCard ();
			}

		}
	}



	/// <summary>
	/// The back key goes through the claim path, so it is ignored until the claim button is shown.
	/// </summary>
	public override void BackMsg(){
		Debug.Log ("BackMsg_GameboxLayer");
		GetBtFunc (null);
	}


	//隐藏窗口
	private	void CloseFunc(GameObject obj){
		SceneProcessManager.m_Instance.ResumeSceneCtrl ();
		RemoveUIForm ();
		MergeGlobalData.GetInstance ().CurLayerIndex = GameUIDef.UILAYERINDEX.MAIN;
		Messenger.Broadcast<int> ("MSG_HIDE_GAME_CHEST", logicIndex);
	}


    //点击宝箱
	void ClickChestFunc(GameObject obj){
		// In state 2 a tap speeds the card animation five times and zeroes the delay, so the next
		// Update deals the next card; canClick blocks another skip until that deal sets it again.
		// In state 4 a tap anywhere claims.
		if (canClick && _boxState == 2) {
			_cardRootAnimator.speed = 5;
			_targetTime = 0;
			canClick = false;
		} else if (_boxState == 4) {
			GetBtFunc (null);
		}
	}

	//点击获取
	void GetBtFunc(GameObject obj){
		if (!MergeGlobalData.GetInstance ().CanClick) {
			return;
		}
		int daimond = 0;
		MergeCoin coins = new MergeCoin(0d);
		for (int i = 0; i < _cardList.Count; i++) {

			// Coin and diamond cards are summed here and saved once after the loop; role cards are
			// only broadcast.
			switch(_cardList[i].type){
			//先记录
			case 1:
				Messenger.Broadcast<Vector3>  ("MSG_GAMEBOX_GETCOIN_AINM", _cardObjList [i].transform.position);
				coins += _cardList [i].coins; 
				break;
			//立即生成
			case 2:
				Messenger.Broadcast<GameDef.MergeItemType>  ("MSG_GAMEBOX_ROLE", (GameDef.MergeItemType)_cardList[i].num);
				break;
			//钻石
			case 3:
				Messenger.Broadcast<Vector3,float>  ("MSG_GAMEBOX_DAIMOND", _cardObjList [i].transform.position,_cardList [i].num);
				daimond += (int)_cardList [i].num;

				break;
			}
		}
		MergeCoin curCoin= MergeGlobalData.GetInstance ().GetPlayerCoins ();
		// Saves the previous total plus the sum; the summary broadcast below gets the previous
		// coin value and the gained amount separately.
		MergeGlobalData.GetInstance ().SavePlayerCoins (curCoin + coins);

		int curDaimond =MergeGlobalData.GetInstance().GetPlayDiamond();
		MergeGlobalData.GetInstance().SavePlayDiamond(curDaimond + daimond);

		Messenger.Broadcast<MergeCoin,MergeCoin,int> ("MSG_MERGE_GAEMBOX_ALL_DAIMOND_BACK", curCoin,coins, daimond);


		Messenger.Broadcast ("MSG_MERGE_GAEMBOX_BACK");





		ABAudioManagerDepend.m_Instance.AddSound(GameDef.Audio_UI_Button_01, 1);

		CloseFunc (null);
	}

	/// <summary>
	/// Card types are 1 coins, 2 role, 3 diamonds. Coin cards get a fraction or multiple of the
	/// current map's total item output. A chest type outside 1 to 4 uses the level-1 model and
	/// gives no cards.
	/// </summary>
	public void InitChest(int type,int logicIndexTmp){
        logicIndex = logicIndexTmp;
		cardItemBg [0] = ResourcesMgr.GetInstance ().LoadResource<GameObject> ("merge_ui_1", "gamebox_item_coin", false, true);
		cardItemBg [1] = ResourcesMgr.GetInstance ().LoadResource<GameObject> ("merge_ui_1", "gamebox_item_role", false, true);
		cardItemBg [2] = ResourcesMgr.GetInstance ().LoadResource<GameObject> ("merge_ui_1", "gamebox_item_daimond", false, true);

		UnityHelper.FindTheChildNode (gameObject, "titleStr").gameObject.GetComponent<Text> ().text = LauguageMgr.GetInstance().ShowText ("Chest_" + type);
		UnityHelper.FindTheChildNode (gameObject, "okstr").gameObject.GetComponent<Text> ().text = LauguageMgr.GetInstance().ShowText ("bt_claim");
		GameObject chestObj;
		GameObject chestLightObj;
		double itemMax = MergeLogic.MergeGlobalData.GetInstance ().GetMapAllItemOutput (MergeLogic.MergeGlobalData.GetInstance ().CurSceneIndex);
		switch (type) {
		case 1:
			chestObj =ResourcesMgr.GetInstance().LoadResource<GameObject> ("merge_ui_1", "chest_lv1", false, true);
			chestLightObj = ResourcesMgr.GetInstance().LoadResource<GameObject> ("merge_effect_1", "merge_box_01", false, true);
            // Float Random.Range includes both ends, so each coin card is worth 20% to 50% of
            // itemMax.
            _cardList.Add(new CarType(1, (itemMax * UnityEngine.Random.Range(0.2f, 0.5f))));
            _cardList.Add(new CarType(1, (itemMax * UnityEngine.Random.Range(0.2f, 0.5f))));
            // Integer Random.Range excludes the upper bound, so this is a 50% chance; the "< 3"
            // checks below are 30%.
            if (UnityEngine.Random.Range(0,2)==1) {
                _cardList.Add(new CarType(1, (itemMax * UnityEngine.Random.Range(0.2f, 0.5f))));
            }
            if (UnityEngine.Random.Range(0, 10) < 3)
            {
                _cardList.Add(new CarType(2, (int)MergeLogic.MergeGlobalData.GetInstance().RandItem(MergeLogic.MergeGlobalData.GetInstance().CurSceneIndex)));
            }
            if (UnityEngine.Random.Range(0, 10) < 3)
            {
                // Integer ranges exclude the maximum: 1 to 3 diamonds here.
                _cardList.Add(new CarType(3, UnityEngine.Random.Range(1, 4)));
            }
			break;
		case 2:
			chestObj =ResourcesMgr.GetInstance().LoadResource<GameObject> ("merge_ui_1", "chest_lv2", false, true);
			chestLightObj = ResourcesMgr.GetInstance().LoadResource<GameObject> ("merge_effect_1", "merge_box_02", false, true);
            _cardList.Add(new CarType(1, (itemMax * UnityEngine.Random.Range(0.5f, 1f))));
			_cardList.Add(new CarType(2,(int)MergeLogic.MergeGlobalData.GetInstance().RandItem(MergeLogic.MergeGlobalData.GetInstance().CurSceneIndex)));
			_cardList.Add(new CarType(3,UnityEngine.Random.Range(1,4)));
			if (UnityEngine.Random.Range(0,2)==1) {
				_cardList.Add(new CarType(1,(itemMax * UnityEngine.Random.Range(0.5f, 0.8f))));
			}
			if (UnityEngine.Random.Range(0,2)==1) {
				_cardList.Add(new CarType(2,(int)MergeLogic.MergeGlobalData.GetInstance().RandItem(MergeLogic.MergeGlobalData.GetInstance().CurSceneIndex)));
			}
            if (UnityEngine.Random.Range(0, 10) < 3)
            {
                _cardList.Add(new CarType(3, UnityEngine.Random.Range(2, 6)));
            }
			break;
		case 3:
			chestObj =ResourcesMgr.GetInstance().LoadResource<GameObject> ("merge_ui_1", "chest_lv3", false, true);
			chestLightObj = ResourcesMgr.GetInstance().LoadResource<GameObject> ("merge_effect_1", "merge_box_03", false, true);
            _cardList.Add(new CarType(1, (itemMax * UnityEngine.Random.Range(1.5f, 2f))));
            _cardList.Add(new CarType(2, (int)MergeLogic.MergeGlobalData.GetInstance().RandItemByChest(MergeLogic.MergeGlobalData.GetInstance().CurSceneIndex)));
            _cardList.Add(new CarType(3, UnityEngine.Random.Range(1, 6)));
            // The role level is CanBuyItem() - 1 with a floor of 1; for example, 2 gives level 1
            // and 5 gives level 4.
            if (MergeLogic.MergeGlobalData.GetInstance().CanBuyItem() - 1<=1)
            {
                _cardList.Add(new CarType(2, 1));
            }
            else
            {
                _cardList.Add(new CarType(2, MergeLogic.MergeGlobalData.GetInstance().CanBuyItem() - 1));
            }
			if (UnityEngine.Random.Range(0,2)==1) {
				_cardList.Add(new CarType(1,(itemMax * UnityEngine.Random.Range(1f, 1.5f))));
			}
			if (UnityEngine.Random.Range(0,10)<4) {
                _cardList.Add(new CarType(1,(itemMax * UnityEngine.Random.Range(1f, 1.5f))));
            }
            // A 10% chance of a role one level above CanBuyItem().
            if (UnityEngine.Random.Range(0, 10) < 1)
            {
                _cardList.Add(new CarType(2, 1 + MergeLogic.MergeGlobalData.GetInstance().CanBuyItem()));
            }
            if (UnityEngine.Random.Range(0, 10) < 3)
            {
                _cardList.Add(new CarType(3, UnityEngine.Random.Range(1, 6)));
            }
			break;
		case 4:
			chestObj =ResourcesMgr.GetInstance().LoadResource<GameObject> ("merge_ui_1", "chest_lv4", false, true);
			chestLightObj = ResourcesMgr.GetInstance().LoadResource<GameObject> ("merge_effect_1", "merge_box_04", false, true);
            int daimondNum1 = UnityEngine.Random.Range(1, 6);
            int daimondNum2 = UnityEngine.Random.Range(1, 6);
            int daimondNum3 = UnityEngine.Random.Range(1, 6);
            int totalNum = daimondNum1 + daimondNum2 + daimondNum3;
            // The sum is raised to at least 5 by topping up the third card; for example, 1 + 1 + 2
            // = 4 makes the third card 3.
            if (totalNum < 5)
            {
                daimondNum3 += 5 - totalNum;
            }

            _cardList.Add(new CarType(3, (daimondNum1)));
			_cardList.Add(new CarType(3, (daimondNum2)));
			_cardList.Add(new CarType(3, (daimondNum3)));
			break;
		default:
			chestObj =ResourcesMgr.GetInstance().LoadResource<GameObject> ("merge_ui_1", "chest_lv1", false, true);
			chestLightObj = ResourcesMgr.GetInstance().LoadResource<GameObject> ("merge_effect_1", "merge_box_01", false, true);
			break;
		
		}
		_chestObj =GameObject.Instantiate( chestObj);
		_chestObj.name = "chest";
		_chestLightObj = GameObject.Instantiate (chestLightObj);
		// The glow is attached to a node of the chest model and stays hidden until Update sees the
		// chest open.
		_chestLightObj.transform.parent = UnityHelper.FindTheChildNode (_chestObj, "Dummy008");
		_chestLightObj.transform.localPosition = new Vector3 (0, 0.05f, 0);
		_chestLightObj.SetActive (false);
		UnityHelper.FindTheChildNode (_chestLightObj, "glow").transform.localPosition = new Vector3 (0, 0, 100);
		//获取宝箱动画
		_chestAnimator = _chestObj.GetComponent<Animator> ();

		// Runs before the card objects are built, so both lists stay the same length.
		FilterRoleCard ();

		for (int i = 0; i < _cardList.Count; i++) {
			GameObject carItem;
			switch(_cardList[i].type){
			//金币
			case 1:
				carItem = GameObject.Instantiate(cardItemBg[0]);
				UnityHelper.FindTheChildNode(carItem,"num").gameObject.GetComponent<Text>().text = "+"+_cardList[i].coins.GetShowPriceByChest();
				break;
			//角色
			case 2:
				carItem = GameObject.Instantiate(cardItemBg[1]);
				Sprite sp = MergeGlobalData.GetInstance().GetShopRoleItem(_cardList[i].num);
				Image tmpImageRole = UnityHelper.FindTheChildNode(carItem,"roleicon").gameObject.GetComponent<Image>();
				tmpImageRole.sprite = sp;
				tmpImageRole.SetNativeSize ();
				UnityHelper.FindTheChildNode(carItem,"lv").gameObject.GetComponent<Text>().text = _cardList[i].num.ToString();
				break;
			//钻石
			case 3:
				carItem= GameObject.Instantiate(cardItemBg[2]);
				UnityHelper.FindTheChildNode(carItem,"num").gameObject.GetComponent<Text>().text = "+" +_cardList[i].num.ToString();
				break;
			default:
				
				carItem = GameObject.Instantiate(cardItemBg[0]);
				break;
			}
			// Each card stays hidden until ShowCard deals it.
			carItem.SetActive (false);
			_cardObjList.Add (carItem);
		}
		// Lets Update start watching the chest animation.
		_boxState = 1;
	}

	void ShowCard(){
		// Moves the card shown before to the bottom holder and hides it again until CardAllShow.
		if (_curShowCard > 0 && _curShowCard <= _cardObjList.Count) {
			GameObject curShowCardItem = _cardObjList [_curShowCard - 1];
			curShowCardItem.transform.SetParent (cardbottom.transform);
			curShowCardItem.transform.localScale = Vector3.one;
			curShowCardItem.transform.localRotation = new Quaternion (0, 0, 0, 0);
			curShowCardItem.SetActive (false);
		}
		// When the list is empty, the first call goes straight to the layout.
		if (_curShowCard == _cardObjList.Count) {
			CardAllShow ();
		} else { 
			ABAudioManagerDepend.m_Instance.AddSound(GameDef.Audio_UI_Treasure_box_card_01, 1);
			     
			_cardRootAnimator.speed = 1;
			GameObject nextItem = _cardObjList [_curShowCard++];

			nextItem.transform.SetParent (UnityHelper.FindTheChildNode (gameObject, "cardshowroot"));
			nextItem.transform.localScale = Vector3.one;
			nextItem.transform.localPosition = Vector3.zero;
			nextItem.SetActive (true);
			_cardRootAnimator.SetTrigger ("click");
			// The first card comes out with the opening animation, so the chest's "click" trigger
			// fires only from the second card on.
			if (_curShowCard != 1) {
				_chestAnimator.SetTrigger ("click");
			}
		}

	}

	void CardAllShow(){
		_boxState = 3;
		//卡片目标位置
		Vector3[] cardPos = new Vector3[8];
		float jianju = 30; 
		// With a 30 gap and 207-wide cards, the columns sit at x = -356, -119, 118 and 355, and
		// the second row at y = -320.
		float xpos = -414 - jianju*1.5f + 103;
		for (int i = 0; i < 4; i++) {
			cardPos [i].x = xpos + (jianju+207) * i;
			cardPos [i].y = 0;
			cardPos [i].z = 0;
		}
		for (int i = 4; i < 8; i++) {
			cardPos [i].x = xpos + (jianju+207) * (i-4);
			cardPos[i].y = -320;
			cardPos [i].z = 0;
		}
		float jiange = 0.2f;
		float startScale = 1.3f;
		for (int i = 0; i < _cardObjList.Count; i++) {
			_cardObjList [i].transform.localScale = new Vector3 (startScale, startScale, startScale);
			_cardObjList [i].transform.localPosition = cardPos [i];
			// Copies the loop index so each callback refers to its own card.
			int index = i;
			// Cards appear 0.2 seconds apart, each popping from 1.3 scale through 1.05 and 0.95
			// down to 1.
			DOTween.Sequence ()
				.AppendInterval(jiange * i)
                .AppendCallback(()=>{
					_cardObjList[index].SetActive(true);
					UnityHelper.FindTheChildNode(_cardObjList[index],"par").gameObject.SetActive(true);
					DOTween.Sequence()
						.Append(_cardObjList[index].transform.DOScale(new Vector3(1.05f,1.05f,1.05f),0.1f))
						.Append(_cardObjList[index].transform.DOScale(new Vector3(0.95f,0.95f,0.95f),0.1f))
						.Append(_cardObjList[index].transform.DOScale(new Vector3(1f,1f,1f),0.1f));
				})
				.Play();

		}
		boxroot.transform.DOLocalMoveY (boxroot.transform.localPosition.y + 500, 0.3f).SetEase (Ease.InOutCubic);
		_chestLightObj.SetActive (false);
		// The button appears after the last card's stagger delay.
		DOTween.Sequence ()
			.AppendInterval (jiange*_cardObjList.Count)
			.AppendCallback (() => { 
				ShowBt();
			})
			.Play();
	}
	void ShowBt(){
		getbt.SetActive (true);
		getbt.transform.DOScale (new Vector3(1,1,1), 0.2f)
			.SetEase (Ease.InOutCubic)
			.OnComplete (() => { 
				_boxState = 4;
			});
		// Clicks are allowed as soon as the button starts scaling, but tapping the background
		// claims only once state 4 is set at the end of the scale.
		MergeGlobalData.GetInstance ().CanClick = true;
	}

	//判断能不能送卡片
	void FilterRoleCard(){
		//计算可以放置的地方
		int maxBuild= MergeLogic.MergeGlobalData.GetInstance().GetNullItemTile();
		int roleCardNum = 0;
		for (int i = 0; i < _cardList.Count; i++) {
			if(_cardList[i].type==2){
				roleCardNum += 1;
			}
		}
		// Example: 3 role cards and 1 empty tile mean the last 2 role cards are removed, counting
		// from the end of the list.
		if (roleCardNum > maxBuild) {
			
			int removeNum = roleCardNum - maxBuild;
			for (int i = 0; i < removeNum; i++) {
				for (int j = _cardList.Count - 1; j >= 0; j--) {
					if(_cardList[j].type==2){
						_cardList.RemoveAt (j);
						break;
					}
				}
			}
		}

	}


	/// <summary>
	/// A float argument sets num (a role level or diamond count), while a double argument sets
	/// coins. Integer arguments bind to the float overload, because int to float is the better
	/// conversion.
	/// </summary>
	private class CarType{
		public int  type;
		public float num;
		public MergeCoin coins;
		public CarType(int t,float n){
			this.type = t;
			this.num = n;
		}
		public CarType(int t,double n){
			this.type = t;
			this.coins =new MergeCoin(n);
		}

	}



}

/*
 * Holds tuning values shared across the scene as static fields and derives combined bonus
 * multipliers from them. Each multiplier is 1 plus its sub-bonuses and is recomputed whenever one
 * of its sub-bonus properties is set. MatchBuffWithData copies the current bonus percentages from
 * the global data through those setters, bringing every multiplier up to date. Each multiplier
 * field reads 0 until its first recalculation.
 */
using UnityEngine;
using static GameProject.GameDef;
using CollectLogic;

public class SceneConfig {

	public static float AI_HandCart_Back_LastHide_Rate = 0.03f;		// 手推车展示异常时最后出现的几率

	public static int Build_HouseUpLevel = 3;
	public static int Build_ButterFlyShow = 2;

	public static float LakeChestExistTime = 60;
	public static float NormalChestExistTime = 60;

	/// <summary>
	/// Bounds for the random delay NormalEventLakeChest counts down before a chest that is not the
	/// first, so such a chest waits between 120 and 300 of the SecTime it is given.
	/// </summary>
	public static float LakeChestCreateMinTime = 120;
	public static float LakeChestCreateMaxTime = 300;

	public static float Sound_WorkerBegin_Rush = 4;
	public static int Sound_WorkerRush_Rate = 50;





	public static float Camera_Default_RotateX = -35.5f;
	public static float Camera_Default_RotateY = -260;
	public static float Camera_Default_Distance = 30;
	public static float Camera_Resume_Time = 0.6f;			// 恢复耗时
	public static float Camera_Rotate_Sensitivity = 1.0f;	// 旋转灵敏度


	#region running effect

	static int RunEffectLevel = 1;

	/// <summary>
	/// A repeated level is ignored. A new level is always stored, but it is pushed to the worker
	/// manager only while a merge scene exists.
	/// </summary>
	public static void SetRunEffect(int level)
	{
		if(level == RunEffectLevel)
			return;

		RunEffectLevel = level;
		if(Single<MergeLogicManager>.m_Instance.mScene != null)
		{
			Single<WorkerManager>.m_Instance.ChangeRunEffect(RunEffectLevel);
		}
	}

	public static int GetRunnEffect()
	{
		return RunEffectLevel;
	}

	#endregion 


		#region for moveSpeed
		static float _BuffForMoveSpeed;

		
		static float _SubBuff_Bonus_1_ForMoveSpeed;
		static float _SubBuff_Bonus_2_ForMoveSpeed;
		
		public static float BuffForMoveSpeed { get {return _BuffForMoveSpeed;} }
		
		/// <summary>
		/// Every sub-bonus setter recomputes its total at once, so reading a multiplier never needs
		/// a separate calculate call after a setter.
		/// </summary>
		public static float SubBuff_Bonus_1_ForMoveSpeed
		{
			get { return _SubBuff_Bonus_1_ForMoveSpeed; }
			set { _SubBuff_Bonus_1_ForMoveSpeed = value; CalculateMoveSpeedBuff();}
		}
		
		public static float SubBuff_Bonus_2_ForMoveSpeed 
		{
			get { return _SubBuff_Bonus_2_ForMoveSpeed; }
			set { _SubBuff_Bonus_2_ForMoveSpeed = value; CalculateMoveSpeedBuff();}
		}
		
		
		
		/// 计算MoveSpeed的Buff，由于数据表中的值均为正值，因此把这些Buff初始化为1，
		public static void CalculateMoveSpeedBuff()
		{
			// Sub-bonuses add rather than multiply: bonuses 0.2 and 0.1 give 1 + 0.2 + 0.1 = 1.3.
			_BuffForMoveSpeed = 1 
				+ _SubBuff_Bonus_1_ForMoveSpeed
					+ _SubBuff_Bonus_2_ForMoveSpeed;
		}
		
		#endregion
		
		
		#region for workTime
		static float _BuffForWorkTime;
		
		static float _SubBuff_Bonus_1_ForWorkTime;
		static float _SubBuff_Bonus_3_ForWorkTime;
		
		public static float BuffForWorkTime { get {return _BuffForWorkTime;} }
		
		public static float SubBuff_Bonus_1_ForWorkTime
		{
			get { return _SubBuff_Bonus_1_ForWorkTime; }
			set { _SubBuff_Bonus_1_ForWorkTime = value; CalculateWorkTimeBuff();}
		}
		
		public static float SubBuff_Bonus_3_ForWorkTime 
		{
			get { return _SubBuff_Bonus_3_ForWorkTime; }
			set { _SubBuff_Bonus_3_ForWorkTime = value; CalculateWorkTimeBuff();}
		}
		
		/// 计算WorkTime的Buff，由于数据表中的值均为正值，因此把这些Buff初始化为1，
		public static void CalculateWorkTimeBuff()
		{
			// Bonus_1 here holds the video bonus, which MatchBuffWithData also writes into the
			// move speed and transports totals.
			_BuffForWorkTime = 1 
				+ _SubBuff_Bonus_1_ForWorkTime
					+ _SubBuff_Bonus_3_ForWorkTime;
		}
		#endregion
		
		#region for transports
		static float _BuffForTransports;
		
		static float _SubBuff_Bonus_1_ForTransports;
		static float _SubBuff_Bonus_4_ForTransports;
		
		public static float BuffForTransports{ get {return _BuffForTransports;} }
		
		public static float SubBuff_Bonus_1_ForTransports
		{
			get { return _SubBuff_Bonus_1_ForTransports; }
			set { _SubBuff_Bonus_1_ForTransports = value; CalculateTransportsBuff();}
		}
		
		public static float SubBuff_Bonus_4_ForTransports 
		{
			get { return _SubBuff_Bonus_4_ForTransports; }
			set { _SubBuff_Bonus_4_ForTransports = value; CalculateTransportsBuff();}
		}
		
		/// 计算Transports的Buff，由于数据表中的值均为正值，因此把这些Buff初始化为1，
		public static void CalculateTransportsBuff()
		{
			_BuffForTransports = 1 
				+ _SubBuff_Bonus_1_ForTransports
					+ _SubBuff_Bonus_4_ForTransports;
		}
		#endregion
		
		#region for outputValue
		static float _BuffForOutPutValue;
		
		static float _SubBuff_Bonus_6_ForOutPutValue;
		
		public static float BuffForOutPutValue { get {return _BuffForOutPutValue;} }
		
		public static float SubBuff_Bonus_6_ForOutPutValue
		{
			get { return _SubBuff_Bonus_6_ForOutPutValue; }
			set { _SubBuff_Bonus_6_ForOutPutValue = value; CalulateOutPutValue();}
		}
		
		/// 计算OutPutValue的Buff，由于数据表中的值均为正值，因此把这些Buff初始化为1，
		public static void CalulateOutPutValue()
		{
			_BuffForOutPutValue = 1 
				+ _SubBuff_Bonus_6_ForOutPutValue;
		}
		#endregion
		
		
		#region for treasure
		static float _BuffForTreasure;
		
		static float _SubBuff_Bonus_8_ForTreasure;
		
		public static float BuffForTreasure { get {return _BuffForTreasure;} }
		
		public static float SubBuff_Bonus_8_ForTreasure
		{
			get { return _SubBuff_Bonus_8_ForTreasure; }
			set { _SubBuff_Bonus_8_ForTreasure = value; CalculateTreasureBuff();}
		}
		
		/// 计算Treasure的Buff，由于数据表中的值均为正值，因此把这些Buff初始化为1，
		public static void CalculateTreasureBuff()
		{
			_BuffForTreasure = 1 + _SubBuff_Bonus_8_ForTreasure;
		}
		
		#endregion
		
		/// <summary>
		/// Converts each percentage from the global data into a fraction, so a value of 25 becomes
		/// 0.25, and a treasure multiplier of 1.25. Because every assignment goes through a setter,
		/// the matching multiplier is recomputed in the same step. Move speed, work time and
		/// transports are each recomputed twice, and only the second result remains.
		/// </summary>
		public static void MatchBuffWithData()
		{
			// 视频加成
			float video = MergeLogic.MergeGlobalData.GetInstance().GetVideoBonus() / 100.0f;
			SceneConfig.SubBuff_Bonus_1_ForMoveSpeed = video;
			SceneConfig.SubBuff_Bonus_1_ForWorkTime = video;
			SceneConfig.SubBuff_Bonus_1_ForTransports = video;
			
			float moveSpeed = MergeLogic.MergeGlobalData.GetInstance().GetBonusCur(BonusType.Bonus_2) / 100.0f;
			SceneConfig.SubBuff_Bonus_2_ForMoveSpeed = moveSpeed;
			
			float workTime = MergeLogic.MergeGlobalData.GetInstance().GetBonusCur(BonusType.Bonus_3) / 100.0f;
			SceneConfig.SubBuff_Bonus_3_ForWorkTime = workTime;
			
			float transports = MergeLogic.MergeGlobalData.GetInstance().GetBonusCur(BonusType.Bonus_4) / 100.0f;
			SceneConfig.SubBuff_Bonus_4_ForTransports = transports;
			
			float outPutValue = MergeLogic.MergeGlobalData.GetInstance().GetBonusCur(BonusType.Bonus_6) / 100.0f;
			SceneConfig.SubBuff_Bonus_6_ForOutPutValue = outPutValue;
			
			float treasure = MergeLogic.MergeGlobalData.GetInstance().GetBonusCur(BonusType.Bonus_8) / 100.0f;
			SceneConfig.SubBuff_Bonus_8_ForTreasure = treasure;
			
		}

		//slg getway cfg.
		public static int ChestCreateLevel = 7;
		public static int WorkerTeamNum =  3;
		public static float WorkerTeamCoolTime = 0.4f;
		/// <summary>
		/// Specific gateway preson size.
		/// </summary>
		public static float WorkerSizeScale = 2.7f;

		//tutorial
		public static float Tutorial_Worker_Speed = 2;
		public static int Tutorial_Worker_Path = 1;
		/// <summary>
		/// Idle span with no touch that NormalEventObInputForGuide's timer is built with before it
		/// sends guide message 1000.
		/// </summary>
		public static float Tutorial_Input_Idle_Time = 10;	
}

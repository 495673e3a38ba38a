/*
 * Holds tuning data: static limits and reward amounts shared by all code, nested serializable
 * record types, and per-instance lists filled through Unity serialization. Achievement reads
 * ACHIEVEMENT_MAX, MOTION_MAX and HardWork, so their sizes must match the achievement and motion
 * keys used there.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
	
public class GameData : MonoBehaviour
{
	/// <summary>
	/// The two main dogs; each value is also the index of the dog's key prefix (Lucky, Lack).
	/// </summary>
	public enum DogType {
		Lucky = 0,
		Lack = 1
	}

	/// <summary>
	/// Sounds of the pets' room, as indexes into the scene's sound list.
	/// </summary>
	public enum SoundKey {
		Touch = 48,
		Select = 49,
		Cancel = 50,
		BerryDrop = 51,
		StarDrop = 52
	}

	/// <summary>
	/// Serializable so Unity can store and edit lists of it in the inspector; the other nested data
	/// classes work the same way.
	/// </summary>
	[Serializable]
	public class LevelData {
		public int Level;
		public int BGType;
		public int ModType;
		public int FoodType;
		public float FoodRate;
		public float FoodSpeed;
		public float FoodInteval;
		public int MobHealth;
		public int MobReward;
		public List<int> Mob;		
	}
	
	[Serializable]
	public class ProjectileData {
		public string Name;
		public int id;
		public int Score;
		public int EatHeal;
		public int EatDamage;
		public int SkipDamage;
		public int SmashDamage;
	}
	
	[Serializable]
	public class FrontFoot {
		public List<int> Foot;
		public List<int> FootNeed;
		public List<float> Link;
		public List<int> LinkNeed;
		public List<float> LinkDef;
		public List<int> LinkDefNeed;
	}
	
	[Serializable]
	public class LocaleData {
		public List<string> LocaleText;
	}
	
	[Serializable]
	public class EnemyData {
		public int HP;
		public int id;
		public float AttackTime;
		public int RewardGold;
	}
	
	[Serializable]
	public class MiniDogAbilityData {
		public int ID;
		public int Grade;
		public int Ability;
		public int AbilityValue1;
		public int AbilityValue2;
	}
	
	/// <summary>
	/// These values are static but neither const nor readonly, so any code can change them at
	/// runtime and every reader sees the change.
	/// </summary>
	static public int STAGE_MAX = 1201;
	/// <summary>
	/// These caps stay below int.MaxValue (2147483647), leaving headroom before int overflow.
	/// </summary>
	static public int PROFIT_MAX = 2000000000;
	static public int FREEGEM_MAX = 1000000;
	static public int PAYGEM_MAX = 2000000000;
	/// <summary>
	/// Bounds the motion key loops in Achievement to indexes 0 to 19.
	/// </summary>
	static public int MOTION_MAX = 20;
	/// <summary>
	/// Matches the 28 CalcStar calls in CalcTotalStar, indexes 0 to 27, so IsNewAchievementAcquired
	/// checks every marker.
	/// </summary>
	static public int ACHIEVEMENT_MAX = 28;
	
	static public short MiniDogMax = 11;
	static public short MiniDogFoodExp = 125;
	static public short MiniDogGenMax = 30;
	static public int MiniDogGenFoodAmount = 7;
	static public int MiniDogGenRate_3 = 150;
	static public int MiniDogGenRate_2 = 300;
	static public int MiniDogMaxLevel_ExtendAmount = 10;
	static public int MiniDogMaxLevel_1 = 20;
	static public int MiniDogMaxLevel_2 = 30;
	static public int MiniDogMaxLevel_3 = 40;
	
	static public int PLZ_DO_NOT_EDIT_LACK = 1000;
	static public int PLZ_DO_NOT_EDIT_LITTLEDOG = 300;
	static public int PLZ_DO_NOT_EDIT_FOOD = 20;
	static public int PLZ_DO_NOT_EDIT_ANGEL = 1000;
	static public int PLZ_DO_NOT_EDIT_COMBOCHAIN = 100;
	static public int PLZ_DO_NOT_EDIT_GOLDSMALL = 200;
	static public int PLZ_DO_NOT_EDIT_GOLDMEDIUM = 500;
	static public int PLZ_DO_NOT_EDIT_GOLDLARGE = 1000;
	static public int PLZ_DO_NOT_EDIT_GOLDSMALL_AMOUNT = 100000;
	static public int PLZ_DO_NOT_EDIT_GOLDMEDIUM_AMOUNT = 500000;
	static public int PLZ_DO_NOT_EDIT_GOLDLARGE_AMOUNT = 1500000;
	
	static public int PLZ_DO_NOT_EDIT_FREEGEM_FIRSTPLAY = 50;
	static public int PLZ_DO_NOT_EDIT_FREEGEM_FIRSTVISIT = 50;
	static public int PLZ_DO_NOT_EDIT_FREEGEM_FIRSTSHARE = 50;
	
	static public int PLZ_DO_NOT_EDIT_FREEGEM_SEEAD = 25;
	static public int PLZ_DO_NOT_EDIT_FREEGEM_SEEADCOMPLETE = 25;
	static public int PLZ_DO_NOT_EDIT_FREEGEM_FIELD = 1;
	static public int PLZ_DO_NOT_EDIT_FREEGEM_MINIDOG_0 = 1;
	static public int PLZ_DO_NOT_EDIT_FREEGEM_MINIDOG_1 = 2;
	static public int PLZ_DO_NOT_EDIT_FREEGEM_MINIDOG_2 = 3;
		
	/// <summary>
	/// Public fields of this MonoBehaviour are serialized by Unity, so their contents come from the
	/// scene or prefab.
	/// </summary>
	public List<GameData.LevelData> LevelDataList;
	public List<GameData.ProjectileData> ProjectileDataList;
	public GameData.FrontFoot FrontFootList;
	
	/// <summary>
	/// Star thresholds for Achievement.CalcStar; CalcTotalStar uses indexes 0 to 146, so a list
	/// shorter than 147 leaves the later stars unreachable.
	/// </summary>
	public List<int> HardWork;
	
	public List<GameData.LocaleData> LocaleList;
	
	public List<int> MiniDogExpList;
	public List<GameData.MiniDogAbilityData> MiniDogAbilityList;
}

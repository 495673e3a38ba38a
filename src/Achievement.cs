/*
 * Computes achievement stars and unlocked dog motions from counters kept in SecurityPlayerPrefs.
 * CalcTotalStar runs CalcStar once for each of 28 achievements, each over its own slice of the
 * GameData.HardWork thresholds, and saves the sum under "tmxk". CalcMotion turns that saved sum
 * and some counters into one-time motion flags, so it sees the total from the last CalcTotalStar
 * call. The remaining methods only read the markers and flags these two write.
 */
using UnityEngine;

public class Achievement
{
	/// <summary>
	/// Returns the earned stars of one achievement, where star n is earned once the counter at
	/// AmountKey reaches HardWork[StarOffset + n]. Example: StarOffset 6, StarMax 6, stored count
	/// 2, HardWork[8] = 100, HardWork[9] = 300 and amount 250 give a star at index 8, a break at
	/// index 9, and a result of 3.
	/// </summary>
	public static int CalcStar(GameData MyGameData, int AchievementIdx, int StarOffset, int StarMax, string AmountKey, string StarKey)
	{
		// The stored count is clamped to 0..StarMax and the clamped value written back, so an
		// out-of-range save is repaired on the next call.
		int StarCount = SecurityPlayerPrefs.GetInt(StarKey, 0);
		if (StarCount < 0)
		{
			StarCount = 0;
			SecurityPlayerPrefs.SetInt(StarKey, 0);
		}
		else if (StarCount > StarMax)
		{
			StarCount = StarMax;
			SecurityPlayerPrefs.SetInt(StarKey, StarMax);
		}
		// After the clamp this only excludes a full achievement, which is returned without reading
		// its counter.
		if (StarCount >= 0 && StarCount < StarMax)
		{
			// If HardWork is shorter than this slice, the next star has no threshold and the count
			// stays as stored.
			if (StarOffset + StarCount < MyGameData.HardWork.Count)
			{
				int CurAmount = SecurityPlayerPrefs.GetInt(AmountKey,0);
				// Stars are taken in order and the first unmet threshold stops the loop, so a
				// lower threshold placed after a higher unmet one is not reached.
				if (CurAmount >= MyGameData.HardWork[StarOffset + StarCount])
				{
					for (int i = StarOffset + StarCount; i < StarOffset + StarMax; ++i)
					{
						if (i < MyGameData.HardWork.Count && CurAmount >= MyGameData.HardWork[i])
						{
							// Get New Star
							StarCount += 1;
							// The "new" marker is written only while it is 0, so it keeps the star
							// count from the first new star until something else resets it.
							if (SecurityPlayerPrefs.GetInt("dkffladjqwjr" + AchievementIdx.ToString(), 0 ) == 0)
							{
								SecurityPlayerPrefs.SetInt("dkffladjqwjr" + AchievementIdx.ToString(), StarCount);
							}
							// Saving after each star keeps StarKey equal to StarCount even when
							// the loop breaks early.
							SecurityPlayerPrefs.SetInt(StarKey, StarCount);
						}
						else
						{
							break;
						}
					}
				}
			}
		}
		return StarCount;
	}
	/// <summary>
	/// True as soon as any marker written by CalcStar holds a positive value; nothing is cleared.
	/// </summary>
	public static bool IsNewAchievementAcquired()
	{
		for (int i = 0; i < GameData.ACHIEVEMENT_MAX; ++i)
		{
			if (SecurityPlayerPrefs.GetInt("dkffladjqwjr" + i.ToString(), 0 ) > 0)
			{
				return true;
			}
		}
		return false;
	}
	public static bool IsNewMotionAcquired()
	{
		// The dog defaults to Lucky when no "Dog" value is saved; any other value than Lucky or
		// Lack returns false, as it has no key prefix.
		int CharIdx = SecurityPlayerPrefs.GetInt("Dog", (int)GameData.DogType.Lucky);
		string KeyPrefix = string.Empty;
		if (CharIdx == (int)GameData.DogType.Lucky) KeyPrefix = "dkfflaahtus";
		else if (CharIdx == (int)GameData.DogType.Lack) KeyPrefix = "MotionAlramLack";
		else
		{
			return false;
		}
		for (int i = 0; i < GameData.MOTION_MAX; ++i)
		{
			// Counts as new only at exactly 1, the value CalcMotion writes, while GetMotionCount
			// counts any positive value.
			if (SecurityPlayerPrefs.GetInt(KeyPrefix + i.ToString(), 0) == 1)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Counts only flags under the Lucky prefix, whichever dog is chosen.
	/// </summary>
	public static int GetMotionCount()
	{
		int RtnVal = 0;
		for (int i = 0; i < GameData.MOTION_MAX; ++i)
		{
			if (SecurityPlayerPrefs.GetInt("dkfflaahtus" + i.ToString(), 0) > 0)
			{
				RtnVal++;
			}
		}
		return RtnVal;
	}
	/// <summary>
	/// Each flag is set to 1 the first time its condition holds and never cleared here, so repeated
	/// calls only add flags and a condition that later fails does not relock a motion.
	/// </summary>
	public static void CalcMotion()
	{
		// Lucky motions 0 to 4 follow the amount counters of achievements 5 to 9, the same keys
		// CalcTotalStar passes as AmountKey.
		if (SecurityPlayerPrefs.GetInt("dkfflaahtus0", 0) == 0)
		{
			if (SecurityPlayerPrefs.GetInt("djqwjrvhrxks",0) > 0)
			{
				SecurityPlayerPrefs.SetInt("dkfflaahtus0", 1);
			}
		}
		if (SecurityPlayerPrefs.GetInt("dkfflaahtus1", 0) == 0)
		{
			if (SecurityPlayerPrefs.GetInt("djqwjrtlrP",0) > 0)
			{
				SecurityPlayerPrefs.SetInt("dkfflaahtus1", 1);
			}
		}
		if (SecurityPlayerPrefs.GetInt("dkfflaahtus2", 0) == 0)
		{
			if (SecurityPlayerPrefs.GetInt("djqwjrchzh",0) > 0)
			{
				SecurityPlayerPrefs.SetInt("dkfflaahtus2", 1);
			}
		}
		if (SecurityPlayerPrefs.GetInt("dkfflaahtus3", 0) == 0)
		{
			if (SecurityPlayerPrefs.GetInt("djqwjrvheh",0) > 0)
			{
				SecurityPlayerPrefs.SetInt("dkfflaahtus3", 1);
			}
		}
		if (SecurityPlayerPrefs.GetInt("dkfflaahtus4", 0) == 0)
		{
			if (SecurityPlayerPrefs.GetInt("djqwjrtodtjs",0) > 0)
			{
				SecurityPlayerPrefs.SetInt("dkfflaahtus4", 1);
			}
		}
		// Motions 9 and up unlock at star totals; for example a total of 35 unlocks motions 9, 10
		// and 11 (10, 20 and 30 stars) for both dogs.
		int StarCount = SecurityPlayerPrefs.GetInt("tmxk",0);
		if (SecurityPlayerPrefs.GetInt("dkfflaahtus9", 0) == 0)
		{
			if ( StarCount >= 10)
			{
				SecurityPlayerPrefs.SetInt("dkfflaahtus9", 1);
			}
		}
		if (SecurityPlayerPrefs.GetInt("dkfflaahtus10", 0) == 0)
		{
			if ( StarCount >= 20)
			{
				SecurityPlayerPrefs.SetInt("dkfflaahtus10", 1);
			}
		}
		if (SecurityPlayerPrefs.GetInt("dkfflaahtus11", 0) == 0)
		{
			if ( StarCount >= 30)
			{
				SecurityPlayerPrefs.SetInt("dkfflaahtus11", 1);
			}
		}
		if (SecurityPlayerPrefs.GetInt("dkfflaahtus12", 0) == 0)
		{
			if ( StarCount >= 40)
			{
				SecurityPlayerPrefs.SetInt("dkfflaahtus12", 1);
			}
		}
		if (SecurityPlayerPrefs.GetInt("dkfflaahtus13", 0) == 0)
		{
			if ( StarCount >= 50)
			{
				SecurityPlayerPrefs.SetInt("dkfflaahtus13", 1);
			}
		}
		if (SecurityPlayerPrefs.GetInt("dkfflaahtus14", 0) == 0)
		{
			if ( StarCount >= 60)
			{
				SecurityPlayerPrefs.SetInt("dkfflaahtus14", 1);
			}
		}
		if (SecurityPlayerPrefs.GetInt("dkfflaahtus15", 0) == 0)
		{
			if ( StarCount >= 70)
			{
				SecurityPlayerPrefs.SetInt("dkfflaahtus15", 1);
			}
		}
		if (SecurityPlayerPrefs.GetInt("dkfflaahtus16", 0) == 0)
		{
			if ( StarCount >= 80)
			{
				SecurityPlayerPrefs.SetInt("dkfflaahtus16", 1);
			}
		}
		if (SecurityPlayerPrefs.GetInt("dkfflaahtus17", 0) == 0)
		{
			if ( StarCount >= 90)
			{
				SecurityPlayerPrefs.SetInt("dkfflaahtus17", 1);
			}
		}
		if (SecurityPlayerPrefs.GetInt("dkfflaahtus18", 0) == 0)
		{
			if ( StarCount >= 95)
			{
				SecurityPlayerPrefs.SetInt("dkfflaahtus18", 1);
			}
		}
		if (SecurityPlayerPrefs.GetInt("dkfflaahtus19", 0) == 0)
		{
			if ( StarCount >= 100)
			{
				SecurityPlayerPrefs.SetInt("dkfflaahtus19", 1);
			}
		}
		// Lack motions 0 to 4 follow FoodBad5 to FoodBad9, the amount keys of achievements 23 to
		// 27.
		if (SecurityPlayerPrefs.GetInt("MotionAlramLack0", 0) == 0)
		{
			if (SecurityPlayerPrefs.GetInt("FoodBad5",0) > 0)
			{
				SecurityPlayerPrefs.SetInt("MotionAlramLack0", 1);
			}
		}
		if (SecurityPlayerPrefs.GetInt("MotionAlramLack1", 0) == 0)
		{
			if (SecurityPlayerPrefs.GetInt("FoodBad6",0) > 0)
			{
				SecurityPlayerPrefs.SetInt("MotionAlramLack1", 1);
			}
		}
		if (SecurityPlayerPrefs.GetInt("MotionAlramLack2", 0) == 0)
		{
			if (SecurityPlayerPrefs.GetInt("FoodBad7",0) > 0)
			{
				SecurityPlayerPrefs.SetInt("MotionAlramLack2", 1);
			}
		}
		if (SecurityPlayerPrefs.GetInt("MotionAlramLack3", 0) == 0)
		{
			if (SecurityPlayerPrefs.GetInt("FoodBad8",0) > 0)
			{
				SecurityPlayerPrefs.SetInt("MotionAlramLack3", 1);
			}
		}
		if (SecurityPlayerPrefs.GetInt("MotionAlramLack4", 0) == 0)
		{
			if (SecurityPlayerPrefs.GetInt("FoodBad9",0) > 0)
			{
				SecurityPlayerPrefs.SetInt("MotionAlramLack4", 1);
			}
		}
		// Lack thresholds climb to 120 of the 147 stars CalcTotalStar can sum.
		if (SecurityPlayerPrefs.GetInt("MotionAlramLack9", 0) == 0)
		{
			if ( StarCount >= 10)
			{
				SecurityPlayerPrefs.SetInt("MotionAlramLack9", 1);
			}
		}
		if (SecurityPlayerPrefs.GetInt("MotionAlramLack10", 0) == 0)
		{
			if ( StarCount >= 20)
			{
				SecurityPlayerPrefs.SetInt("MotionAlramLack10", 1);
			}
		}
		if (SecurityPlayerPrefs.GetInt("MotionAlramLack11", 0) == 0)
		{
			if ( StarCount >= 30)
			{
				SecurityPlayerPrefs.SetInt("MotionAlramLack11", 1);
			}
		}
		if (SecurityPlayerPrefs.GetInt("MotionAlramLack12", 0) == 0)
		{
			if ( StarCount >= 50)
			{
				SecurityPlayerPrefs.SetInt("MotionAlramLack12", 1);
			}
		}
		if (SecurityPlayerPrefs.GetInt("MotionAlramLack13", 0) == 0)
		{
			if ( StarCount >= 70)
			{
				SecurityPlayerPrefs.SetInt("MotionAlramLack13", 1);
			}
		}
		if (SecurityPlayerPrefs.GetInt("MotionAlramLack14", 0) == 0)
		{
			if ( StarCount >= 80)
			{
				SecurityPlayerPrefs.SetInt("MotionAlramLack14", 1);
			}
		}
		if (SecurityPlayerPrefs.GetInt("MotionAlramLack15", 0) == 0)
		{
			if ( StarCount >= 90)
			{
				SecurityPlayerPrefs.SetInt("MotionAlramLack15", 1);
			}
		}
		if (SecurityPlayerPrefs.GetInt("MotionAlramLack16", 0) == 0)
		{
			if ( StarCount >= 100)
			{
				SecurityPlayerPrefs.SetInt("MotionAlramLack16", 1);
			}
		}
		if (SecurityPlayerPrefs.GetInt("MotionAlramLack17", 0) == 0)
		{
			if ( StarCount >= 110)
			{
				SecurityPlayerPrefs.SetInt("MotionAlramLack17", 1);
			}
		}
		if (SecurityPlayerPrefs.GetInt("MotionAlramLack19", 0) == 0)
		{
			if ( StarCount >= 120)
			{
				SecurityPlayerPrefs.SetInt("MotionAlramLack19", 1);
			}
		}
	}
	/// <summary>
	/// Each StarOffset is the previous offset plus its StarMax, so the slices run back to back over
	/// HardWork indexes 0 to 146, for 147 stars in all.
	/// </summary>
	public static int CalcTotalStar(GameData MyGameData)
	{
		int StarCount = 0;
		StarCount += CalcStar(MyGameData, 0, 0, 6 , "djqwjrtkfy", "quftkfy");
		StarCount += CalcStar(MyGameData, 1, 6, 6 , "djqwjrQu", "qufQu");
		StarCount += CalcStar(MyGameData, 2, 12, 6 , "djqwjrrhrl", "qufrhrl");
		StarCount += CalcStar(MyGameData, 3, 18, 6 , "djqwjrekdrms", "qufekdrms");
		StarCount += CalcStar(MyGameData, 4, 24, 6 , "djqwjrrPfks", "qufrPfks");
		StarCount += CalcStar(MyGameData, 5, 30, 3 , "djqwjrvhrxks", "qufvhrxks");
		StarCount += CalcStar(MyGameData, 6, 33, 3 , "djqwjrtlrP", "quftlrP");
		StarCount += CalcStar(MyGameData, 7, 36, 3 , "djqwjrchzh", "qufchzh");
		StarCount += CalcStar(MyGameData, 8, 39, 3 , "djqwjrvheh", "qufvheh");
		StarCount += CalcStar(MyGameData, 9, 42, 3 , "djqwjrtodtjs", "quftodtjs");

		StarCount += CalcStar(MyGameData, 10, 45, 8 , "vkdnjfpqpf", "qufvkdnj");
		StarCount += CalcStar(MyGameData, 11, 53, 8 , "djqwjrrhfem", "qufrhfem");
		StarCount += CalcStar(MyGameData, 12, 61, 8 , "djqwjrdbfud", "qufdbfud");
		StarCount += CalcStar(MyGameData, 13, 69, 8 , "djqwjrtmxp", "quftmxp");
		StarCount += CalcStar(MyGameData, 14, 77, 5 , "djqwjrskQms", "qufskQms");
		StarCount += CalcStar(MyGameData, 15, 82, 5 , "djqwjrwhgdms", "qufwhgdms");
		StarCount += CalcStar(MyGameData, 16, 87, 7 , "djqwjrzhaqh", "qufzhaqh");
		StarCount += CalcStar(MyGameData, 17, 94, 5 , "djqwjrvmfxka", "qufvmfxka");
		StarCount += CalcStar(MyGameData, 18, 99, 5 , "djqwjrcjstk", "qufcjstk");
		StarCount += CalcStar(MyGameData, 19, 104, 8 , "StageLack", "StarStageLack");
		StarCount += CalcStar(MyGameData, 20, 112, 8 , "PowerLack", "StarPowerLack");
		StarCount += CalcStar(MyGameData, 21, 120, 6 , "FoodGood5", "StarFoodGood5");
		StarCount += CalcStar(MyGameData, 22, 126, 6 , "FoodGood6", "StarFoodGood6");
		StarCount += CalcStar(MyGameData, 23, 132, 3 , "FoodBad5", "StarFoodBad5");
		StarCount += CalcStar(MyGameData, 24, 135, 3 , "FoodBad6", "StarFoodBad6");
		StarCount += CalcStar(MyGameData, 25, 138, 3 , "FoodBad7", "StarFoodBad7");
		StarCount += CalcStar(MyGameData, 26, 141, 3 , "FoodBad8", "StarFoodBad8");
		StarCount += CalcStar(MyGameData, 27, 144, 3 , "FoodBad9", "StarFoodBad9");
		// Saving the sum lets CalcMotion use it without recounting.
		SecurityPlayerPrefs.SetInt("tmxk", StarCount);
		return StarCount;
	}
}

/// <summary>
/// Effects of play, as indexes into PrefabData.EffectList (EFFECT, below, names others by index;
/// it shares this file since a file EFFECT.cs would clash with Effect.cs on a case-blind disk).
/// </summary>
public enum eEffect
{
	Coin_Big = 9,
	Die_Larva = 10,
}

/// <summary>
/// Effects named by their index in PrefabData.EffectList.
/// </summary>
public enum EFFECT
{
	effect_4_fusionBreak = 4,
	effect_8_MissFire = 8,
}

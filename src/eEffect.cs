/// <summary>
/// Effects of play, as indexes into PrefabData.EffectList.
/// </summary>
public enum eEffect
{
	Coin_Big = 9,
	Die_Larva = 10,
}

/// <summary>
/// Effects named by their index in PrefabData.EffectList.
/// </summary>
public enum EFFECT
{
	effect_4_fusionBreak = 4,
	effect_8_MissFire = 8,
}

/// <summary>
/// Damage text kinds, as indexes into DamageText's fonts: Red is the critical hit.
/// </summary>
public enum eNumberText
{
	White = 0,
	Red = 1,
	Green = 2,
}

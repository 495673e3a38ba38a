/// <summary>
/// Sound effects of play, as indexes into the scene's sound list (after the indexes the scenes
/// name by number).
/// </summary>
public enum eSfx
{
	Enemy_Spwan = 42,
	Enemy_Hurt = 43,
	Enemy_Healed = 44,
	Enemy_Attack = 45,
	Enemy_Died = 46,
	Clear_Get_Gold = 47,
}

using UnityEngine;

/// <summary>
/// Root of the field: the main dog and its motion props.
/// </summary>
public class FieldScene : SceneBase
{
	public bool IsUIWindowActivated()
	{
		return false;
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Root of the field: the main dog and its motion props. At the start it puts on the saved dog and
/// shows each prop whose motion that dog has unlocked. Sounds, effects and the gem effect come from
/// SceneBase.
/// </summary>
public class FieldScene : SceneBase
{
	public MainDog MyDog;
	public List<Motion> MotionList;

	void Start()
	{
		MyDog.InitDog(SecurityPlayerPrefs.GetInt("Dog", 0), MyPrefabData);
		// The props take the index InitDog settled on, so an unknown saved index gives dog 0's props.
		for (int i = 0; i < MotionList.Count; i++)
		{
			MotionList[i].Init(MyDog.MyDogIdx, true);
		}
	}

	/// <summary>
	/// The field opens no UI windows, so taps always reach the dog and the props.
	/// </summary>
	public bool IsUIWindowActivated()
	{
		return false;
	}
}

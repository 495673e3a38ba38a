/*
 * Holds seven inspector-assigned lists of prefab GameObjects and has no logic of its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabData : MonoBehaviour
{
	public List<GameObject>	DogList;
	public List<GameObject>	MiniDogList;
	public	List<GameObject>	GoodProList;
	public	List<GameObject>	BadProjList;
	public	List<GameObject>	EnemyGOList;
	public	List<GameObject>	EffectList;
	public	List<GameObject>	UIEffectList;

}

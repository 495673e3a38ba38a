using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Root of play: the level, the thrown food, the enemies, the coins and the dog's health.
/// </summary>
public class GameScript : SceneBase
{
	public enum GameState { GameState_Play, GameState_GameOver }

	public GameObject UIPanel;
	public GameObject EnemyGaugeUI;
	public Vector3 DogPos;
	public Transform MyDogTrans;
	public Vector3 CoinEffectDest;
	public int TutorialPhase = -1;
	public int StoryPhase;
	public int FusionDogIdx = -1;
	public List<Enemy> EnemyDataList = new List<Enemy>();
	GameState CurrentState;

	public GameState GetCurrentGameState() { return CurrentState; }
	public int GetLevel() { return 1; }
	public float GetBonusRate() { return 1.0f; }
	public void PlayCoinWindow(int Amount) { }
	public GameObject SpawnDamageText(int Type, int Value, Vector3 Pos, GameObject Previous) { return null; }
	public void RemoveDamageText(GameObject Obj) { }
	public void GiveCoin(int Amount) { }
	public void RemoveEnemy(GameObject Obj) { }
	public void RemoveProj(GameObject Obj) { }
	public void Heal(int Amount, int Max) { }
	public void PlayDyingByGhost() { }
	public void StartShake(float Duration, float Scale, Transform Target) { }
	public void HelpingSlow() { }
	public void PlayFusionSceneFinished() { }
}

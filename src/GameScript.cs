using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Root of play: the level, the thrown food, the enemies, the coins and the dog's health. Play
/// starts once the attached pet has flown in (at once without one). Food is thrown at the dog every
/// FoodInteval seconds; a tap smashes the food nearest the dog toward the enemy, and food that
/// reaches the dog is eaten. The level's mobs come one at a time; clearing them all saves the next
/// stage and goes on with it. The dog's HP at 0 ends the game.
/// </summary>
public class GameScript : SceneBase
{
	public enum GameState { GameState_Ready, GameState_Play, GameState_GameOver }

	public GameObject UIPanel;
	public GameObject EnemyGaugeUI;
	public GameObject DamageTextPrefab;
	public GameObject ProjectilePrefab;
	public GameObject EnemyPrefab;
	public GameObject CoinWindow;
	public GameObject GameOverWindow;
	public MiniDogFusion MyMiniDogFusion;

	public Vector3 DogPos;
	public Transform MyDogTrans;
	public Vector3 EnemyPos;
	public Vector3 FoodSpawnPos;
	public Vector3 CoinEffectDest;

	/// <summary>
	/// Seconds food takes to reach the dog at FoodSpeed 1; the level's FoodSpeed divides it.
	/// </summary>
	public float FoodFlightTime = 2.5f;
	/// <summary>
	/// Seconds a smashed food takes to reach the enemy.
	/// </summary>
	public float SmashFlightTime = 0.4f;
	/// <summary>
	/// Real seconds of the slowdown at a damaging food's smash timing.
	/// </summary>
	public float HelpingSlowTime = 0.5f;
	/// <summary>
	/// Seconds between a mob's removal and the next one's spawn.
	/// </summary>
	public float MobInterval = 1.0f;

	public int DogHPMax = 100;
	public int DogHP;

	public int TutorialPhase = -1;
	public int StoryPhase;
	public int FusionDogIdx = -1;
	public List<Enemy> EnemyDataList = new List<Enemy>();
	public List<Projectile> ProjList = new List<Projectile>();

	GameState CurrentState = GameState.GameState_Ready;
	int DogIdx;
	int Level = 1;
	GameData.LevelData CurrentLevelData;
	int MobIdx;
	float FoodElapsedTime;
	float MobElapsedTime;
	bool bHelpingTime;
	float HelpingEndTime;
	GameObject PreviousDogText;
	CamShake MyCamShake;

	GameObjectPool<GameObject> ProjPool;
	GameObjectPool<GameObject> EnemyPool;
	GameObjectPool<GameObject> DamageTextPool;

	void Start()
	{
		DogIdx = SecurityPlayerPrefs.GetInt("Dog", (int)GameData.DogType.Lucky);
		Level = SecurityPlayerPrefs.GetInt(GetStageKey(), 1);
		LoadLevel();

		DogPos = MyDogTrans.position;
		MyCamShake = MyDogTrans.GetComponent<CamShake>();
		MainDog MyMainDog = MyDogTrans.GetComponent<MainDog>();
		if (MyMainDog != null)
			MyMainDog.InitDog(DogIdx, MyPrefabData);

		DogHP = DogHPMax;

		ProjPool = new GameObjectPool<GameObject>(5, CreateProj);
		EnemyPool = new GameObjectPool<GameObject>(2, CreateEnemy);
		DamageTextPool = new GameObjectPool<GameObject>(5, CreateDamageText);

		FusionDogIdx = MiniDogManager.GetFusionMiniDogIdx(DogIdx);
		if (FusionDogIdx < 0 || FusionDogIdx >= MyPrefabData.MiniDogList.Count || MyMiniDogFusion == null)
		{
			FusionDogIdx = -1;
			StartPlay();
			return;
		}
		// The fusion object plays the attached pet's clips.
		tk2dSpriteAnimator PetAnim = MyPrefabData.MiniDogList[FusionDogIdx].GetComponent<tk2dSpriteAnimator>();
		tk2dSpriteAnimator FusionAnim = MyMiniDogFusion.GetComponent<tk2dSpriteAnimator>();
		if (PetAnim != null && FusionAnim != null)
			FusionAnim.Library = PetAnim.Library;
		MyMiniDogFusion.PlayFusionScene();
	}

	/// <summary>
	/// The stage counter of the dog shown: the Lack dog's, or the first dog's for any other index.
	/// </summary>
	string GetStageKey()
	{
		if (DogIdx == (int)GameData.DogType.Lack)
			return "StageLack";
		return "djqwjrtmxp";
	}

	/// <summary>
	/// The data of the current level; a level past the list plays the last entry.
	/// </summary>
	void LoadLevel()
	{
		List<GameData.LevelData> Levels = MyGameData.LevelDataList;
		CurrentLevelData = Levels.Find(f => f.Level == Level);
		if (CurrentLevelData == null)
			CurrentLevelData = Levels[Levels.Count - 1];
		MobIdx = 0;
		MobElapsedTime = 0.0f;
		FoodElapsedTime = 0.0f;
	}

	GameObject CreateProj()
	{
		return InstantiateHidden(ProjectilePrefab);
	}

	GameObject CreateEnemy()
	{
		GameObject Obj = InstantiateHidden(EnemyPrefab);
		Obj.GetComponent<Enemy>().PreInit(this);
		return Obj;
	}

	GameObject CreateDamageText()
	{
		GameObject Obj = NGUITools.AddChild(UIPanel, DamageTextPrefab);
		Obj.SetActive(false);
		return Obj;
	}

	void StartPlay()
	{
		CurrentState = GameState.GameState_Play;
		SpawnEnemy();
	}

	public GameState GetCurrentGameState()
	{
		return CurrentState;
	}

	public int GetLevel()
	{
		return Level;
	}

	/// <summary>
	/// 1 plus 0.1 % for each point of the pets' coin ability (ability 1).
	/// </summary>
	public float GetBonusRate()
	{
		return 1.0f + MiniDogManager.GetTotalMiniDogAbility(1, MyGameData) * 0.001f;
	}

	void Update()
	{
		if (bHelpingTime && Time.unscaledTime >= HelpingEndTime)
			EndHelpingSlow();
		if (CurrentState != GameState.GameState_Play)
			return;

		if (Input.GetMouseButtonDown(0))
			Smash();

		EatProjectiles();
		if (CurrentState != GameState.GameState_Play)
			return;

		UpdateMobs();

		FoodElapsedTime += Time.deltaTime;
		if (FoodElapsedTime >= CurrentLevelData.FoodInteval)
		{
			FoodElapsedTime -= CurrentLevelData.FoodInteval;
			ThrowFood();
		}
	}

	/// <summary>
	/// Bad food comes at the level's FoodRate, on an arc that reaches the dog in FoodFlightTime /
	/// FoodSpeed seconds.
	/// </summary>
	void ThrowFood()
	{
		List<GameObject> FoodList = Random.value < CurrentLevelData.FoodRate ? MyPrefabData.BadProjList : MyPrefabData.GoodProList;
		if (FoodList.Count == 0)
			return;
		GameObject TargetGo = FoodList[Random.Range(0, FoodList.Count)];

		float T = FoodFlightTime / Mathf.Max(0.01f, CurrentLevelData.FoodSpeed);
		Vector2 Velocity = ArcVelocity(FoodSpawnPos, DogPos, T, 1.0f);

		GameObject Obj = ProjPool.pop();
		Projectile Proj = Obj.GetComponent<Projectile>();
		ProjList.Add(Proj);
		Proj.Init(this, FoodSpawnPos, Velocity, TargetGo);
	}

	/// <summary>
	/// The velocity that carries a body from From to To in T seconds under gravity times Scale.
	/// </summary>
	Vector2 ArcVelocity(Vector3 From, Vector3 To, float T, float Scale)
	{
		Vector2 Velocity = (To - From) / T;
		Velocity.y -= 0.5f * Physics2D.gravity.y * Scale * T;
		return Velocity;
	}

	/// <summary>
	/// A tap smashes the food nearest the dog toward the enemy, and hits a charging enemy close to
	/// the dog. The slowdown ends after the judgement, which counts it as perfect.
	/// </summary>
	void Smash()
	{
		Projectile Nearest = null;
		float NearestDist = float.MaxValue;
		foreach (Projectile Proj in ProjList)
		{
			if (!Proj.CanSmash())
				continue;
			float Dist = Mathf.Abs(Proj.GetPos().x - DogPos.x);
			if (Dist < NearestDist)
			{
				NearestDist = Dist;
				Nearest = Proj;
			}
		}
		if (Nearest != null)
		{
			Nearest.Smash();
			Vector3 Target = EnemyPos;
			Enemy Alive = EnemyDataList.Find(f => f.HP > 0);
			if (Alive != null)
				Target = Alive.GetTrans().position;
			Nearest.MyRigidbody2D.velocity = ArcVelocity(Nearest.GetPos(), Target, SmashFlightTime, Nearest.MyRigidbody2D.gravityScale);
		}

		foreach (Enemy enemy in EnemyDataList.ToArray())
		{
			if (enemy.CanSmashDirectly())
			{
				int DogPower = MiniDogManager.GetDogPower(MyGameData);
				enemy.Heal((int)Random.Range(DogPower * -1, DogPower * -1.11f), -1, false);
			}
		}

		if (bHelpingTime)
			EndHelpingSlow();
	}

	/// <summary>
	/// Food that reaches the dog is eaten: its ProjectileData heals the dog by EatHeal and hurts it
	/// by EatDamage.
	/// </summary>
	void EatProjectiles()
	{
		foreach (Projectile Proj in ProjList.ToArray())
		{
			if (!Proj.CanEat(DogPos.x))
				continue;
			GameData.ProjectileData Data = MyGameData.ProjectileDataList.Find(f => f.id == Proj.id);
			RemoveProj(Proj.gameObject);
			if (Data != null)
				Heal(Data.EatHeal - Data.EatDamage, Proj.id);
			if (CurrentState != GameState.GameState_Play)
				return;
		}
	}

	/// <summary>
	/// Dead mobs fade once landed; the next mob comes MobInterval seconds after the last is gone,
	/// and when none is left the level is cleared.
	/// </summary>
	void UpdateMobs()
	{
		foreach (Enemy enemy in EnemyDataList)
		{
			if (enemy.HP <= 0)
				enemy.DestroyEnemy();
		}
		if (EnemyDataList.Count > 0)
			return;

		MobElapsedTime += Time.deltaTime;
		if (MobElapsedTime < MobInterval)
			return;
		if (MobIdx < CurrentLevelData.Mob.Count)
		{
			SpawnEnemy();
			return;
		}

		Debug.Log("Level " + Level + " cleared");
		Level++;
		SecurityPlayerPrefs.SetInt(GetStageKey(), Level);
		SecurityPlayerPrefs.Save();
		LoadLevel();
	}

	void SpawnEnemy()
	{
		MobElapsedTime = 0.0f;
		if (MobIdx >= CurrentLevelData.Mob.Count)
			return;
		int MobId = CurrentLevelData.Mob[MobIdx];
		MobIdx++;
		GameObject TargetGo = MyPrefabData.EnemyGOList.Find(f => f.GetComponent<Enemy>().id == MobId);
		if (TargetGo == null)
			return;

		GameObject Obj = EnemyPool.pop();
		Enemy NewEnemy = Obj.GetComponent<Enemy>();
		EnemyDataList.Add(NewEnemy);
		NewEnemy.Init(this, EnemyPos, TargetGo, CurrentLevelData.MobHealth, TargetGo.GetComponent<Enemy>().AttackTime, CurrentLevelData.MobReward);
	}

	/// <summary>
	/// Shows the coin window with the amount of the coin effect that arrived.
	/// </summary>
	public void PlayCoinWindow(int Amount)
	{
		CoinWindow.SetActive(true);
		CoinWindow.GetComponent<UILabel>().text = "+" + Amount.ToString();
	}

	/// <summary>
	/// Number text at Pos, above and moving up the previous text of the same owner.
	/// </summary>
	public GameObject SpawnDamageText(int Type, int Value, Vector3 Pos, GameObject Previous)
	{
		int Depth = 0;
		if (Previous != null && Previous.activeSelf)
		{
			DamageText PreviousText = Previous.GetComponent<DamageText>();
			PreviousText.MoveUP();
			Depth = PreviousText.GetDepth() + 1;
		}
		GameObject Obj = DamageTextPool.pop();
		Obj.GetComponent<DamageText>().Init(this, Type, Value, Pos, Depth);
		return Obj;
	}

	public void RemoveDamageText(GameObject Obj)
	{
		if (!Obj.activeSelf)
			return;
		Obj.SetActive(false);
		DamageTextPool.push(Obj);
	}

	/// <summary>
	/// Saves the reward times the bonus rate, within GameData.PROFIT_MAX.
	/// </summary>
	public void GiveCoin(int Amount)
	{
		int Coin = SecurityPlayerPrefs.GetInt("Coin", 0);
		int NewCoin = Mathf.Min((int)(Amount * GetBonusRate()), GameData.PROFIT_MAX - Coin);
		SecurityPlayerPrefs.SetInt("Coin", Coin + NewCoin);
	}

	public void RemoveEnemy(GameObject Obj)
	{
		Enemy OldEnemy = Obj.GetComponent<Enemy>();
		if (!EnemyDataList.Remove(OldEnemy))
			return;
		Rigidbody2D Body = Obj.GetComponent<Rigidbody2D>();
		Body.velocity = Vector2.zero;
		Body.gravityScale = 0.0f;
		Obj.SetActive(false);
		EnemyPool.push(Obj);
	}

	public void RemoveProj(GameObject Obj)
	{
		Projectile Proj = Obj.GetComponent<Projectile>();
		if (!ProjList.Remove(Proj))
			return;
		Obj.SetActive(false);
		ProjPool.push(Obj);
	}

	/// <summary>
	/// Changes the dog's HP by Amount (Causer is the food id, or 999 for a charging enemy) and shows
	/// it over the dog. HP 0 ends the game.
	/// </summary>
	public void Heal(int Amount, int Causer)
	{
		if (CurrentState == GameState.GameState_GameOver || Amount == 0)
			return;
		DogHP = Mathf.Clamp(DogHP + Amount, 0, DogHPMax);
		PreviousDogText = SpawnDamageText((int)(Amount > 0 ? eNumberText.Green : eNumberText.White), Mathf.Abs(Amount), DogPos + new Vector3(0.0f, 80), PreviousDogText);
		if (DogHP == 0)
			GameOver();
	}

	/// <summary>
	/// The pet breaks away, the game over window shows, and a story index other than 0 is saved,
	/// so that the next start goes to the main room.
	/// </summary>
	void GameOver()
	{
		CurrentState = GameState.GameState_GameOver;
		if (bHelpingTime)
			EndHelpingSlow();
		Debug.Log("Game over at level " + Level);
		if (MyMiniDogFusion != null)
			MyMiniDogFusion.PlayFusionBreakScene();
		GameOverWindow.SetActive(true);
		SecurityPlayerPrefs.SetInt("xbxh", 1);
		SecurityPlayerPrefs.Save();
	}

	/// <summary>
	/// A charging enemy got past: the dog plays its ghost death and the screen shakes.
	/// </summary>
	public void PlayDyingByGhost()
	{
		MyDogTrans.GetComponent<tk2dSpriteAnimator>().Play("Die_Ghost");
		StartShake(0.33f, 1.0f, null);
	}

	public void StartShake(float Duration, float Scale, Transform Target)
	{
		if (MyCamShake != null)
			MyCamShake.StartShake(Duration, Scale, Target);
	}

	/// <summary>
	/// A damaging food at its smash timing nearly stops time (0.01, which Projectile.Smash judges
	/// perfect) for HelpingSlowTime real seconds, or until the next tap.
	/// </summary>
	public void HelpingSlow()
	{
		if (bHelpingTime)
			return;
		bHelpingTime = true;
		HelpingEndTime = Time.unscaledTime + HelpingSlowTime;
		Time.timeScale = 0.01f;
	}

	void EndHelpingSlow()
	{
		bHelpingTime = false;
		Time.timeScale = 1.0f;
	}

	/// <summary>
	/// The pet has merged with the dog: play begins.
	/// </summary>
	public void PlayFusionSceneFinished()
	{
		StartPlay();
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// What the three scene roots (FieldScene, MainScene, GameScript) do alike: the sound manager,
/// pooled effects from PrefabData.EffectList, and the gem that flies to the gem icon.
/// </summary>
public class SceneBase : MonoBehaviour
{
	public GameData MyGameData;
	public PrefabData MyPrefabData;
	public GameObject MySoundManagerObj;
	public GameObject GemIcon;

	SoundManager MySoundManager;
	Dictionary<GameObject, GameObjectPool<GameObject>> EffectPools = new Dictionary<GameObject, GameObjectPool<GameObject>>();

	public void PlaySfx(int idx, float NewFadeIn = 0, float NewFadeOut = 0, float Pitch = 1.0f, float Volume = 1.0f)
	{
		if (MySoundManager == null && MySoundManagerObj != null)
			MySoundManager = MySoundManagerObj.GetComponent<SoundManager>();
		if (MySoundManager != null)
			MySoundManager.PlaySfx(idx, NewFadeIn, NewFadeOut, Pitch, Volume);
	}

	/// <summary>
	/// Plays effect idx of PrefabData.EffectList at Pos. With a destination it flies there and
	/// calls CallBack with Value; without one, Value is its z rotation. Returns the effect object,
	/// or null for an index with no prefab.
	/// </summary>
	public GameObject PlayEffect(int idx, Vector3 Pos, Vector3 Dest = default(Vector3), System.Action<int> CallBack = null, float Scale = 1.0f, int Value = 0)
	{
		if (MyPrefabData == null || idx < 0 || idx >= MyPrefabData.EffectList.Count) return null;
		return SpawnEffect(MyPrefabData.EffectList[idx], Pos, Dest, CallBack, Scale, Value);
	}

	/// <summary>
	/// A gem flies from From to the icon at To; GemArrived(Count) runs when it lands.
	/// </summary>
	public void PlayGemEffect(Vector3 From, Vector3 To, int Count)
	{
		if (MyPrefabData == null || MyPrefabData.UIEffectList.Count == 0)
		{
			GemArrived(Count);
			return;
		}
		SpawnEffect(MyPrefabData.UIEffectList[0], From, To, GemArrived, 1.0f, Count);
	}

	protected virtual void GemArrived(int Count)
	{
	}

	/// <summary>
	/// A pooled object: a clone of Prefab that waits hidden until it is used.
	/// </summary>
	protected GameObject InstantiateHidden(GameObject Prefab)
	{
		GameObject Obj = Instantiate(Prefab);
		Obj.SetActive(false);
		return Obj;
	}

	GameObject SpawnEffect(GameObject Prefab, Vector3 Pos, Vector3 Dest, System.Action<int> CallBack, float Scale, int Value)
	{
		if (Prefab == null) return null;
		GameObjectPool<GameObject> Pool;
		if (!EffectPools.TryGetValue(Prefab, out Pool))
		{
			Pool = new GameObjectPool<GameObject>(2, () => InstantiateHidden(Prefab));
			EffectPools[Prefab] = Pool;
		}
		GameObject EffectObj = Pool.pop();
		Effect MyEffect = EffectObj.GetComponent<Effect>();
		if (MyEffect == null) MyEffect = EffectObj.AddComponent<Effect>();
		MyEffect.OnStopped = Pool.push;
		EffectObj.SetActive(true);
		MyEffect.Play(Pos, Dest, CallBack, Scale, Value);
		return EffectObj;
	}
}

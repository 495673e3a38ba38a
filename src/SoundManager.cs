using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the background music on its own AudioSource, and each sound effect on a pooled SoundCue
/// object, which hands itself back through StopSfx when its clip has run out.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public List<AudioClip> BGMList;
	public List<AudioClip> SfxList;
	public short CuePoolSize = 8;

	AudioSource BGMSource;
	GameObjectPool<GameObject> CuePool;

	void Awake()
	{
		BGMSource = GetComponent<AudioSource>();
		if (BGMSource == null)
			BGMSource = gameObject.AddComponent<AudioSource>();
		CuePool = new GameObjectPool<GameObject>(CuePoolSize, CreateCue);
	}

	GameObject CreateCue()
	{
		GameObject CueObj = new GameObject("SoundCue");
		CueObj.transform.parent = transform;
		CueObj.AddComponent<AudioSource>();
		CueObj.AddComponent<SoundCue>().Init();
		CueObj.SetActive(false);
		return CueObj;
	}

	public void PlayBGM(int idx, float Volume = 1.0f)
	{
		if (BGMList == null || idx < 0 || idx >= BGMList.Count) return;
		BGMSource.clip = BGMList[idx];
		BGMSource.volume = Volume;
		BGMSource.loop = true;
		BGMSource.Play();
	}

	/// <summary>
	/// Plays the clip on a cue from the pool; an index with no clip plays nothing.
	/// </summary>
	public void PlaySfx(int idx, float NewFadeIn = 0, float NewFadeOut = 0, float Pitch = 1.0f, float Volume = 1.0f)
	{
		if (SfxList == null || idx < 0 || idx >= SfxList.Count || SfxList[idx] == null) return;
		GameObject CueObj = CuePool.pop();
		CueObj.SetActive(true);
		CueObj.GetComponent<SoundCue>().PlaySfx(SfxList[idx], this, NewFadeIn, NewFadeOut, Pitch, Volume);
	}

	public void StopSfx(GameObject CueObj)
	{
		CueObj.GetComponent<AudioSource>().Stop();
		CueObj.SetActive(false);
		CuePool.push(CueObj);
	}
}

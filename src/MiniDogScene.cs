/*
 * Sets up the scene once at start: it resets time scale and frame rate, picks a language code,
 * initialises the ad and SandaManager singletons when they exist, and collects a MiniDog from each
 * listed object. PushEat then asks each collected dog to eat.
 */
using UnityEngine;
using System.Collections.Generic;

public class MiniDogScene : MonoBehaviour
{
    public int LangCode = 0;
    public static int DefaultLang = 1;

    public List<GameObject> MyMiniDogObjectList;
    public MiniDogManager MyMiniDogManager;
    private List<MiniDog> MyMiniDogList;

    void Start()
    {
        Time.timeScale = 1f;
        Application.targetFrameRate = 60;
        // The default of -1 marks a missing stored value. In that case the system language decides
        // the code: Korean gives 1, Japanese 2, Chinese 3, and anything else 0.
        LangCode = SecurityPlayerPrefs.GetInt("djsdj", -1); ;
        if (LangCode == -1)
        {
            if (Application.systemLanguage == SystemLanguage.Korean)
                LangCode = 1;
			else if (Application.systemLanguage == SystemLanguage.Japanese)
                LangCode = 2;
            else if (Application.systemLanguage == SystemLanguage.Chinese)
                LangCode = 3;
            else
                LangCode = 0;
        }

        // Each singleton is used only if its Instance is present, so the scene still starts
        // without it.
        if (ADManager.Instance != null)
        {
            ADManager.Instance.Init();
			ADManager.Instance.HideBannerAD();
        }
        if (SandaManager.Instance != null)
        {
            SandaManager.Instance.Init();
        }

		MyMiniDogList = new List<MiniDog>();
		for (int Iter = 0; Iter < MyMiniDogObjectList.Count; Iter++)
		{
			// Assumes every listed object carries a MiniDog component. Each dog gets its data from
			// the manager's lookup on its own DogID, before it is added to the list.
			MiniDog Pet = MyMiniDogObjectList[Iter].GetComponent<MiniDog>();
			Pet.Init(MyMiniDogManager, null, MiniDogManager.GetMiniDogData(Pet.DogID, MyMiniDogManager.MyMainScene.MyGameData));
			MyMiniDogList.Add(Pet);
		}
    }

    public void PushEat()
    {
        if (MyMiniDogList.Count > 0)
        {
            for (int Iter = 0; Iter < MyMiniDogList.Count; Iter++)
            {
                // Unity objects that have been destroyed compare equal to null, so those entries
                // are skipped instead of called.
                if (MyMiniDogList[Iter] != null)
                {
                    MyMiniDogList[Iter].Eat();
                }
            }
        }
    }
}

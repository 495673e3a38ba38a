/*
 * Abstract base for a dog motion that can hold a free gem. The gem key comes from the dog type and
 * motion index. CheckGem shows the gem effect when that key is available. GiveGem pays the gem out
 * and plays its flight to the gem icon.
 */
using UnityEngine;

public abstract class Motion : MonoBehaviour
{
	public int MotionIdx;
	public GameObject Dog;
	public MainDog DogData;
	protected int Phase;
	public float LandElapsedTime;
	public bool bPlay;
	public GameObject Effect_Gem;

	public abstract void Init(int DogIdx, bool bChangedDog = false, bool bTest = false);

	public string GetGemString()
	{
		string gemKey = string.Empty;
		// Dog types other than Lucky and Lack get an empty key.
		if (DogData.MyDogIdx == (int)GameData.DogType.Lucky)
		{
			gemKey = "FreeGem_Lucky_" + MotionIdx.ToString();
		}
		else if (DogData.MyDogIdx == (int)GameData.DogType.Lack)
		{
			gemKey = "FreeGem_Lack_" + MotionIdx.ToString();
		}
		return gemKey;
	}

	public void CheckGem()
	{
		if (GPManager.CheckFreeDate(GetGemString()))
		{
			Effect_Gem.SetActive(true);
		}
		else
		{
			Effect_Gem.SetActive(false);
		}
	}

	public void GiveGem()
	{
		if (Effect_Gem.activeInHierarchy && GPManager.GiveFreeGem(GetGemString(), GameData.PLZ_DO_NOT_EDIT_FREEGEM_FIELD) > 0)
		{
			Effect_Gem.SetActive(false);
			DogData.MyFieldScene.PlayGemEffect(Effect_Gem.transform.position, DogData.MyFieldScene.GemIcon.transform.position, GameData.PLZ_DO_NOT_EDIT_FREEGEM_FIELD);
		}
	}
}

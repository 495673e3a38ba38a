using UnityEngine;

/// <summary>
/// Root of the main room: the dog, the pets, the windows and the tutorials.
/// </summary>
public class MainScene : SceneBase
{
	public enum EffectType { Heart = 13 }

	public GameObject Black;
	public GameObject ValueWindow;
	public GameObject ButtonWindow;
	public GameObject ShopWindow;
	public GameObject CoinText;
	public GameObject TutoMiniDogArrow;
	public GameObject TutoFeedArrow;
	public GameObject TutoFusionArrow;
	public int LangCode;
	public bool bNeedToMiniDogFeed;
	public bool bNeedToMiniDogFusion;
	public MiniDogManager MyMiniDogManager;

	public string GetLocaleText(int idx)
	{
		return MyGameData.LocaleList[LangCode].LocaleText[idx];
	}

	public MiniDogManager GetMiniDogManager()
	{
		return MyMiniDogManager;
	}

	public bool IsUIWindowActivated()
	{
		return false;
	}

	public void UpdateValueRelated() { }
	public void OnClickShowAlram(string AlramText, string Btn1Text, string Btn2Text) { }
	public void OnClickShopWindow() { }
	public void OnClickShopTapTwo() { }
	public void CloseWindows() { }
	public void Reload() { }
	public void CheckTutorialTriggers() { }
	public void UpdateTutorial() { }
}

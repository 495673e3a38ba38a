using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Root of the main room: the dog, the pets, the windows and the tutorials. Start readies the dog
/// and MiniDogManager, shows the saved values and checks the pet tutorials. The pet draw here is
/// the one thing that starts MiniDogManager's reward sequence.
/// </summary>
public class MainScene : SceneBase
{
	public enum EffectType { Heart = 13 }

	public int LangCode;
	public MainDog MyMainDog;
	public MiniDogManager MyMiniDogManager;

	public GameObject Black;
	public GameObject ValueWindow;
	public GameObject ButtonWindow;
	public GameObject CoinText;
	public GameObject GemText;
	public GameObject AchievementNew;
	public GameObject MotionNew;

	public GameObject ShopWindow;
	public GameObject ShopTapOne;
	public GameObject ShopTapTwo;

	public GameObject AlramWindow;
	public GameObject AlramText;
	public GameObject AlramBtn1Text;
	public GameObject AlramBtn2Text;

	public GameObject TutoMiniDogArrow;
	public GameObject TutoFeedArrow;
	public GameObject TutoFusionArrow;

	public bool bNeedToMiniDogFeed;
	public bool bNeedToMiniDogFusion;

	/// <summary>
	/// The values the labels count from on the next refresh.
	/// </summary>
	int ShownCoin;
	int ShownGem;

	void Start()
	{
		Time.timeScale = 1.0f;
		// The saved language choice, else the one set in the inspector.
		LangCode = SecurityPlayerPrefs.GetInt("djsdj", LangCode);

		if (MyMainDog != null)
		{
			MyMainDog.InitDog(SecurityPlayerPrefs.GetInt("Dog", (int)GameData.DogType.Lucky), MyPrefabData);
		}

		MyMiniDogManager.Init(this);

		UpdateValueRelated();

		CheckTutorialTriggers();
		UpdateTutorial();
	}

	public string GetLocaleText(int idx)
	{
		return MyGameData.LocaleList[LangCode].LocaleText[idx];
	}

	public MiniDogManager GetMiniDogManager()
	{
		return MyMiniDogManager;
	}

	/// <summary>
	/// True while a window covers the room: the shop, the alarm, the pet's name or reward popup, or
	/// the reward sequence.
	/// </summary>
	public bool IsUIWindowActivated()
	{
		if (ShopWindow.activeSelf || AlramWindow.activeSelf)
		{
			return true;
		}

		if (MyMiniDogManager != null)
		{
			if (MyMiniDogManager.bGachaMode || MyMiniDogManager.NameWindow.activeSelf || MyMiniDogManager.PopupWindow.activeSelf)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Refreshes what shows saved values: the coin and gem labels count to their saved values, the
	/// achievements and motions are recounted (stars first, since motions read the star total),
	/// and the new-achievement and new-motion marks follow.
	/// </summary>
	public void UpdateValueRelated()
	{
		int Coin = SecurityPlayerPrefs.GetInt("Coin", 0);
		int Gem = SecurityPlayerPrefs.GetInt("FreeGem", 0);

		CoinText.GetComponent<UILabel_SmoothValue>().PlaySmoothValue(ShownCoin, Coin, 1);
		GemText.GetComponent<UILabel_SmoothValue>().PlaySmoothValue(ShownGem, Gem, 1);
		ShownCoin = Coin;
		ShownGem = Gem;

		Achievement.CalcTotalStar(MyGameData);
		Achievement.CalcMotion();

		AchievementNew.SetActive(Achievement.IsNewAchievementAcquired());
		MotionNew.SetActive(Achievement.IsNewMotionAcquired());
	}

	/// <summary>
	/// The gem from a sleeping pet has reached the gem icon.
	/// </summary>
	protected override void GemArrived(int Count)
	{
		UpdateValueRelated();
	}

	/// <summary>
	/// The alarm shows a message; a button shows only when it has a text.
	/// </summary>
	public void OnClickShowAlram(string AlramTextStr, string Btn1Text, string Btn2Text)
	{
		AlramText.GetComponent<UILabel>().text = AlramTextStr;
		AlramBtn1Text.GetComponent<UILabel>().text = Btn1Text;
		AlramBtn2Text.GetComponent<UILabel>().text = Btn2Text;
		AlramBtn1Text.SetActive(Btn1Text != System.String.Empty);
		AlramBtn2Text.SetActive(Btn2Text != System.String.Empty);

		OpenWindow(AlramWindow);
	}

	public void OnClickAlramClose()
	{
		CloseWindow(AlramWindow);
	}

	/// <summary>
	/// Opens the shop on its first tab.
	/// </summary>
	public void OnClickShopWindow()
	{
		ShopTapOne.SetActive(true);
		ShopTapTwo.SetActive(false);

		OpenWindow(ShopWindow);
	}

	public void OnClickShopTapTwo()
	{
		ShopTapOne.SetActive(false);
		ShopTapTwo.SetActive(true);
	}

	public void CloseWindows()
	{
		CloseWindow(ShopWindow);
		CloseWindow(AlramWindow);
	}

	/// <summary>
	/// A window snaps to its place and bounces in. The pet info window slides out meanwhile;
	/// MiniDogManager brings it back once no window is open.
	/// </summary>
	void OpenWindow(GameObject Window)
	{
		SSTween Tween = Window.GetComponent<SSTween>();
		Tween.Up();
		Tween.Play();

		if (MyMiniDogManager != null)
		{
			MyMiniDogManager.CloseInfoWindow();
		}
	}

	/// <summary>
	/// An open window slides and fades out, then is deactivated.
	/// </summary>
	void CloseWindow(GameObject Window)
	{
		if (Window.activeSelf)
		{
			Window.GetComponent<SSTween>().Down();
		}
	}

	public void Reload()
	{
		LoadingScene.LoadScene("Main");
	}

	/// <summary>
	/// A tutorial is due when it was never finished and a pet fits it: any pet below its cap to
	/// feed, a pet of level 10 or more to attach.
	/// </summary>
	public void CheckTutorialTriggers()
	{
		bNeedToMiniDogFeed = SecurityPlayerPrefs.GetInt("Evt_TutoMiniDogFeed", 0) == 0 && MyMiniDogManager.SearchTutoDogFeed();
		bNeedToMiniDogFusion = SecurityPlayerPrefs.GetInt("Evt_TutoMiniDogFusion", 0) == 0 && MyMiniDogManager.SearchTutoDogFusion();
	}

	/// <summary>
	/// Feeding is taught before attaching. The select arrow stays over the target pet; until that
	/// pet is selected the pet arrow shows, then the arrow at the feed or attach button.
	/// </summary>
	public void UpdateTutorial()
	{
		if (bNeedToMiniDogFeed && MyMiniDogManager.SearchTutoDogFeed())
		{
			ShowTutorial(TutoFeedArrow, TutoFusionArrow);
		}
		else if (bNeedToMiniDogFusion && MyMiniDogManager.SearchTutoDogFusion())
		{
			ShowTutorial(TutoFusionArrow, TutoFeedArrow);
		}
		else
		{
			MyMiniDogManager.TutoTargetDog = -1;
			MyMiniDogManager.SelectArrow.SetActive(false);
			HideArrow(TutoMiniDogArrow);
			HideArrow(TutoFeedArrow);
			HideArrow(TutoFusionArrow);
		}
	}

	void ShowTutorial(GameObject ButtonArrow, GameObject OtherArrow)
	{
		MyMiniDogManager.SelectArrow.SetActive(true);
		HideArrow(OtherArrow);

		if (MyMiniDogManager.CurrentSelectMiniDogID == MyMiniDogManager.TutoTargetDog)
		{
			HideArrow(TutoMiniDogArrow);
			ButtonArrow.GetComponent<UIArrow>().ShowArrow();
		}
		else
		{
			HideArrow(ButtonArrow);
			TutoMiniDogArrow.GetComponent<UIArrow>().ShowArrow();
		}
	}

	void HideArrow(GameObject Arrow)
	{
		if (Arrow.activeSelf)
		{
			Arrow.GetComponent<UIArrow>().HideArrow();
		}
	}

	/// <summary>
	/// The pet draw. A grade comes first (GenRate_3 and GenRate_2 out of 1000, the rest grade 1),
	/// then a pet of that grade. A new pet is owned at level 1 with its grade's basic cap (code =
	/// ID); a known pet below its full cap gets 2 more levels of cap (code 1000 + ID); else the draw
	/// gives food (code 2000 + ID). The reward sequence reads the code.
	/// </summary>
	public void OnClickMiniDogGen()
	{
		if (MyMiniDogManager.bGachaMode)
		{
			return;
		}

		int Rate = Random.Range(0, 1000);
		int Grade = 1;
		if (Rate < GameData.MiniDogGenRate_3)
		{
			Grade = 3;
		}
		else if (Rate < GameData.MiniDogGenRate_3 + GameData.MiniDogGenRate_2)
		{
			Grade = 2;
		}

		List<GameData.MiniDogAbilityData> GradeList = MyGameData.MiniDogAbilityList.FindAll(f => f.Grade == Grade);
		int ID = GradeList[Random.Range(0, GradeList.Count)].ID;

		int EventCode;
		if (MiniDogManager.IsMiniDogExist(ID) == false)
		{
			SecurityPlayerPrefs.SetInt("DogID_" + ID.ToString(), 1);
			SecurityPlayerPrefs.SetInt("DogLevel_" + ID.ToString(), 1);
			SecurityPlayerPrefs.SetInt("DogMaxLevel_" + ID.ToString(), MiniDogManager.GetMiniDogDataBasicMaxLevel(Grade));
			EventCode = ID;
		}
		else if (MiniDogManager.GetMiniDogMaxLevel(ID) < MiniDogManager.GetMiniDogDataFullMaxLevel(Grade))
		{
			SecurityPlayerPrefs.SetInt("DogMaxLevel_" + ID.ToString(), MiniDogManager.GetMiniDogMaxLevel(ID) + 2);
			EventCode = 1000 + ID;
		}
		else
		{
			MiniDogManager.AddDogFood(GameData.MiniDogGenFoodAmount);
			EventCode = 2000 + ID;
		}

		SecurityPlayerPrefs.SetInt("MiniDogGetEvt", EventCode);
		SecurityPlayerPrefs.Save();

		MyMiniDogManager.PlayMiniDogGetEvent();
	}
}

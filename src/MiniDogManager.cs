/*
 * Runs the small pet dogs on the main scene: it spawns one pooled object for each owned pet, ticks
 * them every frame, and drives an info panel. The panel shows the selected pet or, when none is
 * selected, the main dog's combined stats. Ownership, level, experience, food, names and fusion
 * slots are kept under SecurityPlayerPrefs keys, and static helpers read and write them without
 * needing an instance. Init must run first, because it builds the pool, the component caches and
 * the default star positions that later calls rely on. The pet-obtained sequence is a chain of
 * tween callbacks and timed Invoke calls from PlayMiniDogGetEvent to PlayMiniDogGetEvent_5, and
 * the stored event code picks whether a name window or a popup appears before the pets are
 * respawned and the main windows come back.
 */
using UnityEngine;
using System.Collections.Generic;

public class MiniDogManager : MonoBehaviour {

    /// <summary>
    /// Pool of pet objects. Its capacity and factory are set in Init, and each object is cloned
    /// from the first pet prefab and starts inactive; Show pops from it and gives each object its
    /// own pet data.
    /// </summary>
    private GameObjectPool<GameObject> MiniDogPool = null;
    /// <summary>
    /// Pets currently spawned, one entry per pet ID. Show checks it to avoid spawning an ID twice,
    /// and GetMiniDogMono and the tutorial searches scan it in order.
    /// </summary>
    private List<MiniDog> MiniDogList = null;
	
    public MainScene MyMainScene = null;

    /// <summary>
    /// -1 means no pet is selected, and UpdateMiniDogInfo then shows the main dog's stats; any
    /// other value is a pet ID whose data fills the panel.
    /// </summary>
    public int CurrentSelectMiniDogID = -1;

    /// <summary>
    /// When true, Show spawns a pet for every prefab index up to MiniDogMax whether or not the pet
    /// is owned.
    /// </summary>
    private bool bTest = false;

    public GameObject SelectCircle = null;
    public Transform SelectCircleTransform = null;
    public tk2dSprite SelectCircleSprite = null;
    public GameObject SelectArrow = null;
    public Tk2dTweenPosition SelectArrowTP = null;

    public GameObject MiniDogBound = null;
    public Vector3 MiniDogBoundPos = Vector3.zero;

    /// <summary>
    /// Pet ID the tutorial arrow points at, or -1 for none. The two Search methods set it, and the
    /// feed and fusion handlers clear it when a tutorial step is completed.
    /// </summary>
    public int TutoTargetDog = -1;
    /// <summary>
    /// Object the arrow follows. Update reads its position only while TutoTargetDog is not -1.
    /// </summary>
    private GameObject TutoTargetDogObj = null;

    public GameObject BoxBasket = null;
    public GameObject BoxDogHand = null;
    public GameObject BoxDog = null;
    public GameObject BoxShineBG = null;
    public GameObject BoxShineLine = null;
    public List<GameObject> BoxStarList = new List<GameObject>();
    public List<GameObject> BoxStarPhysicsList = new List<GameObject>();
    public List<GameObject> BoxHeartList = new List<GameObject>();
    public List<GameObject> BoxHeartPhysicsList = new List<GameObject>();

    /// <summary>
    /// Start positions of the physics stars, captured once in Init. PlayAppearDogFull moves each
    /// star back to its entry before launching it again, so every replay starts from the same spot.
    /// </summary>
    private List<Vector3> BoxStarPhysicsDefaultPosList = null;
    private List<Vector3> BoxHeartPhysicsDefaultPosList = null;
    
    /// <summary>
    /// Pet ID shown by the obtained sequence and the name window. PlayMiniDogGetEvent_3 sets it
    /// from the stored event code, and OnClickLittleDogNameChange sets it to the selected pet so
    /// the same name window can rename any pet.
    /// </summary>
    private int BoxDogID = 0;

    /// <summary>
    /// True from PlayMiniDogGetEvent until PlayMiniDogGetEvent_5. While it is set, Update does not
    /// reopen the info window over the sequence.
    /// </summary>
    public bool bGachaMode = false;

    public GameObject InfoWindow = null;
    public GameObject InfoWindowIcon = null;
    public GameObject InfoWindowNameText = null;
    public GameObject InfoWindowLvText = null;
    public GameObject InfoWindowLvMaxText = null;
    public GameObject InfoWindowMiniDog = null;
    public GameObject InfoWindowLvScrollBar = null;
    public GameObject InfoWindowLvScrollBarText = null;
    public GameObject InfoWindowAbilityTitleText = null;
    public GameObject InfoWindowAbilityDescText = null;
    public GameObject InfoWindowGiveFoodText = null;
    public GameObject InfoWindowGiveFoodAmountText = null;
    public GameObject InfoWindowFusionText = null;
    public GameObject InfoWindowNameChangeText = null;
    public GameObject InfoWindowFusionBtn = null;

    public GameObject InfoWindowMainDog = null;
    public GameObject InfoWindowMainDogAbilityTitleText0 = null;
    public GameObject InfoWindowMainDogAbilityTitleText1 = null;
    public GameObject InfoWindowMainDogAbilityTitleText2 = null;
    public GameObject InfoWindowMainDogAbilityTitleText3 = null;
    public GameObject InfoWindowMainDogAbilityTitleText4 = null;
    public GameObject InfoWindowMainDogAbilityDescText0 = null;
    public GameObject InfoWindowMainDogAbilityDescText1 = null;
    public GameObject InfoWindowMainDogAbilityDescText2 = null;
    public GameObject InfoWindowMainDogAbilityDescText3 = null;
    public GameObject InfoWindowMainDogAbilityDescText4 = null;

    /// <summary>
    /// Label components for the five main-dog ability rows, fetched once in Init so
    /// UpdateMiniDogInfo does not call GetComponent on every refresh.
    /// </summary>
    UILabel InfoWindowMainDogAbilityTitleText0Cache = null;
    UILabel InfoWindowMainDogAbilityTitleText1Cache = null;
    UILabel InfoWindowMainDogAbilityTitleText2Cache = null;
    UILabel InfoWindowMainDogAbilityTitleText3Cache = null;
    UILabel InfoWindowMainDogAbilityTitleText4Cache = null;
    UILabel InfoWindowMainDogAbilityDescText0Cache = null;
    UILabel InfoWindowMainDogAbilityDescText1Cache = null;
    UILabel InfoWindowMainDogAbilityDescText2Cache = null;
    UILabel InfoWindowMainDogAbilityDescText3Cache = null;
    UILabel InfoWindowMainDogAbilityDescText4Cache = null;
    
    public GameObject InfoWindowMainDogFusionIcon = null;
    public GameObject InfoWindowMainDogFusionText = null;

    public GameObject NameWindow = null;
    public GameObject NameWindowTitleText = null;
    public GameObject NameWindowIcon = null;
    public GameObject NameWindowNameInput = null;
    public GameObject NameWindowNameText = null;
    public GameObject NameWindowOkBtnText = null;

    public GameObject PopupWindow = null;
    public GameObject PopupWindowTitleText = null;
    public GameObject PopupWindowIcon = null;
    public GameObject PopupWindowWhiteText = null;
    public GameObject PopupWindowYellowText = null;
    public GameObject PopupWindowOkBtnText = null;

    public GameObject LevelUp = null;
    
    /// <summary>
    /// Components of the pet info panel, filled in Init from the GameObjects above and written by
    /// UpdateMiniDogInfo.
    /// </summary>
    public UISprite InfoWindowIconCache = null;
    public UILabel InfoWindowNameTextCache = null;
    public UILabel InfoWindowLvTextCache = null;
    public UILabel InfoWindowLvMaxTextCache = null;
    public UIScrollBar InfoWindowLvScrollBarCache = null;
    public UILabel InfoWindowLvScrollBarTextCache = null;
    public UILabel InfoWindowAbilityTitleTextCache = null;
    public UILabel InfoWindowAbilityDescTextCache = null;
    public UILabel InfoWindowGiveFoodTextCache = null;
    public UILabel InfoWindowGiveFoodAmountTextCache = null;
    public UILabel InfoWindowFusionTextCache = null;
    public UILabel InfoWindowNameChangeTextCache = null;
    

    /// <summary>
    /// Call once before anything else. It stores the scene, creates the list and pool, caches
    /// components, records the star positions and then spawns the owned pets. The caches must be
    /// filled before Show, because Show ends in DeselectDog, which writes to them through
    /// UpdateMiniDogInfo.
    /// </summary>
    public void Init(MainScene NewMyMainScene)
    {
        MyMainScene = NewMyMainScene;

        MiniDogList = new List<MiniDog>();

        // The factory runs when the pool needs an object. Each object is cloned from prefab index
        // 0 and deactivated, and Show later turns it into a specific pet through MiniDog.Init.
        MiniDogPool = new GameObjectPool<GameObject>(GameData.MiniDogMax, delegate
        {
            GameObject ObjectToSpawn = Instantiate(MyMainScene.MyPrefabData.MiniDogList[0], Vector3.zero, Quaternion.identity);
            ObjectToSpawn.SetActive(false);
            return ObjectToSpawn;
        });

        // Every GetComponent below assumes the object has that component. A missing one leaves its
        // cache null, and the first UpdateMiniDogInfo that writes to it throws.
        InfoWindowIconCache             = InfoWindowIcon.GetComponent<UISprite>();
        InfoWindowNameTextCache         = InfoWindowNameText.GetComponent<UILabel>();
        InfoWindowLvTextCache           = InfoWindowLvText.GetComponent<UILabel>();
        InfoWindowLvMaxTextCache        = InfoWindowLvMaxText.GetComponent<UILabel>();
        InfoWindowLvScrollBarCache      = InfoWindowLvScrollBar.GetComponent<UIScrollBar>();
        InfoWindowLvScrollBarTextCache  = InfoWindowLvScrollBarText.GetComponent<UILabel>();
        InfoWindowAbilityTitleTextCache = InfoWindowAbilityTitleText.GetComponent<UILabel>();
        InfoWindowAbilityDescTextCache  = InfoWindowAbilityDescText.GetComponent<UILabel>();
        InfoWindowGiveFoodTextCache = InfoWindowGiveFoodText.GetComponent<UILabel>();
        InfoWindowGiveFoodAmountTextCache = InfoWindowGiveFoodAmountText.GetComponent<UILabel>();
        InfoWindowFusionTextCache = InfoWindowFusionText.GetComponent<UILabel>();
        InfoWindowNameChangeTextCache = InfoWindowNameChangeText.GetComponent<UILabel>();

        InfoWindowMainDogAbilityTitleText0Cache = InfoWindowMainDogAbilityTitleText0.GetComponent<UILabel>();
        InfoWindowMainDogAbilityTitleText1Cache = InfoWindowMainDogAbilityTitleText1.GetComponent<UILabel>();
        InfoWindowMainDogAbilityTitleText2Cache = InfoWindowMainDogAbilityTitleText2.GetComponent<UILabel>();
        InfoWindowMainDogAbilityTitleText3Cache = InfoWindowMainDogAbilityTitleText3.GetComponent<UILabel>();
        InfoWindowMainDogAbilityTitleText4Cache = InfoWindowMainDogAbilityTitleText4.GetComponent<UILabel>();
        InfoWindowMainDogAbilityDescText0Cache = InfoWindowMainDogAbilityDescText0.GetComponent<UILabel>();
        InfoWindowMainDogAbilityDescText1Cache = InfoWindowMainDogAbilityDescText1.GetComponent<UILabel>();
        InfoWindowMainDogAbilityDescText2Cache = InfoWindowMainDogAbilityDescText2.GetComponent<UILabel>();
        InfoWindowMainDogAbilityDescText3Cache = InfoWindowMainDogAbilityDescText3.GetComponent<UILabel>();
        InfoWindowMainDogAbilityDescText4Cache = InfoWindowMainDogAbilityDescText4.GetComponent<UILabel>();

        // A null entry keeps its place with a zero, so each star's index matches its position.
        // PlayAppearDogFull checks the count before indexing it.
        BoxStarPhysicsDefaultPosList = new List<Vector3>();
        for(int i = 0; i < BoxStarPhysicsList.Count; i ++)
        {
            if (BoxStarPhysicsList[i] != null)
            {
                BoxStarPhysicsDefaultPosList.Add(BoxStarPhysicsList[i].transform.position);
            }
            else
            {
                BoxStarPhysicsDefaultPosList.Add(Vector3.zero);
            }
        }
        BoxHeartPhysicsDefaultPosList = new List<Vector3>();
        for (int i = 0; i < BoxHeartPhysicsList.Count; i++)
        {
            if (BoxHeartPhysicsList[i] != null)
            {
                BoxHeartPhysicsDefaultPosList.Add(BoxHeartPhysicsList[i].transform.position);
            }
        }

        // The tutorial arrow stays hidden until something enables it; Update only moves its tween
        // end points.
        SelectArrow.SetActive(false);
        SelectArrowTP = SelectArrow.GetComponent<Tk2dTweenPosition>();
        SelectCircleTransform = SelectCircle.transform;
        SelectCircleSprite = SelectCircle.GetComponent<tk2dSprite>();

        MiniDogBoundPos = MiniDogBound.transform.position;

        // Spawns the owned pets and refreshes the panel for the deselected state.
        Show();

        // Closing and then showing makes the panel play its slide-in tween from the position
        // computed from the coin text. ShowInfoWindow returns early if another UI window is open.
        CloseInfoWindow();
        ShowInfoWindow();

        TutoTargetDog = -1;
    }

    /// <summary>
    /// Spawns a pet for each owned ID from 0 up to MiniDogMax that has a prefab and is not already
    /// in MiniDogList. Because spawned IDs are skipped, calling it again after a new pet is
    /// obtained adds only the new one. For example, with pets 0 and 2 spawned and pet 5 just
    /// obtained, only pet 5 is popped and initialised.
    /// </summary>
    void Show()
    {
        for (int i = 0; i < GameData.MiniDogMax; i++)
        {
            // IDs beyond the prefab list have no template, so the scan stops there even if
            // MiniDogMax is larger.
            if (i >= MyMainScene.MyPrefabData.MiniDogList.Count)
            {
                break;
            }

            // 이미 스폰 된 놈들은 넘어가기
            bool bSpawned = false;
            for (int j = 0; j < MiniDogList.Count; j++)
            {
                if (MiniDogList[j].DogID == i)
                {
                    bSpawned = true;
                    break;
                }
            }
            
            if (bSpawned)
            {
                continue;
            }

            // Ownership is a stored flag per ID, checked through IsMiniDogExist. bTest skips that
            // check.
            if (bTest || IsMiniDogExist(i) == true)
            {
                if (MiniDogPool != null)
                {
                    // A null result means the pool gave nothing, and this ID is left unspawned for
                    // this call; a later Show can try again.
                    GameObject GO = MiniDogPool.pop();
                    if (GO != null)
                    {
                        // Find returns null when no ability row has this ID, and MiniDog.Init
                        // receives that null as it is.
                        GameData.MiniDogAbilityData MiniData = GetMiniDogData(i, MyMainScene.MyGameData);
                        
                        MiniDog MD = GO.GetComponent<MiniDog>();
                        // The pooled object is a clone of prefab 0, so the prefab for this ID is
                        // passed as a template for MiniDog.Init to copy from.
                        MD.Init(this, MyMainScene.MyPrefabData.MiniDogList[i].GetComponent<MiniDog>(), MiniData);
                        MiniDogList.Add(MD);

                        GO.SetActive(true);
                    }
                }
                else
                {
                    // Reached only when Init has not built the pool; the scene is reloaded instead
                    // of spawning.
                    if (MyMainScene != null)
                    {
                        MyMainScene.Reload();
                    }
                }
            }
        }

        // Clears the selection and refreshes the panel, so after a respawn the panel shows the
        // main dog.
        DeselectDog();
    }

    /// <summary>
    /// Ticks every pet, then splits equal sort orders so overlapping sprites do not flicker. This
    /// is a single pass that only adds 1 to the later pet: orders 5, 5, 5 become 5, 6, 7, but 6, 5,
    /// 5 becomes 6, 5, 6.
    /// </summary>
    void Update()
    {
        if (MiniDogList.Count > 0)
        {
            for (int i = 0; i < MiniDogList.Count; i++)
            {
                if (MiniDogList[i] != null)
                {
                    MiniDogList[i].Tick();
                }
            }

            for (int i = 0; i < MiniDogList.Count; i++)
            {
                for (int j = i + 1; j < MiniDogList.Count; j++)
                {
                    if (MiniDogList[i].SpriteComponent.SortingOrder == MiniDogList[j].SpriteComponent.SortingOrder)
                    {
                        MiniDogList[j].SpriteComponent.SortingOrder += 1;
                    }
                }
            }
        }

        // The info panel is reopened on any frame when no gacha sequence runs and no other UI
        // window is open. CloseInfoWindow therefore hides it only until the next such frame.
        if (bGachaMode == false && InfoWindow.activeInHierarchy == false)
        {
            if (MyMainScene.IsUIWindowActivated() == false)
            {
                ShowInfoWindow();
            }
        }

        // Keeps the arrow's bob range tied to the moving target: it tweens between 50 and 70 units
        // above the pet's current position.
        if (TutoTargetDog != -1)
        {
            if (TutoTargetDogObj != null)
            {
                Vector3 ArrowPos = TutoTargetDogObj.transform.position;
                ArrowPos.y += 50.0f;
                SelectArrowTP.from = ArrowPos;
                ArrowPos.y += 20.0f;
                SelectArrowTP.to = ArrowPos;
            }
        }
    }
    
    /// <summary>
    /// Changing the selection refreshes the panel and, during the feed or fusion tutorial, lets the
    /// scene advance its tutorial state.
    /// </summary>
    public void SelectDog(int ID)
    {
        CurrentSelectMiniDogID = ID;
        UpdateMiniDogInfo();

        if (MyMainScene.bNeedToMiniDogFusion == true || MyMainScene.bNeedToMiniDogFeed == true)
        {
            MyMainScene.UpdateTutorial();
        }
    }

    /// <summary>
    /// Same as SelectDog with -1, which switches the panel to the main dog view.
    /// </summary>
    public void DeselectDog()
    {
        CurrentSelectMiniDogID = -1;
        UpdateMiniDogInfo();

        if (MyMainScene.bNeedToMiniDogFusion == true || MyMainScene.bNeedToMiniDogFeed == true)
        {
            MyMainScene.UpdateTutorial();
        }
    }
    
    /// <summary>
    /// Negative IDs, such as the -1 no-selection value, return false without a lookup. Otherwise
    /// only a stored value of exactly 1 counts as owned, and a missing key reads as 0.
    /// </summary>
    public static bool IsMiniDogExist(int ID)
    {
        if (ID < 0)
        {
            return false;
        }

        return SecurityPlayerPrefs.GetInt("DogID_" + ID.ToString(), 0) == 1;
    }

    public static int GetMiniDogLevel(int ID)
    {
        // Missing keys read as 0, so a pet that was never granted has level 0, which GiveExp and
        // GetMiniDogAbilityValue both treat as having nothing.
        return SecurityPlayerPrefs.GetInt("DogLevel_" + ID.ToString(), 0);
    }

    /// <summary>
    /// Per-pet cap kept in storage, separate from the grade caps below. GiveExp stops at this
    /// value, and the info panel shows MAX when the level equals it.
    /// </summary>
    public static int GetMiniDogMaxLevel(int ID)
    {
        return SecurityPlayerPrefs.GetInt("DogMaxLevel_" + ID.ToString(), 0);
    }

    /// <summary>
    /// Grades 3 and 2 have their own caps; every other grade, including 0 and negatives, gets the
    /// grade 1 cap.
    /// </summary>
    public static int GetMiniDogDataBasicMaxLevel(int Grade)
    {
        if (Grade == 3)
        {
            return GameData.MiniDogMaxLevel_3;
        }
        else if (Grade == 2)
        {
            return GameData.MiniDogMaxLevel_2;
        }
        
        return GameData.MiniDogMaxLevel_1;
    }

    /// <summary>
    /// Basic cap for the grade plus the shared extension amount from GameData.
    /// </summary>
    public static int GetMiniDogDataFullMaxLevel(int Grade)
    {
        return GetMiniDogDataBasicMaxLevel(Grade) + GameData.MiniDogMaxLevel_ExtendAmount;
    }

    /// <summary>
    /// Experience toward the next level, not the total; GiveExp subtracts the cost of every level
    /// gained.
    /// </summary>
    public static int GetMiniDogExp(int ID)
    {
        return SecurityPlayerPrefs.GetInt("DogExp_" + ID.ToString(), 0);
    }

    /// <summary>
    /// Scales AbilityValue1 by a ratio built from three straight segments over the level. Grades 3,
    /// 2 and 1 use 50, 40 and 30 here as fixed numbers, the full caps that GameData gives today.
    /// TopLevel is that number minus 10, and HalfLevel is half of TopLevel. For grade 3: Lv 10
    /// gives about 0.39, Lv 30 gives 0.7, Lv 45 gives 0.9 and Lv 50 gives 1.0. Level 0, null data
    /// or any other grade returns 0.
    /// </summary>
    public static float GetMiniDogAbilityValue(int ID, GameData.MiniDogAbilityData MiniData)
    {
        int Lv = GetMiniDogLevel(ID);
        if (Lv > 0 && MiniData != null)
        {
            float AbilityRatio = 0.0f;

            int Grade = MiniData.Grade;
            int MyDataFullMaxLevel = 0;

            if (Grade == 3)
            {
                MyDataFullMaxLevel = 50;
            }
            else if (Grade == 2)
            {
                MyDataFullMaxLevel = 40;
            }
            else if (Grade == 1)
            {
                MyDataFullMaxLevel = 30;
            }

            if (MyDataFullMaxLevel > 10)
            {
                int TopLevel = MyDataFullMaxLevel - 10;
                int HalfLevel = TopLevel / 2;

                if (Lv >= TopLevel)
                {
                    AbilityRatio = 0.8f + (0.2f - ((MyDataFullMaxLevel - Lv) / 50.0f));
                }
                else if (Lv >= HalfLevel)
                {
                    AbilityRatio = 0.6f + (0.2f - ((TopLevel - Lv) / (HalfLevel / 0.2f)));
                }
                else
                {
                    AbilityRatio = 0.2f + (0.4f - ((HalfLevel - Lv) / ((HalfLevel - 1) / 0.4f)));
                }
            }

            return MiniData.AbilityValue1 * AbilityRatio;
        }

        return 0.0f;
    }

    /// <summary>
    /// Linear search of the ability table by ID. It returns null when no row matches, which callers
    /// check before using the result.
    /// </summary>
    public static GameData.MiniDogAbilityData GetMiniDogData(int ID, GameData GData)
    {
        return GData.MiniDogAbilityList.Find(f => f.ID == ID);
    }

    /// <summary>
    /// Sums GetMiniDogAbilityValue over every owned pet whose ability type equals AbilityID,
    /// scanning IDs 0 to MiniDogMax - 1. Pets without an ability row are skipped, and a pet at
    /// level 0 adds 0. For example, two owned pets of type 2 worth 12.5 and 30 give 42.5.
    /// </summary>
    public static float GetTotalMiniDogAbility(int AbilityID, GameData GData)
    {
        float TotalAbility = 0.0f;

        for (int i = 0; i < GameData.MiniDogMax; i++)
        {
            if (IsMiniDogExist(i))
            {
                GameData.MiniDogAbilityData MiniData = GetMiniDogData(i, GData);
                if (MiniData != null)
                {
                    if (MiniData.Ability == AbilityID)
                    {
                        TotalAbility += GetMiniDogAbilityValue(i, MiniData);
                    }
                }
            }
        }

        return TotalAbility;
    }

    /// <summary>
    /// Base power comes from the front-foot table, indexed by the stored power level of whichever
    /// main dog is active minus 1, so the default level 1 reads entry 0. Any other dog type keeps
    /// DogPower at 1.
    /// </summary>
    public static int GetDogPower(GameData GData)
    {
        int Dog = SecurityPlayerPrefs.GetInt("Dog", (int)GameData.DogType.Lucky);
        int DogPower = 1;

        if (Dog == (int)GameData.DogType.Lucky)
        {
            DogPower = GData.FrontFootList.Foot[SecurityPlayerPrefs.GetInt("vkdnjfpqpf", 1) - 1];
        }
        else if (Dog == (int)GameData.DogType.Lack)
        {
            DogPower = GData.FrontFootList.Foot[SecurityPlayerPrefs.GetInt("PowerLack", 1) - 1];
        }

        // Ability type 0 adds 0.1 percent of power per point. For example, base 200 with a type 0
        // total of 150 gives 200 × 1.15 = 230, and the cast to int drops any fraction.
        DogPower = (int)(DogPower * (1.0f + (GetTotalMiniDogAbility(0, GData) * 0.001f)));
        
        return DogPower;
    }

    /// <summary>
    /// Cost of the next level up from Lv. Levels 1 to Count - 1 read entry Lv - 1 of the experience
    /// table; grade 3 triples it and grade 2 multiplies it by 1.5, with the result truncated. For
    /// example, an entry of 101 at grade 2 gives 151. Any level outside that range costs 1.
    /// </summary>
    public static int GetNeedExp(int Lv, GameData.MiniDogAbilityData MiniData, GameData GData)
    {
        if (Lv > 0 && Lv < GData.MiniDogExpList.Count)
        {
            int NeedExp = GData.MiniDogExpList[Lv - 1];
            if (MiniData.Grade == 3)
            {
                NeedExp = (int)(NeedExp * 3.0f);
            }
            else if (MiniData.Grade == 2)
            {
                NeedExp = (int)(NeedExp * 1.5f);
            }

            return NeedExp;
        }

        return 1;
    }

    /// <summary>
    /// Adds Amount experience to an owned pet and applies as many level-ups as it covers. It
    /// returns true whenever the experience was stored, even with no level gained, and false with
    /// nothing written when the ID is out of range, the amount is not positive, the pet is not
    /// owned, it is at level 0 or already at its cap, its level is past the table, or it has no
    /// ability row.
    /// </summary>
    public static bool GiveExp(int ID, int Amount, GameData GData)
    {
        if (ID != -1 && ID < GameData.MiniDogMax && Amount > 0 && IsMiniDogExist(ID))
        {
            int LastLv = GetMiniDogLevel(ID);
            int LvMax = GetMiniDogMaxLevel(ID);
            
            // The pet must be below its stored cap and at least level 1.
            if (LastLv < LvMax && LastLv > 0)
            {
                if (LastLv < GData.MiniDogExpList.Count)
                {
                    GameData.MiniDogAbilityData MiniData = GetMiniDogData(ID, GData);
                    if (MiniData != null)
                    {
                        bool bLevelUp = false;

                        int CurExp = GetMiniDogExp(ID);
                        CurExp += Amount;
                        int NeedExp = GetNeedExp(LastLv, MiniData, GData);

                        // The loop bound limits the number of level-ups to the table length, and
                        // each pass charges the cost for the current LastLv. For example, at level
                        // 5 with 40 stored and 200 given, the total is 240; a cost of 150 for
                        // level 5 leaves 90 at level 6, and a cost of 200 for level 6 stops the
                        // loop.
                        for(int i = LastLv; i < GData.MiniDogExpList.Count; i ++)
                        {
                            NeedExp = GetNeedExp(LastLv, MiniData, GData);

                            if (CurExp >= NeedExp)
                            {
                                CurExp -= NeedExp;
                                LastLv++;
                                
                                bLevelUp = true;

                                // Reaching the cap discards leftover experience, so a capped pet
                                // always stores 0.
                                if (LastLv >= LvMax)
                                {
                                    CurExp = 0;
                                    LastLv = LvMax;
                                    break;
                                }
                            }
                            else
                            {
                                break;
                            }
                        }

                        // Experience is written on every successful call, but the level key only
                        // when it changed.
                        SecurityPlayerPrefs.SetInt("DogExp_" + ID, CurExp);

                        if (bLevelUp == true)
                        {
                            SecurityPlayerPrefs.SetInt("DogLevel_" + ID, LastLv);
                        }

                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Adds or removes food, clamped so the stored total never goes above PROFIT_MAX. For example,
    /// with 95 stored and a limit of 100, adding 10 adds only 5. Negative amounts, such as the -1
    /// used when feeding, pass through because the headroom is never below them while the total is
    /// within the limit.
    /// </summary>
    public static void AddDogFood(int Amount)
    {
        Amount = Mathf.Min(Amount, GetDogFoodMaxAllow());

        int Food = SecurityPlayerPrefs.GetInt("DogFood", 0);
        SecurityPlayerPrefs.SetInt("DogFood", Food + Amount);
    }

    /// <summary>
    /// Headroom left under PROFIT_MAX given the current stored food.
    /// </summary>
    public static int GetDogFoodMaxAllow()
    {
        int Food = SecurityPlayerPrefs.GetInt("DogFood", 0);
        return GameData.PROFIT_MAX - Food;
    }

    /// <summary>
    /// Returns the pet ID equipped in the given main dog's fusion slot, or -1 when the slot is
    /// empty or the dog type is neither of the two handled here.
    /// </summary>
    public static int GetFusionMiniDogIdx(int MainDogIdx)
    {
        if (MainDogIdx == (int)GameData.DogType.Lucky)       // 행운 강아지 
        {
            return SecurityPlayerPrefs.GetInt("EquipDogLuckyID", -1);
        }
        else if (MainDogIdx == (int)GameData.DogType.Lack)   // 굶주린 강아지 
        {
            return SecurityPlayerPrefs.GetInt("EquipDogLackID", -1);
        }

        return -1;
    }

    /// <summary>
    /// Refreshes the info panel from stored data in one of two modes: pet details when a pet is
    /// selected, or the main dog's power and summed pet abilities when none is. It also toggles the
    /// sub-panels and the select circle to match. It does nothing before Init has set MyMainScene.
    /// </summary>
    public void UpdateMiniDogInfo()
    {
        if (MyMainScene != null)
        {
            if (CurrentSelectMiniDogID != -1)
            {
                InfoWindowMainDog.SetActive(false);
                InfoWindowMiniDog.SetActive(true);
                InfoWindowLvMaxText.SetActive(true);
                InfoWindowLvScrollBar.SetActive(true);
                
                GameData.MiniDogAbilityData MiniData = GetMiniDogData(CurrentSelectMiniDogID, MyMainScene.MyGameData);
                if (MiniData != null)
                {
                    // Icon sprite names use a two-digit pet ID, so pet 7 becomes MiniDogIcon_07.
                    InfoWindowIconCache.spriteName = "MiniDogIcon_" + CurrentSelectMiniDogID.ToString("D2");
                    
                    // A stored custom name takes priority; without one, the default name is locale
                    // text 500 plus the pet ID.
                    string Name = SecurityPlayerPrefs.GetString("DogName_" + CurrentSelectMiniDogID.ToString(), System.String.Empty);
                    if (Name == System.String.Empty)
                    {
                        InfoWindowNameTextCache.text = MyMainScene.GetLocaleText(500 + CurrentSelectMiniDogID);
                    }
                    else
                    {
                        InfoWindowNameTextCache.text = Name;
                    }
                    
                    int CurrentLevel = GetMiniDogLevel(CurrentSelectMiniDogID);
                    int MaxLevel = GetMiniDogMaxLevel(CurrentSelectMiniDogID);
                    InfoWindowLvTextCache.text = "Lv " + CurrentLevel.ToString();
                    
                    // At the cap the bar is forced full. Otherwise it shows progress toward the
                    // next level: 30 of 120 gives 0.25 and the text 25.0%.
                    if (CurrentLevel == MaxLevel)
                    {
                        InfoWindowLvMaxTextCache.text = "MAX";
                        InfoWindowLvScrollBarCache.barSize = 1.0f;
                        InfoWindowLvScrollBarTextCache.text = "100%";
                    }
                    else
                    {
                        InfoWindowLvMaxTextCache.text = "/ " + MaxLevel.ToString();

                        int CurExp = GetMiniDogExp(CurrentSelectMiniDogID);
                        int NeedExp = GetNeedExp(CurrentLevel, MiniData, MyMainScene.MyGameData);
                        InfoWindowLvScrollBarCache.barSize = (1.0f * CurExp) / (NeedExp);
                        InfoWindowLvScrollBarTextCache.text = (InfoWindowLvScrollBarCache.barSize * 100.0f).ToString("F1") + "%";
                    }

                    // Ability titles are locale entries 400 plus the ability type.
                    InfoWindowAbilityTitleTextCache.text = MyMainScene.GetLocaleText(400 + MiniData.Ability);

                    int AbilityType = MiniData.Ability;

                    // Types 0 and 2 to 5 show a tenth of the value as a percentage, for example 25
                    // becomes +2.5 %. Type 1 shows a thousandth with two decimals followed by
                    // locale text 325. Any other type leaves the previous text in place.
                    if (AbilityType == 0)
                    {
                        InfoWindowAbilityDescTextCache.text = "+" + (GetMiniDogAbilityValue(CurrentSelectMiniDogID, MiniData) * 0.1f).ToString("F1") + " %";
                    }
                    else if (AbilityType == 1)
                    {
                        InfoWindowAbilityDescTextCache.text = "+" + (GetMiniDogAbilityValue(CurrentSelectMiniDogID, MiniData) * 0.001f).ToString("F2") + " " + MyMainScene.GetLocaleText(325);
                    }
                    else if (AbilityType == 2)
                    {
                        InfoWindowAbilityDescTextCache.text = "+" + (GetMiniDogAbilityValue(CurrentSelectMiniDogID, MiniData) * 0.1f).ToString("F1") + " %";
                    }
                    else if (AbilityType == 3)
                    {
                        InfoWindowAbilityDescTextCache.text = "+" + (GetMiniDogAbilityValue(CurrentSelectMiniDogID, MiniData) * 0.1f).ToString("F1") + " %";
                    }
                    else if (AbilityType == 4)
                    {
                        InfoWindowAbilityDescTextCache.text = "+" + (GetMiniDogAbilityValue(CurrentSelectMiniDogID, MiniData) * 0.1f).ToString("F1") + " %";
                    }
                    else if (AbilityType == 5)
                    {
                        InfoWindowAbilityDescTextCache.text = "+" + (GetMiniDogAbilityValue(CurrentSelectMiniDogID, MiniData) * 0.1f).ToString("F1") + " %";
                    }

                    InfoWindowGiveFoodTextCache.text = MyMainScene.GetLocaleText(391);
                    InfoWindowGiveFoodAmountTextCache.text = SecurityPlayerPrefs.GetInt("DogFood", 0).ToString();

                    // The fusion button has three looks: equipped in the Lucky slot, equipped in
                    // the Lack slot, or not equipped. Every sprite state of the button is set so
                    // it looks the same when hovered, pressed or disabled.
                    if (SecurityPlayerPrefs.GetInt("EquipDogLuckyID", -1) == CurrentSelectMiniDogID)
                    {
                        InfoWindowFusionTextCache.text = MyMainScene.GetLocaleText(394);

                        InfoWindowFusionBtn.GetComponent<UISprite>().spriteName = "fusion_lucky";
                        InfoWindowFusionBtn.GetComponent<UIButton>().normalSprite = "fusion_lucky";
                        InfoWindowFusionBtn.GetComponent<UIButton>().hoverSprite = "fusion_lucky";
                        InfoWindowFusionBtn.GetComponent<UIButton>().disabledSprite = "fusion_lucky";
                        InfoWindowFusionBtn.GetComponent<UIButton>().pressedSprite = "fusion_lucky";
                    }
                    else if (SecurityPlayerPrefs.GetInt("EquipDogLackID", -1) == CurrentSelectMiniDogID)
                    {
                        InfoWindowFusionTextCache.text = MyMainScene.GetLocaleText(394);

                        InfoWindowFusionBtn.GetComponent<UISprite>().spriteName = "fusion_lack";
                        InfoWindowFusionBtn.GetComponent<UIButton>().normalSprite = "fusion_lack";
                        InfoWindowFusionBtn.GetComponent<UIButton>().hoverSprite = "fusion_lack";
                        InfoWindowFusionBtn.GetComponent<UIButton>().disabledSprite = "fusion_lack";
                        InfoWindowFusionBtn.GetComponent<UIButton>().pressedSprite = "fusion_lack";
                    }
                    else
                    {
                        InfoWindowFusionTextCache.text = MyMainScene.GetLocaleText(392);

                        InfoWindowFusionBtn.GetComponent<UISprite>().spriteName = "fusion";
                        InfoWindowFusionBtn.GetComponent<UIButton>().normalSprite = "fusion";
                        InfoWindowFusionBtn.GetComponent<UIButton>().hoverSprite = "fusion";
                        InfoWindowFusionBtn.GetComponent<UIButton>().disabledSprite = "fusion";
                        InfoWindowFusionBtn.GetComponent<UIButton>().pressedSprite = "fusion";
                    }

                    InfoWindowNameChangeTextCache.text = MyMainScene.GetLocaleText(393);
                }

                SelectCircle.SetActive(true);
            }
            else
            {
                InfoWindowMainDog.SetActive(true);
                InfoWindowMiniDog.SetActive(false);
                InfoWindowLvMaxText.SetActive(false);
                InfoWindowLvScrollBar.SetActive(false);

                // Anything other than Lucky is shown with the Lack icon, name and power level.
                int Dog = SecurityPlayerPrefs.GetInt("Dog", (int)GameData.DogType.Lucky);
                if (Dog == (int)GameData.DogType.Lucky)
                {
                    InfoWindowIconCache.spriteName = "fusion_lucky";
                    InfoWindowNameTextCache.text = MyMainScene.GetLocaleText(130);
                    InfoWindowLvTextCache.text = "Power Lv " + SecurityPlayerPrefs.GetInt("vkdnjfpqpf", 1).ToString();
                }
                else
                {
                    InfoWindowIconCache.spriteName = "fusion_lack";
                    InfoWindowNameTextCache.text = MyMainScene.GetLocaleText(131);
                    InfoWindowLvTextCache.text = "Power Lv " + SecurityPlayerPrefs.GetInt("PowerLack", 1).ToString();
                }

                float Ability = 0.0f;

                // Power row: a range from 0.8 times the power to 2.2 times plus a thousandth of
                // the type 4 total. For example, power 100 with a type 4 total of 100 gives 80 ~
                // 230.
                Ability = GetDogPower(MyMainScene.MyGameData);
                InfoWindowMainDogAbilityTitleText0Cache.text = MyMainScene.GetLocaleText(400);
                InfoWindowMainDogAbilityDescText0Cache.text = (Ability * 0.8f).ToString("F0") + " ~ " + (Ability * (2.2f + GetTotalMiniDogAbility(4, MyMainScene.MyGameData) * 0.001f)).ToString("F0");

                // The remaining rows show the summed abilities of types 2, 5, 3 and 1, using the
                // same scaling as the single-pet view.
                Ability = (GetTotalMiniDogAbility(2, MyMainScene.MyGameData) * 0.1f);
                InfoWindowMainDogAbilityTitleText1Cache.text = MyMainScene.GetLocaleText(402);
                InfoWindowMainDogAbilityDescText1Cache.text = "+" + Ability.ToString("F1") + " %";

                Ability = (GetTotalMiniDogAbility(5, MyMainScene.MyGameData) * 0.1f);
                InfoWindowMainDogAbilityTitleText2Cache.text = MyMainScene.GetLocaleText(405);
                InfoWindowMainDogAbilityDescText2Cache.text = "+" + Ability.ToString("F1") + " %";

                Ability = (GetTotalMiniDogAbility(3, MyMainScene.MyGameData) * 0.1f);
                InfoWindowMainDogAbilityTitleText3Cache.text = MyMainScene.GetLocaleText(403);
                InfoWindowMainDogAbilityDescText3Cache.text = "+" + Ability.ToString("F1") + " %";

                Ability = (GetTotalMiniDogAbility(1, MyMainScene.MyGameData) * 0.001f);
                InfoWindowMainDogAbilityTitleText4Cache.text = MyMainScene.GetLocaleText(401);
                InfoWindowMainDogAbilityDescText4Cache.text = "+" + Ability.ToString("F2") + " " + MyMainScene.GetLocaleText(325);

                // With a pet equipped for the active main dog, its icon and label appear;
                // otherwise both are hidden and the button sprites are reset.
                int FusionMiniIdx = GetFusionMiniDogIdx(Dog);
                if (FusionMiniIdx != -1)
                {
                    InfoWindowMainDogFusionIcon.SetActive(true);
                    InfoWindowMainDogFusionText.SetActive(true);

                    string SpriteName = "MiniDogIcon_" + FusionMiniIdx.ToString("D2");
                    InfoWindowMainDogFusionIcon.GetComponent<UISprite>().spriteName = SpriteName;
                    InfoWindowMainDogFusionIcon.GetComponent<UIButton>().normalSprite = SpriteName;
                    InfoWindowMainDogFusionIcon.GetComponent<UIButton>().hoverSprite = SpriteName;
                    InfoWindowMainDogFusionIcon.GetComponent<UIButton>().disabledSprite = SpriteName;
                    InfoWindowMainDogFusionIcon.GetComponent<UIButton>().pressedSprite = SpriteName;

                    InfoWindowMainDogFusionText.GetComponent<UILabel>().text = MyMainScene.GetLocaleText(394);
                }
                else
                {
                    InfoWindowMainDogFusionIcon.SetActive(false);
                    InfoWindowMainDogFusionText.SetActive(false);

                    string SpriteName = "fusion";
                    InfoWindowMainDogFusionIcon.GetComponent<UIButton>().normalSprite = SpriteName;
                    InfoWindowMainDogFusionIcon.GetComponent<UIButton>().hoverSprite = SpriteName;
                    InfoWindowMainDogFusionIcon.GetComponent<UIButton>().disabledSprite = SpriteName;
                    InfoWindowMainDogFusionIcon.GetComponent<UIButton>().pressedSprite = SpriteName;
                }

                SelectCircle.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Refreshes and slides in the info panel, unless another UI window is open, in which case
    /// nothing changes. The tween only plays if the panel was inactive; an active panel is just
    /// refreshed.
    /// </summary>
    public void ShowInfoWindow()
    {
        if (MyMainScene != null)
        {
            if (MyMainScene.IsUIWindowActivated() == true)
            {
                return;
            }

            UpdateMiniDogInfo();

            if (InfoWindow.activeInHierarchy == false)
            {
                TweenPosition TP = InfoWindow.GetComponent<TweenPosition>();
                if (TP != null)
                {
                    // The slide starts 820 units left of the coin text and moves 500 to the right.
                    // With the coin text at x = 1000, the panel moves from 180 to 680.
                    TP.from.x = MyMainScene.CoinText.transform.position.x - 500.0f + 40.0f - 360.0f;
                    TP.to.x = TP.from.x + 500.0f;

                    TP.PlayForward();
                    // Clears any HideInfoWindow callback left by CloseInfoWindow, so the panel is
                    // not deactivated at the end of this forward play.
                    TP.onFinished.Clear();
                }

                InfoWindow.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Plays the same slide backward from freshly computed end points and deactivates the panel
    /// when the tween ends. A panel that is already inactive is left alone.
    /// </summary>
    public void CloseInfoWindow()
    {
        if (InfoWindow.activeInHierarchy == true)
        {
            TweenPosition TP = InfoWindow.GetComponent<TweenPosition>();
            if (TP != null)
            {
                TP.from.x = MyMainScene.CoinText.transform.position.x - 500.0f + 40.0f - 360.0f;
                TP.to.x = TP.from.x + 500.0f;

                TP.PlayReverse();
                TP.SetOnFinished(new EventDelegate.Callback(HideInfoWindow));
            }
            
        }
    }

    public void HideInfoWindow()
    {
        InfoWindow.SetActive(false);
    }

    /// <summary>
    /// First step of the pet-obtained sequence. It hides the banner, fades the Black overlay from
    /// 0.4 to 1 over 0.8 seconds and chains PlayMiniDogGetEvent_2 to the end of the fade. Without a
    /// Black overlay the chain does not continue.
    /// </summary>
    public void PlayMiniDogGetEvent()
    {
        if(ADManager.Instance != null)
        {
            ADManager.Instance.HideBannerAD();
        }
       
        if(MyMainScene.Black != null)
        {
            MyMainScene.Black.SetActive(true);

            // The tween component is added only if missing, then reset so any earlier fade setting
            // or callback is replaced.
            TweenAlpha TA = NGUITools.AddMissingComponent<TweenAlpha>(MyMainScene.Black);
            TA.duration = 0.8f;
            TA.from = 0.4f;
            TA.to = 1.0f;
            TA.onFinished.Clear();
            TA.ResetToBeginning();
            TA.PlayForward();
            TA.SetOnFinished(new EventDelegate.Callback(PlayMiniDogGetEvent_2));
        }

        // Set before the fade ends so Update stops reopening the info panel while the sequence
        // runs.
        bGachaMode = true;

        Debug.Log("1");
    }

    /// <summary>
    /// Runs at full black: it shows the hearts, hides the main UI windows and drops in the basket.
    /// The heart burst starts 0.6 seconds later and the next step 1.0 second later. Invoke finds
    /// methods by name, so renaming either target stops that step.
    /// </summary>
    void PlayMiniDogGetEvent_2()
    {
        for (int i = 0; i < BoxHeartList.Count; i ++)
        {
            if(BoxHeartList[i] != null)
            {
                BoxHeartList[i].SetActive(true);
            }
        }
        
        // The overlay is removed here, so the basket scene is shown without it.
        MyMainScene.Black.SetActive(false);

        MyMainScene.ValueWindow.SetActive(false);
        MyMainScene.ButtonWindow.SetActive(false);
        MyMainScene.ShopWindow.SetActive(false);
      
        BoxShineBG.SetActive(true);
        BoxBasket.SetActive(true);
        Tk2dTweenPosition BoxBasketTP = BoxBasket.GetComponent<Tk2dTweenPosition>();
        if(BoxBasketTP != null)
        {
            BoxBasketTP.onFinished.Clear();
            BoxBasketTP.ResetToBeginning();
            BoxBasketTP.PlayForward();
        }

        Invoke("PlayPopHeart", 0.6f);
        Invoke("PlayMiniDogGetEvent_3", 1.0f);

        Debug.Log("2");
    }

    /// <summary>
    /// Pops the static hearts upward, then throws 30 heart effects with random position, size, spin
    /// and colour, and plays a drop sound.
    /// </summary>
    void PlayPopHeart()
    {
        for (int i = 0; i < BoxHeartList.Count; i++)
        {
            if (BoxHeartList[i] != null)
            {
                Tk2dTweenPosition BoxHeartTP = BoxHeartList[i].GetComponent<Tk2dTweenPosition>();
                if(BoxHeartTP != null)
                {
                    BoxHeartTP.from = BoxHeartList[i].transform.position;
                    // Subtracting a negative y raises the target, so each heart rises 50 units
                    // from where it is.
                    BoxHeartTP.to = BoxHeartTP.from - new Vector3(0, -50.0f, 0.0f);

                    BoxHeartTP.ResetToBeginning();
                    BoxHeartTP.PlayForward();
                }

                Tk2dTweenScale BoxHeartTS = BoxHeartList[i].GetComponent<Tk2dTweenScale>();
                if (BoxHeartTS != null)
                {
                    BoxHeartTS.ResetToBeginning();
                    BoxHeartTS.PlayForward();
                }
            }
        }

        float Dir = 0.0f;
        float Dir_V = 0.0f;
        int Max = 20;
        // Max is 20 while 30 effects are made, so the first 10 fly left and spin negatively and
        // the last 20 fly right and spin positively.
        for (int i = 0; i < 30; i++)
        {
            Vector3 EffPos = new Vector3(Random.Range(100.0f, 800.0f), Random.Range(0.0f, 100.0f), 0.0f);
            float Scale = Random.Range(0.5f, 2.0f);
            int Angle = Random.Range(-90, 90);
            GameObject Eff = MyMainScene.PlayEffect((int)MainScene.EffectType.Heart, EffPos, Vector3.zero, null, Scale, Angle);
            if(Eff != null)
            {
                Rigidbody2D R2D = NGUITools.AddMissingComponent<Rigidbody2D>(Eff);
                if(R2D != null)
                {
                    if(i >= (Max * 0.5f))
                    {
                        Dir = Random.Range(200.0f, 600.0f);
                    }
                    else
                    {
                        Dir = Random.Range(-200.0f, -600.0f);
                    }
                    Dir_V = Random.Range(500.0f, 1500.0f);
                    Vector2 BodyMoveVector2 = new Vector2(Dir, Dir_V);

                    // A strong gravity scale makes the launched hearts arc up and fall back
                    // quickly.
                    R2D.gravityScale = 6.0f;
                    R2D.velocity = BodyMoveVector2;
                }

                Tk2dTweenRotation TR = NGUITools.AddMissingComponent<Tk2dTweenRotation>(Eff);
                if(TR != null)
                {
                    TR.from.z = Angle;
                    if (i >= (Max * 0.5f))
                    {
                        TR.to.z = Angle + 360;
                    }
                    else
                    {
                        TR.to.z = Angle - 360;
                    }
                    TR.ResetToBeginning();
                    TR.PlayForward();
                }

                Tk2dTweenScale TS = NGUITools.AddMissingComponent<Tk2dTweenScale>(Eff);
                if(TS != null)
                {
                    TS.from.x = Scale;
                    TS.from.y = Scale;
                    float DirScale = Random.Range(0.5f, 2.0f);
                    TS.to = TS.from * DirScale;
                    TS.ResetToBeginning();
                    TS.PlayForward();

                    tk2dSprite TKS = Eff.GetComponent<tk2dSprite>();
                    if(TKS != null)
                    {
                        if(DirScale > 1.0f)
                        {
                            // Hearts that grow during their scale tween are drawn at 706 and
                            // shrinking ones at 701, so the larger ones appear in front.
                            TKS.SortingOrder = 706;
                        }
                        else
                        {
                            TKS.SortingOrder = 701;
                        }

                        // Every fourth heart stays white; the rest get a random pink tint.
                        if (i % 4 == 0)
                        {
                            TKS.color = Color.white;
                        }
                        else
                        {
                            TKS.color = new Color(Random.Range(0.95f, 1.0f), Random.Range(0.4f, 0.7f), Random.Range(0.5f, 0.8f));
                        }
                    }
                }
            }
        }
        
        MyMainScene.PlaySfx((int)GameData.SoundKey.BerryDrop, 0.0f, 0.0f, 1.0f, 1.5f);
    }

    /// <summary>
    /// Reads the stored event code. Its last three digits pick the pet, so 1003 shows pet 3. A
    /// missing code reads as -1, and C# remainder keeps the sign, so BoxDogID becomes -1.
    /// </summary>
    void PlayMiniDogGetEvent_3()
    {
        int EventCode = SecurityPlayerPrefs.GetInt("MiniDogGetEvt", -1);
        BoxDogID = EventCode % 1000;

        BoxShineBG.SetActive(true);

        // The steps below are timed from this call: the hand at 1.0 second, the three squash
        // frames 0.16 seconds apart, and the follow-up window at 3.0 seconds.
        Invoke("PlayAppearDogHand", 1.0f);
        Invoke("PlayAppearDogFull", 1.0f + 0.16f);
        Invoke("PlayAppearDogFull_2", 1.0f + 0.32f);
        Invoke("PlayAppearDogFull_3", 1.0f + 0.48f);
        Invoke("PlayMiniDogGetEvent_4", 3.0f);
        Debug.Log("3");
    }

    void PlayAppearDogHand()
    {
        // Two BoxDogID values, each a main dog type plus 2, get their own hand sprite; every other
        // ID uses the default one.
        if(BoxDogID == (int)GameData.DogType.Lucky + 2)
        {
            BoxDogHand.GetComponent<tk2dSprite>().SetSprite("basket_foot_2");
        }
        else if (BoxDogID == (int)GameData.DogType.Lack + 2)
        {
            BoxDogHand.GetComponent<tk2dSprite>().SetSprite("basket_foot_1");
        }
        else
        {
            BoxDogHand.GetComponent<tk2dSprite>().SetSprite("basket_foot_0");
        }

        BoxDogHand.SetActive(true);
        MyMainScene.PlaySfx((int)GameData.SoundKey.Touch, 0.0f, 0.0f, 1.0f, 1.0f);
    }

    /// <summary>
    /// Shows the pet inside the basket playing the idle animation picked by its two-digit ID,
    /// starts the squash frames, and throws the physics stars from their recorded start positions.
    /// </summary>
    void PlayAppearDogFull()
    {
        BoxShineLine.SetActive(true);
        BoxDog.SetActive(true);

        BoxDog.GetComponent<tk2dSpriteAnimator>().Stop();
        BoxDog.GetComponent<tk2dSpriteAnimator>().Play("s_" + BoxDogID.ToString("D2") + "_idle");
        // The three squash frames move the pet by +5, -30 and +25, which sums to zero, and end at
        // unit scale. The pet therefore ends where it started and does not drift between replays.
        BoxDog.transform.localScale = new Vector3(0.8f, 1.2f, 1.0f);
        BoxDog.transform.position = BoxDog.transform.position + (new Vector3(0.0f, 5.0f, 0.0f));

        for (int i = 0; i < BoxStarList.Count; i++)
        {
            if (BoxStarList[i] != null)
            {
                BoxStarList[i].SetActive(true);
            }
        }

        float Dir = 0.0f;
        float Dir_V = 0.0f;
        for (int i = 0; i < BoxStarPhysicsList.Count; i ++)
        {
            if(BoxStarPhysicsList[i] != null)
            {
                // The reset is guarded because a star added after Init has no default position.
                if(i < BoxStarPhysicsDefaultPosList.Count)
                {
                    BoxStarPhysicsList[i].transform.position = BoxStarPhysicsDefaultPosList[i];
                }

                BoxStarPhysicsList[i].SetActive(true);

                Rigidbody2D R2D = BoxStarPhysicsList[i].GetComponent<Rigidbody2D>();
                if (R2D != null)
                {
                    // Stars in the first half of the list fly left and those in the second half
                    // fly right. With 7 stars, indices 0 to 2 go left and 3 to 6 go right.
                    if(i >= (BoxStarPhysicsList.Count / 2))
                    {
                        Dir = Random.Range(200.0f, 600.0f);
                    }
                    else
                    {
                        Dir = Random.Range(-200.0f, -600.0f);
                    }
                    Dir_V = Random.Range(500.0f, 1000.0f);
                    Vector2 BodyMoveVector2 = new Vector2(Dir, Dir_V);

                    R2D.gravityScale = 4.0f;
                    R2D.velocity = BodyMoveVector2;
                }
            }
        }

        MyMainScene.PlaySfx((int)GameData.SoundKey.StarDrop, 0.0f, 0.0f, 1.0f, 1.0f);
    }

    /// <summary>
    /// Second squash frame: wide and low.
    /// </summary>
    void PlayAppearDogFull_2()
    {
        BoxDog.transform.localScale = new Vector3(1.2f, 0.8f, 1.0f);
        BoxDog.transform.position = BoxDog.transform.position + (new Vector3(0.0f, -30.0f, 0.0f));
    }

    /// <summary>
    /// Last squash frame: normal scale and net position back to where the pet started.
    /// </summary>
    void PlayAppearDogFull_3()
    {
        BoxDog.transform.localScale = Vector3.one;
        BoxDog.transform.position = BoxDog.transform.position + (new Vector3(0.0f, 25.0f, 0.0f));
    }

    /// <summary>
    /// Picks the follow-up from the event code: 2000 and above and 1000 to 1999 each show the popup
    /// with different content, 0 to 999 shows the name window, and a negative or missing code ends
    /// the sequence immediately.
    /// </summary>
    void PlayMiniDogGetEvent_4()
    {
        Debug.Log("4");
        int EventCode = SecurityPlayerPrefs.GetInt("MiniDogGetEvt", -1);
        if (EventCode >= 2000)
        {
            PlayMiniDogGetEvent_4_3();
        }
        else if (EventCode >= 1000)
        {
            PlayMiniDogGetEvent_4_2();
        }
        else if (EventCode >= 0)
        {
            PlayMiniDogGetEvent_4_1();
        }
        else
        {
            PlayMiniDogGetEvent_5();
        }
    }

    /// <summary>
    /// The name window's close path leads back to PlayMiniDogGetEvent_5 through CloseNameWindow,
    /// because the shine background is still active at that point.
    /// </summary>
    void PlayMiniDogGetEvent_4_1()
    {
        Debug.Log("4-1");
        ShowNameWindow();
    }

    void PlayMiniDogGetEvent_4_2()
    {
        Debug.Log("4-2");
        ShowPopupWindow();
    }

    void PlayMiniDogGetEvent_4_3()
    {
        Debug.Log("4-3");
        ShowPopupWindow();
    }

    /// <summary>
    /// Last step of the sequence. It respawns pets so a newly owned one appears, restores the main
    /// windows, hides every basket object, fades the overlay out and rechecks tutorial triggers. It
    /// can be reached more than once, from a negative event code, from the popup confirm, or from
    /// closing the name window.
    /// </summary>
    void PlayMiniDogGetEvent_5()
    {
        if (ADManager.Instance != null)
        {
            ADManager.Instance.ShowBannerAD();
        }

        Debug.Log("5");
        // Show skips pets that are already spawned, so only pets owned since the last call are
        // added.
        Show();

        MyMainScene.Black.SetActive(true);
        MyMainScene.ValueWindow.SetActive(true);
        MyMainScene.ButtonWindow.SetActive(true);
        MyMainScene.ShopWindow.SetActive(true);
        
        // The scene's shop window handler runs before the basket objects are hidden.
        MyMainScene.OnClickShopWindow();

        BoxShineBG.SetActive(false);
        BoxShineLine.SetActive(false);
        BoxBasket.SetActive(false);
        BoxDog.SetActive(false);
        BoxDogHand.SetActive(false);
        BoxShineBG.SetActive(false);
        // Clearing the flag here lets Update reopen the info panel once no other UI window is
        // open.
        bGachaMode = false;

        for (int i = 0; i < BoxHeartList.Count; i++)
        {
            if (BoxHeartList[i] != null)
            {
                BoxHeartList[i].SetActive(false);
            }
        }
        
        for (int i = 0; i < BoxHeartPhysicsList.Count; i++)
        {
            if (BoxHeartPhysicsList[i] != null)
            {
                BoxHeartPhysicsList[i].SetActive(false);
            }
        }

        for (int i = 0; i < BoxStarList.Count; i++)
        {
            if (BoxStarList[i] != null)
            {
                BoxStarList[i].SetActive(false);
            }
        }

        for (int i = 0; i < BoxStarPhysicsList.Count; i++)
        {
            if (BoxStarPhysicsList[i] != null)
            {
                BoxStarPhysicsList[i].SetActive(false);
            }
        }
        
        // Fades the overlay from opaque to clear over 0.4 seconds, so the restored UI is revealed
        // gradually.
        if (MyMainScene.Black != null)
        {
            MyMainScene.Black.SetActive(true);

            TweenAlpha TA = NGUITools.AddMissingComponent<TweenAlpha>(MyMainScene.Black);
            TA.duration = 0.4f;
            TA.from = 1.0f;
            TA.to = 0.0f;
            TA.onFinished.Clear();
            TA.ResetToBeginning();
            TA.PlayForward();
        }

        // Closes the scene's windows, then checks tutorial triggers, and advances the feed
        // tutorial if it is pending.
        MyMainScene.CloseWindows();

        // 튜토리얼 체크
        MyMainScene.CheckTutorialTriggers();

        if (MyMainScene.bNeedToMiniDogFeed == true)
        {
            MyMainScene.UpdateTutorial();
        }
    }

    /// <summary>
    /// Slides the popup out if it is showing and deactivates it when the tween ends, then finishes
    /// the sequence whether or not the popup was open.
    /// </summary>
    public void OnClickMiniDogGetConfirm()
    {
        if(PopupWindow.activeInHierarchy == true)
        {
            PopupWindow.GetComponent<TweenPosition>().PlayReverse();
            PopupWindow.GetComponent<TweenPosition>().SetOnFinished(new EventDelegate.Callback(HidePopupWindow));
        }

        PlayMiniDogGetEvent_5();
    }

    /// <summary>
    /// Opens the name window for BoxDogID if it is not already open, showing the stored name or the
    /// default locale text 323. The forward tween is reset first and its callbacks cleared, so a
    /// pending HideNameWindow from a previous close does not shut the new window.
    /// </summary>
    public void ShowNameWindow()
    {
        if (NameWindow.activeInHierarchy == false)
        {
            NameWindow.SetActive(true);

            NameWindow.GetComponent<TweenPosition>().ResetToBeginning();
            NameWindow.GetComponent<TweenPosition>().PlayForward();
            NameWindow.GetComponent<TweenPosition>().onFinished.Clear();
            NameWindowIcon.GetComponent<UISprite>().spriteName = "MiniDogIcon_" + BoxDogID.ToString("D2");
            NameWindowTitleText.GetComponent<UILabel>().text = MyMainScene.GetLocaleText(320);

            string MiniDogName = SecurityPlayerPrefs.GetString("DogName_" + BoxDogID.ToString(), System.String.Empty);
            if (MiniDogName == System.String.Empty)
            {
                NameWindowNameInput.GetComponent<UIInput>().value = MyMainScene.GetLocaleText(323);
                NameWindowNameText.GetComponent<UILabel>().text = MyMainScene.GetLocaleText(323);
            }
            else
            {
                NameWindowNameInput.GetComponent<UIInput>().value = MiniDogName;
                NameWindowNameText.GetComponent<UILabel>().text = MiniDogName;
            }
            NameWindowOkBtnText.GetComponent<UILabel>().text = MyMainScene.GetLocaleText(65);
        }
    }

    /// <summary>
    /// Saves the name from the label, not from the input field, using locale text 324 when the
    /// label is empty. It then closes the window and shows the banner again.
    /// </summary>
    public void OnClickNameWindowClose()
    {
        if (NameWindow.activeInHierarchy == true)
        {
            string MiniDogName = NameWindowNameText.GetComponent<UILabel>().text;
            if (MiniDogName == System.String.Empty)
            {
                SecurityPlayerPrefs.SetString("DogName_" + BoxDogID.ToString(), MyMainScene.GetLocaleText(324));
            }
            else
            {
                SecurityPlayerPrefs.SetString("DogName_" + BoxDogID.ToString(), MiniDogName);
            }
            
            CloseNameWindow();

            if (ADManager.Instance != null)
            {
                ADManager.Instance.ShowBannerAD();
            }
        }
    }

    /// <summary>
    /// Slides the name window out and hides it when the tween ends. The shine background is active
    /// only during the obtained sequence, so in that case closing also finishes the sequence; a
    /// rename from the info panel just refreshes the panel.
    /// </summary>
    public void CloseNameWindow()
    {
        if (NameWindow.activeInHierarchy == true)
        {
            NameWindow.GetComponent<TweenPosition>().PlayReverse();
            NameWindow.GetComponent<TweenPosition>().SetOnFinished(new EventDelegate.Callback(HideNameWindow));

            if (BoxShineBG.activeInHierarchy == true)
            {
                OnClickMiniDogGetConfirm();
            }

            if (InfoWindow.activeInHierarchy == true)
            {
                UpdateMiniDogInfo();
            }
        }
    }

    void HideNameWindow()
    {
        NameWindow.SetActive(false);
    }
    
    /// <summary>
    /// Fills the popup for the current event code. Codes below 2000 show the pet's icon, its stored
    /// name with locale text 324 as fallback, and its stored cap. Higher codes show a food icon
    /// with the generated food amount.
    /// </summary>
    void ShowPopupWindow()
    {
        PopupWindow.SetActive(true);

        PopupWindow.GetComponent<TweenPosition>().PlayForward();
        PopupWindow.GetComponent<TweenPosition>().onFinished.Clear();

        int EventCode = SecurityPlayerPrefs.GetInt("MiniDogGetEvt", -1);
        if (EventCode < 2000)
        {
            PopupWindowIcon.GetComponent<UISprite>().spriteName = "MiniDogIcon_" + BoxDogID.ToString("D2");
            PopupWindowTitleText.GetComponent<UILabel>().text = MyMainScene.GetLocaleText(321);
            PopupWindowWhiteText.GetComponent<UILabel>().text = SecurityPlayerPrefs.GetString("DogName_" + BoxDogID.ToString(), MyMainScene.GetLocaleText(324));

            int FullMaxLevel = GetMiniDogMaxLevel(BoxDogID);
            // Shows the cap as raised by 2: a stored cap of 42 reads 40 ▶ 42.
            PopupWindowYellowText.GetComponent<UILabel>().text = (FullMaxLevel - 2).ToString() + " ▶ " + FullMaxLevel.ToString();
        }
        else
        {
            PopupWindowIcon.GetComponent<UISprite>().spriteName = "little_dog_bab";
            PopupWindowTitleText.GetComponent<UILabel>().text = MyMainScene.GetLocaleText(322);
            PopupWindowWhiteText.GetComponent<UILabel>().text = MyMainScene.GetLocaleText(302);
            PopupWindowYellowText.GetComponent<UILabel>().text = GameData.MiniDogGenFoodAmount.ToString();
        }

        PopupWindowOkBtnText.GetComponent<UILabel>().text = MyMainScene.GetLocaleText(65);
    }
    
    void HidePopupWindow()
    {
        PopupWindow.SetActive(false);
    }

    /// <summary>
    /// Selects the pet equipped in the active main dog's fusion slot, if there is one.
    /// </summary>
    public void OnClickSelectFusionDog()
    {
        int Dog = SecurityPlayerPrefs.GetInt("Dog", (int)GameData.DogType.Lucky);
        int FusionMiniIdx = GetFusionMiniDogIdx(Dog);

        if (FusionMiniIdx != -1)
        {
            SelectDog(FusionMiniIdx);
        }
    }

    /// <summary>
    /// Feeds the selected pet one food. The level is read first so a level-up can be detected after
    /// GiveExp, and one food is spent only when GiveExp returns true. With no food at all, the shop
    /// opens instead and the scene moves to its second tab 0.2 seconds later.
    /// </summary>
    public void OnClickLittleDogFood()
    {
        int PlayerDogFoodAmount = SecurityPlayerPrefs.GetInt("DogFood", 0);
        if (PlayerDogFoodAmount > 0)
        {
            int LastLv = GetMiniDogLevel(CurrentSelectMiniDogID);
            bool bSucceed = GiveExp(CurrentSelectMiniDogID, GameData.MiniDogFoodExp, MyMainScene.MyGameData);

            if(bSucceed == true)
            {
                // Removes one food through the same clamp used for additions.
                AddDogFood(-1);
                UpdateMiniDogInfo();

                MiniDog MD = GetMiniDogMono(CurrentSelectMiniDogID);
                if (MD != null)
                {
                    MD.Eat();
                    // The pet plays its eat animation on every successful feed and its level-up
                    // effect only when the stored level went up.
                    if(GetMiniDogLevel(CurrentSelectMiniDogID) > LastLv)
                    {
                        MD.PlayLevelUp();
                    }
                }

                // The first successful feed during the feed tutorial marks it done in storage,
                // hides its arrows and shows the completion message.
                if (MyMainScene.bNeedToMiniDogFeed == true)
                {
                    MyMainScene.bNeedToMiniDogFeed = false;
                    SecurityPlayerPrefs.SetInt("Evt_TutoMiniDogFeed", 1);
                    MyMainScene.TutoMiniDogArrow.GetComponent<UIArrow>().HideArrow();
                    MyMainScene.TutoFeedArrow.GetComponent<UIArrow>().HideArrow();
                    SelectArrow.SetActive(false);
                    MyMainScene.OnClickShowAlram(MyMainScene.GetLocaleText(225), System.String.Empty, System.String.Empty);
                    TutoTargetDog = -1;
                }
            }
        }
        else
        {
            MyMainScene.OnClickShopWindow();
            MyMainScene.Invoke("OnClickShopTapTwo", 0.2f);
        }
    }

    /// <summary>
    /// Toggles the selected pet in the active main dog's fusion slot. Pets below level 10 only show
    /// a message. A pet already in the slot is removed, and any other pet replaces the slot's
    /// current pet.
    /// </summary>
    public void OnClickLittleDogFusion()
    {
        if (CurrentSelectMiniDogID != -1)
        {
            if (GetMiniDogLevel(CurrentSelectMiniDogID) >= 10)
            {
                int Dog = SecurityPlayerPrefs.GetInt("Dog", (int)GameData.DogType.Lucky);
                int FusionMiniIdx = -1;
                if (Dog == (int)GameData.DogType.Lucky)       // 행운 강아지 
                {
                    FusionMiniIdx = SecurityPlayerPrefs.GetInt("EquipDogLuckyID", -1);
                }
                else if (Dog == (int)GameData.DogType.Lack)   // 굶주린 강아지 
                {
                    FusionMiniIdx = SecurityPlayerPrefs.GetInt("EquipDogLackID", -1);
                }

                // Equipping a pet in one slot clears it from the other if it was there, so the two
                // slots never end up holding the same pet through this method.
                if (FusionMiniIdx != CurrentSelectMiniDogID)
                {
                    if (Dog == (int)GameData.DogType.Lucky)       // 행운 강아지 
                    {
                        SecurityPlayerPrefs.SetInt("EquipDogLuckyID", CurrentSelectMiniDogID);

                        if(SecurityPlayerPrefs.GetInt("EquipDogLackID", -1) == CurrentSelectMiniDogID)
                        {
                            SecurityPlayerPrefs.SetInt("EquipDogLackID", -1);
                        }
                    }
                    else if (Dog == (int)GameData.DogType.Lack)   // 굶주린 강아지 
                    {
                        SecurityPlayerPrefs.SetInt("EquipDogLackID", CurrentSelectMiniDogID);

                        if (SecurityPlayerPrefs.GetInt("EquipDogLuckyID", -1) == CurrentSelectMiniDogID)
                        {
                            SecurityPlayerPrefs.SetInt("EquipDogLuckyID", -1);
                        }
                    }

                    MyMainScene.PlaySfx((int)GameData.SoundKey.Select, 0.0f, 0.0f, 1.0f, 1.0f);

                    // Tutorial Check
                    if (MyMainScene.bNeedToMiniDogFusion == true)
                    {
                        MyMainScene.bNeedToMiniDogFusion = false;
                        SecurityPlayerPrefs.SetInt("Evt_TutoMiniDogFusion", 1);
                        MyMainScene.TutoMiniDogArrow.GetComponent<UIArrow>().HideArrow();
                        MyMainScene.TutoFusionArrow.GetComponent<UIArrow>().HideArrow();
                        SelectArrow.SetActive(false);
                        MyMainScene.OnClickShowAlram(MyMainScene.GetLocaleText(227), System.String.Empty, System.String.Empty);
                        TutoTargetDog = -1;
                    }
                }
                else
                {
                    // Unequip path: the active dog's slot is emptied and the cancel sound plays.
                    if (Dog == (int)GameData.DogType.Lucky)       // 행운 강아지 
                    {
                        SecurityPlayerPrefs.SetInt("EquipDogLuckyID", -1);
                    }
                    else if (Dog == (int)GameData.DogType.Lack)   // 굶주린 강아지 
                    {
                        SecurityPlayerPrefs.SetInt("EquipDogLackID", -1);
                    }

                    MyMainScene.PlaySfx((int)GameData.SoundKey.Cancel, 0.0f, 0.0f, 1.0f, 1.0f);
                }

                UpdateMiniDogInfo();
            }
            else
            {
                MyMainScene.OnClickShowAlram(MyMainScene.GetLocaleText(181), System.String.Empty, System.String.Empty);
            }
        }
    }

    /// <summary>
    /// Opens the name window for the selected pet by pointing BoxDogID at it. It does nothing with
    /// no selection or when another UI window is open.
    /// </summary>
    public void OnClickLittleDogNameChange()
    {
        if (CurrentSelectMiniDogID != -1)
        {
            if (MyMainScene.IsUIWindowActivated() == false)
            {
                BoxDogID = CurrentSelectMiniDogID;
                ShowNameWindow();

               
                    if (ADManager.Instance != null)
                    {
                        ADManager.Instance.HideBannerAD();
                    }
                
            }
        }
    }
    
    /// <summary>
    /// Linear search of the spawned pets by ID. It returns null for pets that are not spawned,
    /// including unowned ones.
    /// </summary>
    public MiniDog GetMiniDogMono(int ID)
    {
        if (MiniDogList != null)
        {
            for (int i = 0; i < MiniDogList.Count; i++)
            {
                if (MiniDogList[i].DogID == ID)
                {
                    return MiniDogList[i];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Targets the first spawned pet, in spawn order, that is below its stored cap. The target is
    /// reset to -1 first, so a false result leaves no target.
    /// </summary>
    public bool SearchTutoDogFeed()
    {
        TutoTargetDog = -1;

        if (MiniDogList != null)
        {
            for (int i = 0; i < MiniDogList.Count; i++)
            {
                if (GetMiniDogLevel(MiniDogList[i].DogID) < GetMiniDogMaxLevel(MiniDogList[i].DogID))
                {
                    TutoTargetDog = MiniDogList[i].DogID;
                    TutoTargetDogObj = MiniDogList[i].gameObject;
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Targets the first spawned pet at level 10 or above, the same level that
    /// OnClickLittleDogFusion requires. It returns false and leaves the target at -1 when no pet
    /// qualifies.
    /// </summary>
    public bool SearchTutoDogFusion()
    {
        TutoTargetDog = -1;

        if (MiniDogList != null)
        {
            for (int i = 0; i < MiniDogList.Count; i++)
            {
                if (GetMiniDogLevel(MiniDogList[i].DogID) >= 10)
                {
                    TutoTargetDog = MiniDogList[i].DogID;
                    TutoTargetDogObj = MiniDogList[i].gameObject;
                    return true;
                }
            }
        }

        return false;
    }
}

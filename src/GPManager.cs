/*
 * Wraps Google Play Games sign-in, achievements, leaderboards and one cloud saved-game slot behind
 * a single persistent Unity object. It also grants a once-per-day free gem reward checked against
 * network time, and requests Android storage permissions. Init must run first so the platform is
 * set up for saved games and becomes the active Social backend that Login, ReportProgress and
 * ReportScore go through. SaveToCloud and LoadFromCloud store the caller's callback in the static
 * CloudComplete, open the slot, then chain through the open and write or read callbacks. Each
 * chain ends by reporting through that shared callback or, on a successful load, by switching to
 * the Logo scene. The gem helpers keep their state in SecurityPlayerPrefs as packed decimal date
 * integers.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

public class GPManager : MonoBehaviour {
	public const string leaderboard_gold_score  	= "com.RENVOFEN.FeeDog.ios.leader_gold";
	public const string leaderboard_combo_score 	= "com.RENVOFEN.FeeDog.ios.leader_combo";
	public const string leaderboard_star_score  	= "com.RENVOFEN.FeeDog.ios.leader_star";
	public const string leaderboard_level_score 	= "com.RENVOFEN.FeeDog.ios.leader_level";

	
	public const string achievement_level_10_clear 	= "com.RENVOFEN.FeeDog.ios.ach_level10";
	public const string achievement_level_20_clear 	= "com.RENVOFEN.FeeDog.ios.ach_level20";
	public const string achievement_level_30_clear 	= "com.RENVOFEN.FeeDog.ios.ach_level30";
	public const string achievement_level_40_clear 	= "com.RENVOFEN.FeeDog.ios.ach_level40";
	public const string achievement_level_50_clear 	= "com.RENVOFEN.FeeDog.ios.ach_level50";
	public const string achievement_level_60_clear 	= "com.RENVOFEN.FeeDog.ios.ach_level60";
	public const string achievement_level_70_clear 	= "com.RENVOFEN.FeeDog.ios.ach_level70";
	public const string achievement_level_80_clear 	= "com.RENVOFEN.FeeDog.ios.ach_level80";
	public const string achievement_level_90_clear 	= "com.RENVOFEN.FeeDog.ios.ach_level90";
	public const string achievement_level_95_clear 	= "com.RENVOFEN.FeeDog.ios.ach_level95";
	public const string achievement_level_100_clear 	= "com.RENVOFEN.FeeDog.ios.ach_level100";

	public const string achievement_combo_10  		= "com.RENVOFEN.FeeDog.ios.ach_combo10";
	public const string achievement_combo_50  		= "com.RENVOFEN.FeeDog.ios.ach_combo50";
	public const string achievement_combo_100 		= "com.RENVOFEN.FeeDog.ios.ach_combo100";
	public const string achievement_combo_150 		= "com.RENVOFEN.FeeDog.ios.ach_combo150";
	public const string achievement_combo_200 		= "com.RENVOFEN.FeeDog.ios.ach_combo200";
	public const string achievement_combo_250 		= "com.RENVOFEN.FeeDog.ios.ach_combo250";
	public const string achievement_combo_300 		= "com.RENVOFEN.FeeDog.ios.ach_combo300";
	public const string achievement_combo_350 		= "com.RENVOFEN.FeeDog.ios.ach_combo350";
	public const string achievement_combo_400 		= "com.RENVOFEN.FeeDog.ios.ach_combo400";
	public const string achievement_combo_450 		= "com.RENVOFEN.FeeDog.ios.ach_combo450";

	public const string achievement_bomb 		= "com.RENVOFEN.FeeDog.ios.ach_bomb";
	public const string achievement_impact 		= "com.RENVOFEN.FeeDog.ios.ach_impact";
	public const string achievement_delicious_choco 		= "com.RENVOFEN.FeeDog.ios.ach_choco";
	public const string achievement_poison 		= "com.RENVOFEN.FeeDog.ios.ach_poison";
	public const string achievement_fishs_bone 		= "com.RENVOFEN.FeeDog.ios.ach_fish";
	public const string achievement_no_more_bad_food 		= "com.RENVOFEN.FeeDog.ios.ach_badfood";

	/// <summary>
	/// Shared completion callback for whichever cloud operation ran last: the first argument is
	/// true on the save path and false on the load path, and the second is success. A new
	/// SaveToCloud or LoadFromCloud call overwrites it, so only the latest caller is notified.
	/// </summary>
	public static System.Action<bool , bool> 				CloudComplete = null;
	public static bool										bInitialized = false;

	/// <summary>
	/// Slot name opened by both the save and load paths, so they write and read the same cloud
	/// entry.
	/// </summary>
	public const string savefilename = "qssumfeedog.qsm";

	/// <summary>
	/// Starts as an empty delegate so HandleShouldShowRequestPermission can invoke it without a
	/// null check, even when nothing has subscribed.
	/// </summary>
	public static event System.Action<AN_GrantPermissionsResult> ActionPermissionsRequestCompleted 	= delegate {};
	static System.Action<AN_GrantPermissionsResult> ie = null;

	public static float LastBackBtnClickTime = 0f;
	
	// 구글 플레이 서비스 매니저
    private static GPManager _instance = null;
	/// <summary>
	/// Lazily creates a persistent GameObject holding the component on first access. AddComponent
	/// runs Awake, which also assigns _instance, so later calls return the same object.
	/// </summary>
	public static GPManager Instance
	{
		get
		{
			if(_instance == null)
			{
				GameObject go = new GameObject("GPManager");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent(typeof(GPManager)) as GPManager;
			}

			return _instance;   
		}
	}

	/// <summary>
	/// Makes a GPManager placed in a scene the singleton, replacing any earlier one, so Instance
	/// does not build a second object.
	/// </summary>
	void Awake(){
		_instance = this;
	}

    /// <summary>
    /// Must run before any saved-game call, because PlayGamesPlatform.Instance.SavedGame needs the
    /// EnableSavedGames configuration. Activate makes the Social calls in this class go to Play
    /// Games.
    /// </summary>
    public void Init()
	{
		DontDestroyOnLoad (this);

		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
			// enables saving game progress.
			.EnableSavedGames()
				.RequireGooglePlus()
				// Build the configuration.
				.Build();

		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.DebugLogEnabled = false;
		
		// Activate the Google Play Games platform
		PlayGamesPlatform.Activate();
	}

	void OnCloudInitAction(SA.Common.Models.Result result) {
		if(result.IsSucceeded) {
			Debug.Log("iCloud Init Success");
		} else {
			Debug.Log("iCloud Init Failed.");
		}
	}

	/// <summary>
	/// Starts authentication only when the user is signed out. When already signed in, the callback
	/// gets true at once, with no second round trip.
	/// </summary>
	public static void Login(System.Action<bool> callback)
	{
		if(Social.localUser.authenticated == false)
			Social.localUser.Authenticate(callback);
		else if(callback != null)
			callback(true);
	}

	public static bool CheckLogin()
	{
		return Social.localUser.authenticated;
	}

	public void ShowAchievementsUI()
	{
		Social.ShowAchievementsUI();
	}

	public void ShowLeaderboardUI()
	{
		Social.ShowLeaderboardUI();
	}
	
    /// <summary>
    /// Reports only when signed in. Otherwise nothing is sent and callback is never invoked, so
    /// callers must not wait on it.
    /// </summary>
    public void ReportProgress(string achievementID, double progress , System.Action<bool> callback)
	{
        if (CheckLogin())
        {
            Social.ReportProgress(achievementID, progress, callback);
        }
	}
	
    /// <summary>
    /// As with ReportProgress, a signed-out user gets neither a report nor a callback.
    /// </summary>
    public void ReportScore( long score ,string board, System.Action<bool> callback)
    {
        if (CheckLogin())
        {
            Social.ReportScore(score, board, callback);
        }
    }
    #region 구글클라우드

    void HandleActionGameSaved(GK_SaveResult res) {
		Debug.Log("StartSave ret");
		if(res.IsSucceeded) {
			if (CloudComplete != null)
			{
				CloudComplete(true, true);
			}
		} else {
			if (CloudComplete != null)
			{
				CloudComplete(true, false);
			}
		}
	}

	/// <summary>
	/// When signed out, starts sign-in with no callback and immediately reports (true, false),
	/// leaving the caller to retry later. When signed in, the result arrives later through
	/// OnSavedGameOpenedToSave or OnSavedGameWritten.
	/// </summary>
	public void SaveToCloud(System.Action<bool , bool> NewCallBack)
	{
		CloudComplete = NewCallBack;
		
		if(CheckLogin() == false)
		{
			Login(null);
			if (CloudComplete != null)
			{
				CloudComplete(true, false);
			}
			return;
		}
        OpenSavedGame(savefilename, true);
    }
    /// <summary>
    /// Both modes open the same slot from cache or network and let the library choose between
    /// conflicting copies by longest played time. bSave only selects which continuation receives
    /// the opened metadata.
    /// </summary>
    private void OpenSavedGame(string filename , bool bSave)
    {
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        if (bSave)
        {
            savedGameClient.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, OnSavedGameOpenedToSave);
        }
        else
        {
            savedGameClient.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, OnSavedGameOpenedToRead);
        }
    }
    /// <summary>
    /// On a successful open, packs the whole SecurityPlayerPrefs store into bytes and commits it
    /// over the slot with fresh metadata. A failed open reports (true, false).
    /// </summary>
    private void OnSavedGameOpenedToSave(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            // handle reading or writing of saved game.
            byte[] savedData = SecurityPlayerPrefs.ExtractBinary();
            ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
            SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
            // Played time is set to the time since year 1 (UTC), which grows with every save, so the
            // longest-playtime conflict rule above keeps the newest copy.
            builder = builder.WithUpdatedPlayedTime(new System.TimeSpan(System.DateTime.UtcNow.Ticks)).WithUpdatedDescription("Saved game at " + System.DateTime.Now);
            SavedGameMetadataUpdate updatedMetadata = builder.Build();
            savedGameClient.CommitUpdate(game, updatedMetadata, savedData, OnSavedGameWritten);
        }
        else
        {
            if (CloudComplete != null)
            {
                CloudComplete(true, false);
            }
            // handle error
        }
    }
    /// <summary>
    /// Last step of the save chain, turning the commit status into CloudComplete(true, success).
    /// </summary>
    private void OnSavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            if (CloudComplete != null)
            {
                CloudComplete(true, true);
            }
        }
        else
        {
            if (CloudComplete != null)
            {
                CloudComplete(true, false);
            }
            // handle error
        }
    }
    void HandleActionSavesFetched(GK_FetchResult res) {
		Debug.Log("Load Start Fetch");
		if(res.IsSucceeded) {
			if (res.SavedGames.Count > 0) {
				GK_SavedGame saved_game = res.SavedGames[0];
				saved_game.ActionDataLoaded += HandleActionDataLoaded;
				saved_game.LoadData();
				Debug.Log("Load Start Fetch Success");
			} else {
				if (CloudComplete != null)
				{
					CloudComplete(false, false);
				}
			}
		} else {
			if (CloudComplete != null)
			{
				CloudComplete(false, false);
			}
		}
	}
    void HandleActionDataLoaded(GK_SaveDataLoaded res) {
		Debug.Log("Load Start Load");
		if(res.IsSucceeded) {
            if (SecurityPlayerPrefs.ImportBinary(res.SavedGame.Data))
            {
                Debug.Log("Load Start Load Sucess");
                LoadingScene.LoadScene("Logo");
            }
        } else {
			if (CloudComplete != null)
			{
				CloudComplete(false, false);
			}
		}
	}

	/// <summary>
	/// Mirrors SaveToCloud: a signed-out user gets sign-in started and an immediate (false, false).
	/// </summary>
	public void LoadFromCloud(System.Action<bool , bool> NewCallBack)
	{
		CloudComplete = NewCallBack;
		
		if(CheckLogin() == false)
		{
			Login(null);
			if (CloudComplete != null)
			{
				CloudComplete(false, false);
			}
			return;
		}
        OpenSavedGame(savefilename, false);
    }
    /// <summary>
    /// Once the slot is open, reads its raw bytes; a failed open reports (false, false).
    /// </summary>
    private void OnSavedGameOpenedToRead(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
            savedGameClient.ReadBinaryData(game, OnSavedGameDataRead);
        }
        else
        {
            if (CloudComplete != null)
            {
                CloudComplete(false, false);
            }
            // handle error
        }
    }

    /// <summary>
    /// On a successful read, the bytes replace the local SecurityPlayerPrefs and the Logo scene is
    /// loaded instead of calling CloudComplete, so a successful load restarts the game flow rather
    /// than notifying the caller. A rejected import or a failed read reports (false, false).
    /// </summary>
    private void OnSavedGameDataRead(SavedGameRequestStatus status, byte[] data)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            if (SecurityPlayerPrefs.ImportBinary(data))
            {
                LoadingScene.LoadScene("Logo");
            }
            else
            {
                if (CloudComplete != null)
                {
                    CloudComplete(false, false);
                }
            }
            // handle processing the byte array data
        }
        else
        {
            if (CloudComplete != null)
            {
                CloudComplete(false, false);
            }
            // handle error
        }
    }
    #endregion
	
	#region 유틸리티
    /// <summary>
    /// Adds free gems, capped at GameData.PROFIT_MAX, and returns how many were really added. For
    /// example, with CurGem five below the cap and Amount 8, the cap is stored and 5 is returned. A
    /// zero or negative Amount changes nothing and returns 0.
    /// </summary>
    public static int GiveFreeGem(int Amount)
    {
        if (Amount > 0)
        {
            int CurGem = SecurityPlayerPrefs.GetInt("FreeGem", 0);
            if(CurGem < GameData.PROFIT_MAX - Amount)
                SecurityPlayerPrefs.SetInt("FreeGem", CurGem + Amount);
            else
                SecurityPlayerPrefs.SetInt("FreeGem", GameData.PROFIT_MAX);
            SecurityPlayerPrefs.Save();
            return SecurityPlayerPrefs.GetInt("FreeGem", 0) - CurGem;
        }
        else
            return 0;
    }
    /// <summary>
    /// Returns -1 when the day stamp stored under DataName is not earlier than today. Otherwise it
    /// grants the gems and restamps the key with the current local value. A return of 0 therefore
    /// means eligible but nothing added, for example at the cap, and that day's grant is still used
    /// up.
    /// </summary>
    public static int GiveFreeGem(string DataName,int Amount)
    {
        if (CheckFreeDate(SecurityPlayerPrefs.GetInt(DataName, 0)))
        {
            Amount = GiveFreeGem(Amount);
            SecurityPlayerPrefs.SetInt(DataName, LocalTime());
            SecurityPlayerPrefs.Save();
            return Amount;
        }
        else
        {
            return -1;
        }
    }
    /// <summary>
    /// An empty key counts as not eligible; otherwise the stored stamp is checked, which defaults
    /// to 0 when it was never set.
    /// </summary>
    public static bool CheckFreeDate(string DataName)
    {
        if (DataName.Length <= 0) return false;
        return CheckFreeDate( SecurityPlayerPrefs.GetInt(DataName, 0));
    }
    /// <summary>
    /// Eligible when the local day is later than the day in DateValue; dividing by 100 drops the
    /// hour digits. For example, stamp 7030423 with now 7030501 compares 70305 &gt; 70304, which is
    /// true, while any later hour on day 70304 is false.
    /// </summary>
    public static bool CheckFreeDate(int DateValue)
    {
        int local = LocalTime();
        int ntp = SecurityPlayerPrefs.GetInt("FreeGem_LastNTP", 0);

        System.DateTime localDate = ToDateInt(local);
        System.DateTime ntpDate = ToDateInt(ntp);

        // A never-set NTP stamp of 0 decodes to hour 0 on the first day of 2000, so on a fresh
        // install the first check always tries a network fetch.
        if ((localDate - ntpDate).Days > 4)
        {
            Debug.Log("NTP 갱신시도");
            ntpDate = NtpTime();
            // NtpTime returns this date on any failure, so it marks a failed fetch; here it is
            // only logged, and the comparison below still uses it.
            if (ntpDate.Year == 1900 && ntpDate.Month == 9 && ntpDate.Day == 19) Debug.Log("NTP 받지못함");
            // NTP를 업데이트 시도했으나 오류 가능성
            if ((localDate - ntpDate).Days > 4 && local > 16113000) // 23057119 no update, 16113119 update, 20830722 
            {
                Debug.Log("인터넷 연결 필요 : " + localDate + " - " + ntpDate);
                return false;
            }
        }
        return ((local / 100) > DateValue / 100);
    }
    /// <summary>
    /// Packs a time into the decimal digits yyMMddHH with a two-digit year. For example, year%100 =
    /// 7, month 3, day 4 and hour 6 give 7*1000000 + 3*10000 + 4*100 + 6 = 7030406. Minutes and
    /// seconds are discarded.
    /// </summary>
    public static int ToIntDate(System.DateTime Value)
    {
        int datevalue = 0;
        datevalue += Value.Year % 100 * 1000000;
        datevalue += Value.Month * 10000;
        datevalue += Value.Day * 100;
        datevalue += Value.Hour;
        return datevalue;
    }
    /// <summary>
    /// Reverses ToIntDate for years from 2000 on, clamping each field so the DateTime constructor
    /// gets valid parts. Input 0 gives month 0 clamped to 1 and day 0 clamped to 1, which is hour 0
    /// on the first day of 2000. The day is clamped after year and month, so DaysInMonth sees valid
    /// arguments.
    /// </summary>
    public static System.DateTime ToDateInt(int Value)
    {
        int year = Mathf.Clamp(((Value % 100000000) / 1000000) + 2000, 1, 9999);
        int month = Mathf.Clamp((Value % 1000000) / 10000, 1, 12);
        int day = Mathf.Clamp((Value % 10000) / 100, 1, System.DateTime.DaysInMonth(year,month));
        int hour = Mathf.Clamp(Value % 100, 0, 23);
        return new System.DateTime(year, month, day,hour, 0 , 0);
    }
    public static string NtpServer = "pool.ntp.org";
    public static int NtpPort = 123;
    /// <summary>
    /// Sends one 48-byte client packet over UDP and returns the server's transmit time; on success
    /// it also saves that time, packed by ToIntDate, under FreeGem_LastNTP. Any exception, such as
    /// a DNS or socket failure, returns the 1900-09-19 marker instead.
    /// </summary>
    public static System.DateTime NtpTime()
    {
        try
        {
            var ntpData = new byte[48];
            ntpData[0] = 0x1B; // Set protocol version      

            var addresses = System.Net.Dns.GetHostEntry(NtpServer).AddressList;
            var ipEndPoint = new System.Net.IPEndPoint(addresses[0], NtpPort);
            using var socket = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Dgram, System.Net.Sockets.ProtocolType.Udp);
            socket.Blocking = true;
            socket.Connect(ipEndPoint);
            // The 5000 ms timeout applies to the blocking Receive below. When it expires, Receive
            // throws and the catch returns the failure marker.
            socket.ReceiveTimeout = 5000;
            socket.Send(ntpData);
            socket.Receive(ntpData);
            socket.Close();
            // Bytes 40 to 47 hold the transmit timestamp in big-endian order: whole seconds since
            // 1900-01-01, then a 32-bit binary fraction.
            ulong intPart = (ulong)ntpData[40] << 24 | (ulong)ntpData[41] << 16 | (ulong)ntpData[42] << 8 | (ulong)ntpData[43];
            ulong fractPart = (ulong)ntpData[44] << 24 | (ulong)ntpData[45] << 16 | (ulong)ntpData[46] << 8 | (ulong)ntpData[47];
            // Scales the binary fraction by 1000/2^32 to get milliseconds. For example, fractPart
            // 0x80000000 adds 500 ms, so intPart 2 with that fraction gives 2500.
            ulong milliseconds = (intPart * 1000) + ((fractPart * 1000) / 0x100000000L);
            System.DateTime networkDateTime = (new System.DateTime(1900, 1, 1)).AddMilliseconds((long)milliseconds);

            Debug.Log("Getting NTP time Successful.");

            // 가져온 NTP를 저장
            SecurityPlayerPrefs.SetInt("FreeGem_LastNTP", ToIntDate(networkDateTime));
            SecurityPlayerPrefs.Save();

            return networkDateTime;
        }
        catch (System.Exception e) { Debug.Log("Could not get NTP time"); Debug.Log(e); return new System.DateTime(1900, 9, 19); }
    }
    /// <summary>
    /// Current device local time packed by ToIntDate. The daily grant stores this value as its
    /// stamp, and CheckFreeDate compares against it.
    /// </summary>
    public static int LocalTime()
    {
        return ToIntDate(System.DateTime.Now);
    }
   
    #endregion
	/// <summary>
	/// From API level 23, storage permissions are granted at runtime, so both are queried. On older
	/// levels they are granted at install, and both are reported as true.
	/// </summary>
	public static void CheckReadWritePermission(ref bool WritePermission , ref bool ReadPermission)
	{
		if (AndroidNativeUtility.SDKLevel >= 23) {
			WritePermission = PermissionsManager.IsPermissionGranted(AN_Permission.WRITE_EXTERNAL_STORAGE);
			ReadPermission	= PermissionsManager.IsPermissionGranted(AN_Permission.READ_EXTERNAL_STORAGE);
			Debug.Log("WRITE_EXTERNAL_STORAGE " + WritePermission + "   READ_EXTERNAL_STORAGE " + ReadPermission);
		} else {
			WritePermission = true;
			ReadPermission	= true;
		}
	}

	/// <summary>
	/// Calls ResultFunc synchronously with null when both permissions are already held. Otherwise
	/// it subscribes ResultFunc to the PermissionsManager result event, removing it first so
	/// repeated requests do not stack duplicate handlers. It then either requests the missing
	/// permissions directly or first shows an explanation dialog, whose answer goes to
	/// HandleShouldShowRequestPermission.
	/// </summary>
	public static void RequestReadWritePermission(System.Action<AN_GrantPermissionsResult> ResultFunc, string DescText)
	{
		bool WritePermission = false;
		bool ReadPermission = false;
		CheckReadWritePermission(ref WritePermission , ref ReadPermission);
		if(WritePermission == true && ReadPermission == true)
		{
			ResultFunc(null);
		}
		else
		{
			PermissionsManager.ActionPermissionsRequestCompleted -= ResultFunc;
			PermissionsManager.ActionPermissionsRequestCompleted += ResultFunc;
			
			if( WritePermission == true && ReadPermission == false)
			{
				if( PermissionsManager.ShouldShowRequestPermission(AN_Permission.READ_EXTERNAL_STORAGE))
				{//설명용
					AndroidDialog dialog = AndroidDialog.Create("Request", DescText + " [READ_EXTERNAL_STORAGE]", "Yes", "No");
					dialog.ActionComplete += HandleShouldShowRequestPermission;
					// The dialog path also subscribes ResultFunc to this class's own event.
					// HandleShouldShowRequestPermission fires that event with null when the user
					// declines or nothing is missing any more.
					ActionPermissionsRequestCompleted -= ResultFunc;
					ActionPermissionsRequestCompleted += ResultFunc;
				}
				else//바로 시작
				{
					SA.Common.Pattern.Singleton<PermissionsManager>.Instance.RequestPermissions(AN_Permission.READ_EXTERNAL_STORAGE);
				}
			}
			else if ( ReadPermission == true && WritePermission == false)
			{
				if( PermissionsManager.ShouldShowRequestPermission(AN_Permission.WRITE_EXTERNAL_STORAGE))
				{//설명용
					AndroidDialog dialog = AndroidDialog.Create("Request", DescText + " [WRITE_EXTERNAL_STORAGE]", "Yes", "No");
					dialog.ActionComplete += HandleShouldShowRequestPermission;
					ActionPermissionsRequestCompleted -= ResultFunc;
					ActionPermissionsRequestCompleted += ResultFunc;
				}
				else//바로 시작
				{
					SA.Common.Pattern.Singleton<PermissionsManager>.Instance.RequestPermissions(AN_Permission.WRITE_EXTERNAL_STORAGE);
				}
			}
			else
			{
				// With both permissions missing, only the read permission's rationale flag decides
				// whether the dialog is shown, and one request then asks for both.
				if( PermissionsManager.ShouldShowRequestPermission(AN_Permission.READ_EXTERNAL_STORAGE))
				{//설명용
					AndroidDialog dialog = AndroidDialog.Create("Request", DescText + " [READ_EXTERNAL_STORAGE, WRITE_EXTERNAL_STORAGE]", "Yes", "No");
					dialog.ActionComplete += HandleShouldShowRequestPermission;
					ActionPermissionsRequestCompleted -= ResultFunc;
					ActionPermissionsRequestCompleted += ResultFunc;
				}
				else//바로 시작
				{
					SA.Common.Pattern.Singleton<PermissionsManager>.Instance.RequestPermissions(AN_Permission.READ_EXTERNAL_STORAGE, AN_Permission.WRITE_EXTERNAL_STORAGE);
				}
			}
		}
	}

	/// <summary>
	/// On Yes, rechecks and requests only what is still missing; the outcome arrives through the
	/// PermissionsManager event. If both are already granted, or the user answers No, listeners of
	/// this class's event get null, the same value used in the already-granted case.
	/// </summary>
	public static void HandleShouldShowRequestPermission(AndroidDialogResult result)
	{
		if(result == AndroidDialogResult.YES)
		{
			bool WritePermission = false;
			bool ReadPermission = false;
			CheckReadWritePermission(ref WritePermission , ref ReadPermission);
			if(WritePermission == true && ReadPermission == true) ActionPermissionsRequestCompleted(null);
			else if( ReadPermission == true && WritePermission == false)SA.Common.Pattern.Singleton<PermissionsManager>.Instance.RequestPermissions(AN_Permission.WRITE_EXTERNAL_STORAGE);
			else if(ReadPermission == false && WritePermission == true)SA.Common.Pattern.Singleton<PermissionsManager>.Instance.RequestPermissions(AN_Permission.READ_EXTERNAL_STORAGE);
			else													SA.Common.Pattern.Singleton<PermissionsManager>.Instance.RequestPermissions(AN_Permission.READ_EXTERNAL_STORAGE, AN_Permission.WRITE_EXTERNAL_STORAGE);
		}
		else
		{
			ActionPermissionsRequestCompleted(null);
		}
	}
}

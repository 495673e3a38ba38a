/*
 * Routes a scene change through a loading screen. LoadScene saves the target in static NextScene
 * and opens the Loading scene. There, Start resets the progress UI, shows a random tip, hides the
 * banner ad and starts the asynchronous load. Update then copies the load progress into the bar
 * and percentage label until the load reports done.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class LoadingScene : MonoBehaviour 
{
	public const string LoadingSceneName = "Loading";
	public static string NextScene = string.Empty;
	
	[SerializeField] public GameObject ScrollBar;
	[SerializeField] public GameObject ValueText;
	[SerializeField] public GameObject LoadingTip;

	private AsyncOperation ao;
	private bool doneLoadingScene;

	public static void LoadScene(string LoadTargetScene)
	{
		if (LoadTargetScene == string.Empty)
		{
			return;
		}
		
		NextScene = LoadTargetScene;
		SceneManager.LoadScene(LoadingSceneName, LoadSceneMode.Single);
	}

	private void Start()
	{
		ScrollBar.GetComponent<UIScrollBar>().barSize = 0.0f;
		ValueText.GetComponent<UILabel>().text = "0%";
		doneLoadingScene = false;
		
		// The int overload excludes the upper bound, so tip is 1, 2 or 3.
		int tip = Random.Range(1, 4);
		
		LoadingTip.GetComponent<UISprite>().spriteName = "FeedogTip" + tip.ToString();

		if (ADManager.Instance != null) {
			ADManager.Instance.HideBannerAD ();
		}
		
		StartCoroutine(LoadNextLevelAsync());
		
	}

	private void Update()
	{
		// シーン移行は一回のみ実施するからチェック入れないと裏でずっと動き続ける
		if (this.ao != null && !doneLoadingScene)
		{
			ScrollBar.GetComponent<UIScrollBar>().barSize = this.ao.progress;
			// The cast truncates, so progress 0.456 shows 45%.
			ValueText.GetComponent<UILabel>().text = ((int)(this.ao.progress * 100)).ToString() + "%";
			if (this.ao.isDone)
			{
				// Done
				ScrollBar.GetComponent<UIScrollBar>().barSize = 1.0f;
				ValueText.GetComponent<UILabel>().text = "100%";
				doneLoadingScene = true;
			}
		}
	}
	
	IEnumerator LoadNextLevelAsync()
	{
		this.ao = SceneManager.LoadSceneAsync(NextScene, LoadSceneMode.Single);
		
		yield return ao;	
	}
}

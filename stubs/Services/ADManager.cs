// Stand-in for the game's ad manager: no ad network, only whether the banner would be on screen.
using UnityEngine;

public class ADManager : MonoBehaviour
{
    static ADManager instance;

    /// <summary>The manager placed in a scene, or else one made on first use that lives across scenes.</summary>
    public static ADManager Instance
    {
        get
        {
            if (instance == null)
            {
                var go = new GameObject("ADManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<ADManager>();
            }
            return instance;
        }
    }

    /// <summary>True after Init.</summary>
    public bool Initialized;
    /// <summary>True while the banner ad is shown.</summary>
    public bool BannerVisible;

    void Awake() { instance = this; }

    public void Init() { Initialized = true; }
    public void ShowBannerAD() { BannerVisible = true; }
    public void HideBannerAD() { BannerVisible = false; }
}

// Stand-in for the game's billing manager: no store; nothing is ever paid for.
using UnityEngine;

public class SandaManager : MonoBehaviour
{
    static SandaManager instance;

    /// <summary>The manager placed in a scene, or else one made on first use that lives across scenes.</summary>
    public static SandaManager Instance
    {
        get
        {
            if (instance == null)
            {
                var go = new GameObject("SandaManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<SandaManager>();
            }
            return instance;
        }
    }

    /// <summary>True after Init.</summary>
    public bool Initialized;

    void Awake() { instance = this; }

    public void Init() { Initialized = true; }
}

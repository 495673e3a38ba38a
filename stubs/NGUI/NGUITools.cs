// Stand-in for NGUI's UICamera (whether the pointer is over a UI element) and NGUITools (child and component helpers).
using UnityEngine;

/// <summary>The camera that routes UI input.</summary>
public class UICamera : MonoBehaviour
{
    /// <summary>True while the pointer is over a UI element; set by the host, which plays the input's part.</summary>
    public static bool isOverUI;
}

public static class NGUITools
{
    /// <summary>A clone of the prefab as a child of the parent, at the parent's origin with no rotation and unit scale, on the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab, parent.transform);
        Transform t = go.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
        return go;
    }

    /// <summary>The object's component of type T, added first if it has none.</summary>
    public static T AddMissingComponent<T>(GameObject go) where T : Component
    {
        T c = go.GetComponent<T>();
        return c != null ? c : go.AddComponent<T>();
    }
}

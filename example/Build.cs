using UnityEngine;

/// <summary>
/// Small helpers for building scenes and prefabs in code, as Unity's editor would.
/// </summary>
public static class Build
{
    public static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
        }
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component
    {
        return Obj(name, parent, active).AddComponent<T>();
    }

    public static GameObject Asset(string name)
    {
        return EngineHost.CreateAsset(name);
    }
}

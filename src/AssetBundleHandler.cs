using UnityEngine;

/// <summary>
/// Loads assets from the game's asset bundles by bundle type and name. The bundles are not shipped:
/// an asset is read from Resources under "&lt;type&gt;/&lt;name&gt;"; a missing icon is a blank texture
/// and a missing effect a blank effect prefab.
/// </summary>
public class AssetBundleHandler
{
    public object LoadObject(LoadAssetType type, string name, bool unload)
    {
        string path = type + "/" + name;
        if (type == LoadAssetType.icons)
        {
            return Resources.Load<Texture>(path);
        }
        Object asset = Resources.Load(path);
        if (asset == null && type == LoadAssetType.effects)
        {
            // A prefab kept under an inactive holder: its copies wake when they are made.
            GameObject holder = new GameObject(path);
            holder.SetActive(false);
            Object.DontDestroyOnLoad(holder);
            GameObject prefab = new GameObject(name);
            prefab.transform.SetParent(holder.transform, false);
            prefab.AddComponent<ParticleSystem>();
            prefab.AddComponent<Wars_HitParticles>();
            Resources.Add(path, prefab);
            asset = prefab;
        }
        return asset;
    }
}

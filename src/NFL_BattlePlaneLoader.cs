using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The battle's plane objects: pools of plane animators and of plane models (by model name). A model
/// is made from the Ships bundle's prefab of the plane's name.
/// </summary>
public static class NFL_BattlePlaneLoader
{
    private static readonly Dictionary<string, List<NFL_PlaneAnimation>> s_Planes = new Dictionary<string, List<NFL_PlaneAnimation>>();
    private static readonly Dictionary<string, List<NFL_PlaneSetup>> s_Models = new Dictionary<string, List<NFL_PlaneSetup>>();

    /// <summary>A plane animator for planes of this model, from the pool or new.</summary>
    public static NFL_PlaneAnimation GetPlaneAnimationObject(string planeName)
    {
        NFL_PlaneAnimation plane = Take(s_Planes, planeName);
        if (plane == null)
        {
            plane = new GameObject(planeName).AddComponent<NFL_PlaneAnimation>();
        }
        plane.gameObject.SetActive(true);
        return plane;
    }

    /// <summary>
    /// Puts a model of the plane on the animator. The model is set before the first step returns, so
    /// the caller may initialise the plane at once.
    /// </summary>
    public static IEnumerator LoadPlaneObject(NFL_PlaneAnimation plane, NFL_PlaneData planeData)
    {
        NFL_PlaneSetup model = Take(s_Models, planeData.name);
        if (model == null)
        {
            model = (Object.Instantiate(Wars_Values.LoadObject(LoadAssetType.Ships, planeData.name) as GameObject) as GameObject).GetComponent<NFL_PlaneSetup>();
        }
        model.gameObject.SetActive(true);
        model.transform.SetParent(plane.transform);
        model.transform.localPosition = Vector3.zero;
        model.transform.localEulerAngles = Vector3.zero;
        plane.PlaneElement = model;
        yield break;
    }

    public static void ReturnPlaneObjectToPool(NFL_PlaneData planeData, NFL_PlaneAnimation plane)
    {
        NFL_PlaneSetup model = plane.PlaneElement;
        if (model == null)
        {
            return;
        }
        plane.PlaneElement = null;
        model.transform.SetParent(null);
        model.gameObject.SetActive(false);
        Put(s_Models, planeData.name, model);
    }

    public static void ReturnPlaneAnimationObject(NFL_PlaneAnimation plane)
    {
        plane.transform.SetParent(null);
        plane.transform.position = new Vector3(0f, -1000f, 0f);
        plane.gameObject.SetActive(false);
        Put(s_Planes, plane.name, plane);
    }

    private static T Take<T>(Dictionary<string, List<T>> pool, string name) where T : Component
    {
        List<T> list;
        if (!pool.TryGetValue(name, out list))
        {
            return null;
        }
        // Objects of a scene that has been unloaded are dropped.
        list.RemoveAll(o => o == null);
        if (list.Count == 0)
        {
            return null;
        }
        T item = list[0];
        list.RemoveAt(0);
        return item;
    }

    private static void Put<T>(Dictionary<string, List<T>> pool, string name, T item)
    {
        List<T> list;
        if (!pool.TryGetValue(name, out list))
        {
            list = new List<T>();
            pool[name] = list;
        }
        if (!list.Contains(item))
        {
            list.Add(item);
        }
    }
}

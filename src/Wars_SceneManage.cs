using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The battle map's scene objects: its capture points (none on a map without them).
/// </summary>
public class Wars_SceneManage : MonoBehaviour
{
    public static Wars_SceneManage _ins;

    public List<Transform> capturePointInfoList = new List<Transform>();

    private void Awake()
    {
        _ins = this;
    }

    private void OnDestroy()
    {
        if (_ins == this)
        {
            _ins = null;
        }
    }
}

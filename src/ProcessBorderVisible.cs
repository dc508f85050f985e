/*
 * Turns this object's border mesh on and off, checking every _checkInterval seconds. While the
 * minimap is open, the border is always shown. Otherwise it shows only when the player's x-z
 * position is outside a radius equal to half the object's smaller x/z scale times a global
 * setting. If the renderer, the setting, the player or the minimap panel is missing, the mesh
 * keeps its current state.
 */
using NFLCfg;
using System;
using UnityEngine;


public class ProcessBorderVisible : MonoBehaviour {

    public float _checkInterval = 0.2f;
    private float _timer;

    private Transform _borderLine;
    private MeshRenderer _mesh;

    void Start () {
	
	}
	
	void Update () 
    {
        // Lowers the cost by checking only once per interval instead of every frame.
        if (_timer > 0.0001f)
        {
            _timer -= Time.deltaTime;
            return;
        }
        _timer = _checkInterval;

        if (_borderLine == null)
        {
            _borderLine = this.gameObject.transform;
        }

        if (_borderLine == null)
        {
            return;
        }

        if (_mesh == null)
        {
            _mesh = _borderLine.gameObject.GetComponent<MeshRenderer>();
        }

        if (_mesh == null)
        {
            return;
        }

        // Entry 3 of the global settings gives the multiplier for the radius.
        GlobalSettingCfg globalSettingCfg = Singleton<CfgMgr>.Instance.GetFromUniqueDic<GlobalSettingCfg>(
            CfgType.GlobalSetting, 3);
        if (globalSettingCfg == null)
        {
            return;
        }

        var scaleX = _borderLine.localScale.x;
        var scaleZ = _borderLine.localScale.z;
        float minSize = scaleX < scaleZ ? scaleX : scaleZ;
        float maxSize = Mathf.Max(scaleX, scaleZ);

        float safeLen = maxSize * 0.5f;
        // Example: scales of x 100 and z 60 give minSize 60, so the radius is 30 times the
        // setting; with a setting of 0.8 the radius is 24.
        float thresholdLen = minSize *0.5f * Convert.ToSingle(globalSettingCfg.Value);

        if (NFLSceneManager.player == null)
        {
            return;
        }

        if (UIManager.ins != null && UIManager.ins.GetCompByName<MinimapPanel>("MinimapPanel") != null)
        {
            if (UIManager.ins.GetCompByName<MinimapPanel>("MinimapPanel").GetMapOpenState())
            {
                _mesh.enabled = true;
            }
            else
            {
                var offsetX = NFLSceneManager.player.gameObject.transform.position.x - _borderLine.position.x;
                var offsetZ = NFLSceneManager.player.gameObject.transform.position.z - _borderLine.position.z;
                var distanceSquare = Mathf.Pow(offsetX, 2) + Mathf.Pow(offsetZ, 2);
                // Compares squared distances so no square root is needed. A player exactly on the
                // radius counts as inside, so the border is hidden.
                if (distanceSquare - Mathf.Pow(thresholdLen, 2) > 0.0001f)
                {
                    _mesh.enabled = true;
                }
                else
                {
                    _mesh.enabled = false;
                }
            }
        }
	}
}

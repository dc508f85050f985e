/*
 * Declares ServerInfo, a plain holder of server fields all kept as strings, and a component that
 * turns the UIMask off each time it is enabled.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using NFLCfg;

public class ServerInfo
{
    public string ServerID;// 伺服器ID
    public string Host;
    public string Port;
    public string ServerName;// 伺服器名稱
    public string Time;
    public string Num;
    public string RealStatus;
    public string ManualStatus;
    public string GameID;
    public string Version;//目前版本號
}

//選擇伺服器
public class SelectServerPart : MonoBehaviour {
	void OnEnable () {
        UIMask.ins.SetEnable(false);
    }
    
    void OnDisable() {
    }
}

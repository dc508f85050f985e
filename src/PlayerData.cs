using UnityEngine;

/// <summary>
/// The logged-in player: the device and channel, the chosen server and what the game server says.
/// </summary>
public class PlayerData
{
    public int id;
    public string playerName;
    public int progress;
    public int serverID;
    public string ServerId;
    public string ServerName;
    public double timeOffset;

    public string imei = SystemInfo.deviceUniqueIdentifier;
    public string channelName = GameSetting.ins.channel;
    public string apkVersionName = Application.version;
}

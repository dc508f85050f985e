using System;

/// <summary>
/// The game server's clock: the machine's clock corrected by the offset the server sent at login.
/// </summary>
public class TimeSystem : MonoSingleton<TimeSystem>
{
    /// <summary>Server time in unix seconds.</summary>
    public double GetServerTime()
    {
        return (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds + Wars_Values.p_data.timeOffset / 1000.0;
    }
}

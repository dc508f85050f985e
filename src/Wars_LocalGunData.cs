/// <summary>
/// A gun as the battle code passes it around: its config and its object on the ship.
/// </summary>
public class Wars_LocalGunData
{
    public GunData gunData;
    public Wars_NavalGun gunObject;

    public class GunData
    {
        public int gunID;
    }
}

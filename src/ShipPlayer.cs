using UnityEngine;

/// <summary>
/// A ship of the tutorial's scene: the ship prefab it stands for and the ship made from it, which
/// the tutorial manager spawns on demand.
/// </summary>
public class ShipPlayer : MonoBehaviour
{
    public GameObject ShipPrefab;

    private Wars_ShipLocalValue m_Ship;

    /// <summary>The spawned ship; null until it is spawned or after it was destroyed.</summary>
    public Wars_ShipLocalValue GetShipComp()
    {
        return m_Ship;
    }

    /// <summary>Makes the ship (once) at the slot's place, offset from the given position.</summary>
    public Wars_ShipLocalValue Spawn(Vector3 around, float scale)
    {
        if (m_Ship == null)
        {
            GameObject ship = Instantiate<GameObject>(ShipPrefab, around + transform.position, transform.rotation);
            ship.transform.localScale = Vector3.one * scale;
            m_Ship = ship.GetComponent<Wars_ShipLocalValue>();
        }
        return m_Ship;
    }

    public void DestroyShip()
    {
        if (m_Ship != null)
        {
            Destroy(m_Ship.gameObject);
            m_Ship = null;
        }
    }
}

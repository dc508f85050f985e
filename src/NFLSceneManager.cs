using UnityEngine;

/// <summary>
/// The scene hub under its other name: the statics are SYRITRASceneManager's own. In battle it hands
/// the ships' orders that the server passes on to the ships.
/// </summary>
public class NFLSceneManager : SYRITRASceneManager
{
    private void OnEnable()
    {
        EventClass.AddListener(SToCEventCode.StoC_ShipControl, _receiveShipControl);
    }

    private void OnDisable()
    {
        EventClass.RemoveListener(SToCEventCode.StoC_ShipControl, _receiveShipControl);
    }

    private void _receiveShipControl(SessionData sd)
    {
        MsgClass.Ans_ShipControl msg = sd.getData<MsgClass.Ans_ShipControl>();
        foreach (Wars_ShipManager ship in FindObjectsOfType<Wars_ShipManager>())
        {
            if (ship.GetComponent<Wars_ShipLocalValue>().seatID == msg.seatID)
            {
                ship.SetOrders((float)msg.objectSpeed, (float)msg.turnAngle);
            }
        }
    }
}

using UnityEngine;

public class ChangeBulletType : MonoBehaviour
{
    public GameObject m_Btn;
    void Awake()
    {
        UGUIListener.Get(m_Btn).onClick = OnClickBtn;
    }
    void OnDestroy()
    {
        UGUIListener.Get(m_Btn).onClick = null;
    }
    void OnClickBtn(GameObject obj)
    {
        // The request is built for gun set 1 and the player's seat, and sent.
        MsgClass.Req_ChangeAmmoSet info = new MsgClass.Req_ChangeAmmoSet();
        info.gunSetID.Add(1);
        info.seatID = ReceiveDataHandler.GetPlayerSeatId();
        NetManager.Send(info, CToSEventCode.CToS_ChangeAmmoSet, null);
    }
}

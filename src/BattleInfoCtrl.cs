using UnityEngine;
using UnityEngine.UI;

public class BattleInfoCtrl : MonoBehaviour
{
    public Text text;

    Color Blue = Color.white;
    Color Green = Color.green;
    Color Yellow = Color.yellow;

    public  void SetBattleInfoBar(
        MsgClass.Ans_Chat newChatInfo)
    {
        string formPlayerName = newChatInfo.fromPlayerName;
        string message = newChatInfo.msg;
        // Only channels 2, 3 and 5 colour the name and add a colon; any other channel shows the
        // raw name joined straight to the message.
        switch (newChatInfo.channel)
        {
            case 2:
                formPlayerName = "<color=#36F697FF>" + formPlayerName + ":</color>";
                break;
            case 3:
                formPlayerName = "<color=#59DEFFFF>" + formPlayerName + ":</color>";
                break;
            case 5:
                formPlayerName = "<color=#ECDE82FF>" + formPlayerName + ":</color>";
                break;

            default:
                break;
        }
        string result = formPlayerName + message;
        text.text = result;
    }
}

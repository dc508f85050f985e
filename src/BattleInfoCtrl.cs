/*
 * Writes one battle chat line into a single text, prefixing the sender with a coloured rich-text
 * name and colon for channels 2, 3 and 5.
 */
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
        string fromPlayerName = newChatInfo.fromPlayerName;
        string message = newChatInfo.msg;
        switch (newChatInfo.channel)
        {
            case 2:
                fromPlayerName = "<color=#36F697FF>" + fromPlayerName + ":</color>";
                break;
            case 3:
                fromPlayerName = "<color=#59DEFFFF>" + fromPlayerName + ":</color>";
                break;
            case 5:
                fromPlayerName = "<color=#ECDE82FF>" + fromPlayerName + ":</color>";
                break;

            // Other channels get the plain name with no separator before the message.
            default:
                break;
        }
        text.text = fromPlayerName + message;
    }
}

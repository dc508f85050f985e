using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The armor display of the observed ship: it names the ship whose armor the screen shows.
/// </summary>
public class ArmorSystem : MonoBehaviour
{
    public static ArmorSystem _ins;

    public Text m_ShipNameText;

    private void Awake()
    {
        _ins = this;
    }

    private void OnDestroy()
    {
        if (_ins == this)
        {
            _ins = null;
        }
    }

    /// <summary>Shows the ship now observed (after spectating switches ships).</summary>
    public static void UpdateArmorSystem()
    {
        if (_ins == null || NFLSceneManager.observer == null)
        {
            return;
        }
        _ins.m_ShipNameText.text = NFLSceneManager.observer.name;
    }
}

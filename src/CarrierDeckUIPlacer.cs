/*
 * Holds the hanger colours and a parent transform, and creates or rebuilds the CarrierDeckUI for a
 * ship. PreparePlayerDeckUI routes through the last placer to wake. PlaceDeckUI loads the deck
 * prefab named by the ship's plane data, parents it here and binds it.
 */
using UnityEngine;

public class CarrierDeckUIPlacer : MonoBehaviour
{
	private static CarrierDeckUIPlacer _ins;

	/// <summary>
	/// NormalColor, AvailableColor, InvalidColor and HangerUsingColor are read by
	/// CarrierDeckUI.SetPlaneCount.
	/// </summary>
	public Color NormalColor;
	public Color AvailableColor;
	public Color InvalidColor;

	public Color HangerUsingColor;
	public Color TakeoffColor;
	public Color LandingColor;

	public Transform TargetParent;

	public CarrierDeckUI DeckUI;

	/// <summary>
	/// The last placer to wake becomes the static instance. Destroying that placer clears the
	/// instance, so PreparePlayerDeckUI does nothing until another one wakes.
	/// </summary>
	public void Awake()
	{
		_ins = this;
	}

	void OnDestroy()
	{
		if (_ins == this)
			_ins = null;
	}

	public static void PreparePlayerDeckUI(Wars_ShipLocalValue ship)
	{
		if (_ins == null)
			return;

		_ins.PlaceDeckUI (ship);
	}

    /// <summary>
    /// Builds a deck when none exists. An existing deck bound to a ship other than
    /// NFLSceneManager.player is rebuilt for ship; otherwise it is kept and ship goes unused. Any
    /// exception is logged and swallowed.
    /// </summary>
    public void PlaceDeckUI(Wars_ShipLocalValue ship)
    {
		try
        {
            if (DeckUI == null)
            {
                DeckUI = Instantiate (Wars_Values.LoadObject(LoadAssetType.Ships, ship.shipData.planeData[0].DeckUIpath) as GameObject).GetComponent<CarrierDeckUI> ();
                DeckUI.transform.SetParent (TargetParent);
                DeckUI.transform.localPosition = Vector3.zero;
                DeckUI.transform.localScale = Vector3.one;

                DeckUI.InitializeDeckUI (ship, this);
            }
            else
            {
				if (DeckUI.shipValue != null && DeckUI.shipValue != NFLSceneManager.player)
                {
					// Unhook first, because Destroy waits until the frame ends. Clearing _init now
					// stops the old deck's OnDestroy from nulling the callback that the new deck
					// registers below.
					DeckUI.SetNotUsingDeckUI ();
                    Destroy (DeckUI.gameObject);
                    DeckUI = Instantiate (Wars_Values.LoadObject(LoadAssetType.Ships, ship.shipData.planeData[0].DeckUIpath) as GameObject).GetComponent<CarrierDeckUI> ();
					DeckUI.transform.SetParent (TargetParent);
					DeckUI.transform.localPosition = Vector3.zero;
					DeckUI.transform.localScale = Vector3.one;

					DeckUI.InitializeDeckUI (ship, this);
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }

    }
}

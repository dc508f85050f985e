/*
 * Shows, for one carrier, how a chosen number of planes would fill its hangers. InitializeDeckUI
 * binds the deck to a ship and a placer, and registers InputPlaneSettingChange as the global
 * plane-count callback. Each count change or runway change asks the ship for its available hangers
 * and then redraws every hanger slot. Teardown runs through OnDestroy or SetNotUsingDeckUI,
 * guarded by _init, and unhooks both the callback and the ship's back-reference.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CarrierDeckUI : MonoBehaviour
{
	/// <summary>
	/// One UI slot per hanger; HangersUI[i] is paired with Hangers[i] of the ship's planeData[0]
	/// throughout SetPlaneCount.
	/// </summary>
	[Serializable]
	public class FlightDeckElement
	{
		public Text HangerCountText;

		public Text LandingText;

		public Text TakeoffText;

		public Image HangerStatus;
    }

	public FlightDeckElement[] HangersUI;

	public CarrierDeckUIPlacer Placer;
    
	public Wars_ShipLocalValue shipValue;
    
	public NFL_PlaneData UsingPlaneData;

    /// <summary>
    /// Hanger indices that SetPlaneCount treats as fillable; PlaneLandingOnRunway removes indices
    /// from it.
    /// </summary>
    private List<int> m_availableHangers;
    
    /// <summary>
    /// Capacity returned by ship.ReturnAvailableHanger; a selected count above it paints the filled
    /// hangers with InvalidColor.
    /// </summary>
    private int m_maxAvailablePos;

    private int m_currentSelectedCount;

	private bool _init = false;
    private float _timer;
    private Color SetColor;

    public void InitializeDeckUI(Wars_ShipLocalValue ship, CarrierDeckUIPlacer placer)
    {
        this.shipValue = ship;
        this.Placer = placer;

        m_availableHangers = new List<int>();

        ship.deckUI = this;
        // This is a plain assignment, so this deck replaces any handler that was registered before
        // it.
        EventClass.OnPlaneCountCallback = this.InputPlaneSettingChange;

        _init = true;
    }

	void OnDestroy ()
	{
		// _init makes the teardown run at most once, whether SetNotUsingDeckUI or OnDestroy comes
		// first.
		if (_init) {
			_init = false;
		} else {
			return;
		}

		EventClass.OnPlaneCountCallback = null;

		// Clear the back-reference only if the ship still points here, so a newer deck bound to
		// the same ship is left alone.
		if (this.shipValue != null && this.shipValue.deckUI == this)
		{
			this.shipValue.deckUI = null;
		}
	}

	public void SetNotUsingDeckUI()
	{
		if (_init) {
			_init = false;
		} else {
			return;
		}

		EventClass.OnPlaneCountCallback = null;

		if (this.shipValue != null && this.shipValue.deckUI == this) {
			this.shipValue.deckUI = null;
		}
	}

    /// <summary>
    /// Spreads m_currentSelectedCount over the available hangers in index order. Example: count 5,
    /// with hangers 0 and 1 available at MaxPlaneStoppingPos 3 each. Hanger 0 shows 3/3 and
    /// remainingCount drops to 2, then hanger 1 shows 2/3. Unavailable hangers that hold planes
    /// show their HangerDistribution count; empty unavailable hangers show LandingText instead.
    /// </summary>
    private void SetPlaneCount()
    {
        int remainingCount = m_currentSelectedCount;
        for (int i = 0; i < HangersUI.Length; i++)
        {
            bool isDisplayLanding = false;
            if (m_availableHangers.Contains(i))
            {              
                if (remainingCount > 0)
                {
                    if(remainingCount <= shipValue.shipData.planeData[0].Hangers[i].MaxPlaneStoppingPos)                    
                        HangersUI[i].HangerCountText.text = remainingCount + "/" + shipValue.shipData.planeData[0].Hangers[i].MaxPlaneStoppingPos;                    
                    else
                        HangersUI[i].HangerCountText.text = shipValue.shipData.planeData[0].Hangers[i].MaxPlaneStoppingPos + "/" + shipValue.shipData.planeData[0].Hangers[i].MaxPlaneStoppingPos;

					// Compares the whole selection rather than this hanger's share, so every
					// filled hanger turns invalid together.
					if (m_currentSelectedCount > m_maxAvailablePos)
					{
						HangersUI[i].HangerCountText.color = Placer.InvalidColor;
					}
					else
					{						
						HangersUI[i].HangerCountText.color = Placer.AvailableColor;
					}
                }
                else
                {
                    HangersUI[i].HangerCountText.text = 0 + "/" + shipValue.shipData.planeData[0].Hangers[i].MaxPlaneStoppingPos;
                    HangersUI[i].HangerCountText.color = Placer.NormalColor;
                }
                // Subtracted even when the result goes negative; any later available hangers then
                // take the 0/max branch.
                remainingCount -= shipValue.shipData.planeData[0].Hangers[i].MaxPlaneStoppingPos;
            }
            else if (shipValue.HangerDistribution[i] > 0)
            {
				HangersUI[i].HangerCountText.text = shipValue.HangerDistribution[i] + "/" + shipValue.shipData.planeData[0].Hangers[i].MaxPlaneStoppingPos;
				HangersUI[i].HangerCountText.color = Placer.HangerUsingColor;
            }
			else
			{
				isDisplayLanding = true;
			}

			// Objects are toggled only when the state changes, keyed on whether LandingText is
			// active.
			if (isDisplayLanding && !HangersUI[i].LandingText.gameObject.activeSelf) 
			{
				HangersUI[i].LandingText.gameObject.SetActive(true);
				HangersUI[i].HangerCountText.gameObject.SetActive(false);
			}
			else if(!isDisplayLanding && HangersUI[i].LandingText.gameObject.activeSelf)
			{
				HangersUI[i].LandingText.gameObject.SetActive(false);
				HangersUI[i].HangerCountText.gameObject.SetActive(true);
			}
        }
    }

    private void CheckAvailableDeck()
    {
        m_maxAvailablePos = shipValue.ReturnAvailableHanger(UsingPlaneData, m_availableHangers);
    }

	/// <summary>
	/// Entry point from EventClass.OnPlaneCountCallback. An unknown planeID leaves the count and
	/// the display unchanged but sets UsingPlaneData to null, so later runway changes are ignored.
	/// </summary>
	public void InputPlaneSettingChange(int planeID, int count)
	{
		if(!_init)
			return;

		this.UsingPlaneData = Wars_Values.PlaneInfo(planeID);
		if (this.UsingPlaneData != null)
		{
			m_currentSelectedCount = count;
			CheckAvailableDeck();
			SetPlaneCount();
		}
	}

	public void RunwayStatusChanged()
	{
		if(!_init)
			return;

		// Redraw is skipped while the deck is hidden or before a plane has been chosen, because
		// the hanger check needs UsingPlaneData.
		if (!gameObject.activeInHierarchy)
			return;

		if (UsingPlaneData == null)
			return;

		CheckAvailableDeck();
		SetPlaneCount();
	}

	/// <summary>
	/// Drops the hangers used by this runway's landing from the available list; List.Remove ignores
	/// IDs that are not in it. No redraw happens here.
	/// </summary>
	public void PlaneLandingOnRunway(int runway)
	{
		for (int i = 0; i < shipValue.shipData.planeData[0].Runway[runway].LandingUseHangerID.Length; i++)
		{
			m_availableHangers.Remove(shipValue.shipData.planeData[0].Runway[runway].LandingUseHangerID[i]);
		}
	}
}

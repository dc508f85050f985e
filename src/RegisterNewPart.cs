/*
 * Turns the UIMask off each time this object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using NFLCfg;

public class RegisterNewPart : MonoBehaviour {
	void OnEnable () {
        UIMask.ins.SetEnable(false);
    }
    
    void OnDisable()
    {
    }

}

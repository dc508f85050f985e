/*
 * Scene hub holding the static player and observer ships, a shared table of random values and one
 * live instance. Static Request methods pass their arguments to the instance's virtual hooks. The
 * hooks are empty here, so only a subclass that overrides them gives them an effect. Every Request
 * call is dropped while no instance is alive. Awake registers the instance and fills the random
 * table from config, and OnDestroy clears the instance and both ship references.
 */
using System;
using UnityEngine;
using NFLCfg;


public class SYRITRASceneManager : MonoBehaviour {
	/// <summary>
	/// The local ship; skills compare their Setid with its seatID to decide whether they act.
	/// </summary>
	public static Wars_ShipLocalValue player;
	/// <summary>
	/// Ship whose seat gates the viewing skills' Play; when it is null those plays go ahead.
	/// </summary>
	public static Wars_ShipLocalValue observer;
	public static bool singleScene = false;

	/// <summary>
	/// Static, so it outlives a scene manager and is rebuilt only when missing or not 10000 long.
	/// </summary>
	static float[] _randomTable;

	/// <summary>
	/// Set in Awake, so the last manager to wake receives every Request call.
	/// </summary>
	public static SYRITRASceneManager _instance;


	public SYRITRASceneManager() {

	}

	public void Awake() {
		_instance = this;
		var table = CfgMgr.Instance.GetUniqueDic<WarsRandomTableCfg>(CfgType.WarsRandomTable);
		if(_randomTable == null || _randomTable.Length != 10000) {
			_randomTable = new float[10000];
			for(var i = 0; i < _randomTable.Length; i ++) {
				// Keys 0 to 9999 fill their slots; a key absent from config leaves its slot at 0.
				if(table.ContainsKey(i)) {
					_randomTable[i] = table[i].RandomValue;
				}
			}
		}
	}

	/// <summary>
	/// Reads the slot at index and advances the caller's cursor; the modulo wraps, so index 10003
	/// reads slot 3 and leaves index at 10004. Before any Awake it returns Unity's random value and
	/// does not move index.
	/// </summary>
	public static float GetRandomTable(ref int index) {
		if(_randomTable == null) return UnityEngine.Random.value;
		return _randomTable[(index ++) % _randomTable.Length];
	}

	/// <summary>
	/// Same lookup without moving the index, so an index maps to one fixed value while the table
	/// exists.
	/// </summary>
	public static float GetRandomTableFixed(int index) {
		if(_randomTable == null) return UnityEngine.Random.value;
		return _randomTable[index % _randomTable.Length];
	}

	public void OnDestroy() {
		player = null;
		observer = null;
		_instance = null;
	}

	public virtual void FlyingSquadSetReady(MsgClass.Req_PlanePrepare PrepareInfo) {

	}

	public virtual void SendTakeoffRequest(int seatID, int setID) {

	}

	public virtual void AerialAttackAirToAir(int shooterSeatID, int shooterSqid, int targetSeatID, int targetsetID) {

	}

	public virtual void AerialAttackGroundToAir(int shooterSeatID, int targetSeatID, int targetsetID) {

	}

	public virtual void AirToGroundAttack(int shooterID, int setID, Vector3 pos, float rotY) {

	}

	public virtual void PlaneSquadLanding(int seatID, int setID, int runwayID) {

	}

	public virtual void PlaneSquadLandingFinished(int seatID, int setID) {

	}

	public virtual void ConfirmHit(int shooterSeatID, int targetSeatID, int hitPart, int hitID) {

	}

	public virtual void ConfirmHitWithBullet(int shooterSeatID, int shooterSetID, int targetSeatID, int hitPart, int hitID, int bulletID) {

	}

	public virtual void PlayerFireGun(int gunSetID, int barrelID, Vector3 pos, Vector3 dir, int shooterSeatID) {

	}

	/// <summary>
	/// Each static entry point checks for a live instance and then calls the matching virtual hook
	/// with its arguments unchanged.
	/// </summary>
	public static void RequestPlayerFireGun(int gunSetID, int barrelID, Vector3 pos, Vector3 dir, int shooterSeatID) {
		if(_instance == null) {
			return;
		}
		_instance.PlayerFireGun(gunSetID, barrelID, pos, dir, shooterSeatID);
	}

	public static void RequestFlyingSquadSetReady(MsgClass.Req_PlanePrepare PrepareInfo) {
		if(_instance == null) {
			return;
		}
	    _instance.FlyingSquadSetReady(PrepareInfo);
	}

    /// <summary>
    /// With four ids this overload goes to the air-to-air hook; the three-id overload below goes to
    /// ground-to-air.
    /// </summary>
    public static void RequestAerialAttack(int shooterSeatID, int shooterSqid, int targetSeatID, int targetsetID) {
		if(_instance == null) {
			return;
		}
        _instance.AerialAttackAirToAir(shooterSeatID, shooterSqid, targetSeatID, targetsetID);
	}

	public static void RequestAerialAttack(int shooterSeatID, int targetSeatID, int targetsetID) {
		if(_instance == null) {
			return;
		}
		_instance.AerialAttackGroundToAir(shooterSeatID, targetSeatID, targetsetID);
	}

	public static void RequestAirToGroundAttack(int shooterID, int setID, Vector3 pos, float rotY){
		if(_instance == null) {
			return;
		}
		_instance.AirToGroundAttack(shooterID, setID, pos, rotY);
	}

    public static void RequestConfirmHit(int shooterSeatID, int targetSeatID, int hitPart, int hitID) {
		if(_instance == null) {
			return;
		}
        _instance.ConfirmHit(shooterSeatID, targetSeatID, hitPart, hitID);
    }

	/// <summary>
	/// The six-argument overload adds shooter set and bullet ids and goes to the bullet variant of
	/// the hook.
	/// </summary>
	public static void RequestConfirmHit(int shooterSeatID, int shooterSetID, int targetSeatID, int hitPart, int hitID, int bulletID) {
		if(_instance == null) {
			return;
		}
		_instance.ConfirmHitWithBullet(shooterSeatID, shooterSetID, targetSeatID, hitPart, hitID, bulletID);
	}

	public static void RequestPlaneSquadLanding(int seatID, int setID, int runwayID) {
		if(_instance == null) {
			return;
		}
		_instance.PlaneSquadLanding(seatID, setID, runwayID);
	}

	public static void RequestLandingFinished(int seatID, int setID) {
		if(_instance == null) {
			return;
		}
		_instance.PlaneSquadLandingFinished(seatID, setID);
	}

	public static void RequestTakeoff(int seatID, int setID) {
		if(_instance == null) {
			return;
		}
		_instance.SendTakeoffRequest(seatID, setID);
	}
}

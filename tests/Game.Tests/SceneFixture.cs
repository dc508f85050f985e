using System;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time, each on a fresh engine.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Base of every test: a fresh engine, and helpers to build objects as a scene holds them.</summary>
    public abstract class SceneTest : IDisposable
    {
        protected const float Frame = 1f / 60f;

        protected SceneTest()
        {
            Engine.Reset();
            PlayerPrefs.DeleteAll();
            Debug.Messages.Clear();
            GameAnalysticsHandler._ins.Events.Clear();
        }

        public virtual void Dispose()
        {
            Engine.Reset();
        }

        /// <summary>A GameObject under a parent (or at the root) with the given components added in order.</summary>
        protected static GameObject Make(string name, Transform parent = null, params Type[] components)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            foreach (Type t in components)
            {
                go.AddComponent(t);
            }
            return go;
        }

        /// <summary>Gun 1001 of a ship in the given seat at the given place.</summary>
        protected static Wars_LocalGunData Gun(int seat, Vector3 at)
        {
            Wars_ShipLocalValue ship = Make("Ship" + seat, null, typeof(Wars_ShipLocalValue)).GetComponent<Wars_ShipLocalValue>();
            ship.seatID = seat;
            ship.transform.position = at;
            Wars_NavalGun gun = Make("Gun", ship.transform, typeof(Wars_NavalGun)).GetComponent<Wars_NavalGun>();
            gun.shipValue = ship;
            return new Wars_LocalGunData { gunData = new Wars_LocalGunData.GunData { gunID = 1001 }, gunObject = gun };
        }

        protected static void Run(float seconds)
        {
            Engine.RunSeconds(seconds, Frame);
        }
    }
}

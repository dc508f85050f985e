using System;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A logged-in player who started matchmaking from the lobby and is in the battle the server
    /// formed (scene BattleMap01 as the example builds it), with helpers to read and play it.
    /// </summary>
    public abstract class BattleSceneTest : LoginSceneTest
    {
        /// <summary>Logs a saved account in, starts matchmaking for the PvP battle and waits until the
        /// battle's scene is built; setUp may change the stored player first.</summary>
        protected void EnterBattle(Action<PlayerState> setUp = null)
        {
            StartMatchmaking(0, setUp);
            Until(() => Player != null, "the battle");
            Engine.RunFrame(Frame);
        }

        /// <summary>Logs a saved account in and starts matchmaking for the PvP battle, which the server
        /// forms after the seconds.</summary>
        protected void StartMatchmaking(double formSeconds, Action<PlayerState> setUp = null)
        {
            m_Server.Handlers.BattleFormSeconds = formSeconds;
            EnterLobby(setUp);
            Click("UIManager/MainMenuPanel/Battle");
            Click("UIManager/BattleModeSelectPanel/Pvp");
            Click("UIManager/BattleStartPanel/Start");
        }

        /// <summary>The server's side: what another ship of the battle does.</summary>
        protected void Hit(int shooter, int target, KillMessageSlot.HitType type, bool sink = false)
        {
            Assert.Null(m_Server.Handlers.ShipHit(m_Server, m_Player.PlayerID, shooter, target, (int)type, sink));
        }

        protected static Wars_ShipLocalValue Player
        {
            get { return NFLSceneManager.player; }
        }

        protected static BattleCamera Camera
        {
            get { return BattleCamera._ins; }
        }

        /// <summary>The ship in the seat (the player sits in 0; even seats are the player's team).</summary>
        protected static Wars_ShipLocalValue Ship(int seat)
        {
            return NFLSceneManager.FindShip(seat);
        }

        /// <summary>The name of the sprite the Image at the path shows, or null when it shows none.</summary>
        protected static string Sprite(string path)
        {
            Image image = Obj(path).GetComponent<Image>();
            return image.sprite == null ? null : image.sprite.name;
        }

        /// <summary>The mouse dragged over the sea by dx, dy pixels.</summary>
        protected static void Look(float dx, float dy)
        {
            Example.Program.Look(dx, dy);
        }

        /// <summary>A key held for the seconds of game time, then released.</summary>
        protected static void HoldKey(KeyCode key, float seconds)
        {
            Input.PressKey(key);
            Run(seconds);
            Input.ReleaseKey(key);
            Engine.RunFrame(Frame);
        }

        protected static void Key(KeyCode key)
        {
            Input.PressKey(key);
            Engine.RunFrame(Frame);
            Input.ReleaseKey(key);
            Engine.RunFrame(Frame);
        }
    }
}

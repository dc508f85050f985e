using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The running game: starts the server stand-in at the address the game's settings name, loads
    /// the first scene, then reads the player's commands and prints what the screen shows.
    /// Commands: click PATH | hold PATH SECONDS | type PATH TEXT | key KEYCODE | wait SECONDS | show | quit;
    /// and, as the server's side, give GOODSTYPE ID NUM (the player gains goods)
    /// </summary>
    public static class Program
    {
        private const float Frame = 1f / 30f;

        public static int Main(string[] args)
        {
            Uri web = new Uri(GameSetting.ins.LoginWebUrl);
            using (GameServerStandIn.GameServer server = GameServerStandIn.GameServer.Start(web.Port, 0))
            {
                s_Server = server;
                Scenes.Hook();
                SceneManager.LoadScene(Scenes.First);
                Wait(0.1f);
                Console.WriteLine(ScreenText.Describe());
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (line.Length == 0 || line.StartsWith("#"))
                    {
                        continue;
                    }
                    if (line == "quit")
                    {
                        break;
                    }
                    Console.WriteLine("> " + line);
                    try
                    {
                        Run(line);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("error: " + e.Message);
                    }
                    PrintErrors();
                    Console.WriteLine(ScreenText.Describe());
                }
            }
            return 0;
        }

        private static int s_Logged;
        private static GameServerStandIn.GameServer s_Server;

        /// <summary>The errors the game logged since the last command, as its console shows them.</summary>
        private static void PrintErrors()
        {
            lock (Debug.Messages)
            {
                for (; s_Logged < Debug.Messages.Count; s_Logged++)
                {
                    if (Debug.Messages[s_Logged].Key == LogType.Error || Debug.Messages[s_Logged].Key == LogType.Exception)
                    {
                        Console.WriteLine("! " + Debug.Messages[s_Logged].Value);
                    }
                }
            }
        }

        /// <summary>Lets game time pass, a frame at a time, as fast as real time (the server's clock runs
        /// alongside, e.g. while matchmaking).</summary>
        public static void Wait(float seconds)
        {
            System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
            for (float t = 0f; t < seconds; t += Frame)
            {
                Engine.RunFrame(Frame);
                Thread.Sleep(Math.Max(2, (int)((t + Frame) * 1000f - watch.ElapsedMilliseconds)));
            }
        }

        /// <summary>
        /// What a finger or the mouse does on a button: it comes over it, goes down, stays the given
        /// time, comes up (the click) and moves away.
        /// </summary>
        public static void Press(GameObject target, float seconds)
        {
            Engine.PointerEnter(target);
            Input.PressKey(KeyCode.Mouse0);
            if (seconds > 0f)
            {
                Engine.PointerDown(target);
            }
            Engine.RunFrame(Frame);
            Wait(seconds);
            bool clicked = Engine.Click(target);
            Input.ReleaseKey(KeyCode.Mouse0);
            Engine.RunFrame(Frame);
            Engine.PointerExit(target);
            Engine.RunFrame(Frame);
            if (!clicked && target.GetComponentInParent<UGUIListener>() == null)
            {
                Console.WriteLine("nothing to click at " + ScreenText.Path(target.transform));
            }
        }

        private static void Run(string line)
        {
            string[] parts = line.Split(new[] { ' ' }, 3);
            switch (parts[0])
            {
                case "click":
                case "hold":
                    GameObject target = GameObject.Find(parts[1]);
                    if (target == null)
                    {
                        Console.WriteLine("nothing to click at " + parts[1]);
                        break;
                    }
                    Press(target, parts[0] == "hold" ? float.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture) : 0f);
                    break;
                case "type":
                    GameObject field = GameObject.Find(parts[1]);
                    Engine.Type(field.GetComponent<InputField>(), parts.Length > 2 ? parts[2] : "");
                    break;
                case "key":
                    KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), parts[1]);
                    Input.PressKey(key);
                    Engine.RunFrame(Frame);
                    Input.ReleaseKey(key);
                    break;
                case "wait":
                    Wait(float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture));
                    return;
                case "show":
                    return;
                case "give":
                    // The server's side: the logged-in player gains goods (a reward), e.g. "give ITEM 5 2".
                    string[] g = parts[1].Split(' ').Concat(parts.Skip(2)).SelectMany(x => x.Split(' ')).ToArray();
                    NFLCfg.GoodsType type = (NFLCfg.GoodsType)Enum.Parse(typeof(NFLCfg.GoodsType), g[0]);
                    s_Server.GiveGoods(Wars_Values.p_data.id, new System.Collections.Generic.List<MsgClass.GoodsInfo>
                    {
                        new MsgClass.GoodsInfo { goodsType = (int)type, goodsID = int.Parse(g[1]), goodsNum = int.Parse(g[2]) },
                    });
                    break;
                default:
                    Console.WriteLine("commands: click PATH | hold PATH SECONDS | type PATH TEXT | key KEYCODE | wait SECONDS | show | give GOODSTYPE ID NUM | quit");
                    return;
            }
            Wait(0.5f);
        }
    }
}

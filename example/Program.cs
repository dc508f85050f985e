using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The running game: starts the server stand-in at the address the game's settings name, loads
    /// the first scene, then reads the player's commands and prints what the screen shows; the game runs
    /// on at real-time pace while the player types.
    /// Commands: click PATH | hold PATH SECONDS | type PATH TEXT | key KEYCODE [SECONDS] (held) | look DX DY (the
    /// mouse dragged over the sea) | drag PATH DX DY [SECONDS] (a finger dragged from the
    /// object, held there for the seconds) | wait SECONDS (lets time pass) | show | quit;
    /// and, as the server's side, give GOODSTYPE ID NUM (the player gains goods), dock N (the
    /// player's dock selection), mail ACCOUNT ADDRESS (the account's bound mail), chat SEAT CHANNEL
    /// TEXT and hit SHOOTERSEAT TARGETSEAT HITTYPE [sink] (what the other ships of the player's battle do)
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
                if (!PlayerPrefs.HasKey("NFLSensitivity"))
                {
                    // The view's turning sensitivity as the game's settings save it (those settings are
                    // not among the game's scripts); the battle camera reads it.
                    PlayerPrefs.SetFloat("NFLSensitivity", 5f);
                }
                Scenes.Hook();
                SceneManager.LoadScene(Scenes.First);
                Wait(0.1f);
                Console.WriteLine(ScreenText.Describe());
                BlockingCollection<string> lines = ReadLines();
                string line;
                while ((line = NextLine(lines)) != null)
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

        /// <summary>The player's lines as they are typed, read beside the game.</summary>
        private static BlockingCollection<string> ReadLines()
        {
            BlockingCollection<string> lines = new BlockingCollection<string>();
            Thread reader = new Thread(() =>
            {
                string typed;
                while ((typed = Console.ReadLine()) != null)
                {
                    lines.Add(typed);
                }
                lines.CompleteAdding();
            });
            reader.IsBackground = true;
            reader.Start();
            return lines;
        }

        /// <summary>The next line typed, null at the input's end; until it comes, the game runs frames at
        /// real-time pace, as a running game does.</summary>
        private static string NextLine(BlockingCollection<string> lines)
        {
            System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
            string line;
            for (float t = 0f; !lines.TryTake(out line, Math.Max(0, (int)(t * 1000f - watch.ElapsedMilliseconds))); t += Frame)
            {
                if (lines.IsCompleted)
                {
                    return null;
                }
                Engine.RunFrame(Frame);
            }
            return line;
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
            if (seconds > 0f)
            {
                // What a long press shows lasts only while the finger is down.
                Console.WriteLine("(still held)");
                Console.WriteLine(ScreenText.Describe());
            }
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

        /// <summary>The mouse dragged over the sea (not the UI) by DX, DY pixels in ten steps.</summary>
        public static void Look(float dx, float dy)
        {
            Vector3 start = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            Input.mousePosition = start;
            Input.PressKey(KeyCode.Mouse0);
            Engine.RunFrame(Frame);
            for (int i = 1; i <= 10; i++)
            {
                Input.mousePosition = start + new Vector3(dx, dy, 0f) * (i / 10f);
                Engine.RunFrame(Frame);
            }
            Input.ReleaseKey(KeyCode.Mouse0);
            Engine.RunFrame(Frame);
        }

        /// <summary>A finger put down 80 pixels above the object's centre, dragged by DX, DY pixels in ten
        /// steps and held there for the seconds: the touch screen reports it, and the object gets the
        /// pointer and drag events.</summary>
        public static void Drag(GameObject target, float dx, float dy, float holdSeconds = 0f)
        {
            Vector3 centre = target.transform.position;
            Vector2 start = new Vector2(centre.x, centre.y + 80f);
            UnityEngine.EventSystems.PointerEventData data = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current) { pointerId = 0, position = start };
            Engine.PointerOverGameObject = true;
            Input.SetTouches(new Touch { fingerId = 0, position = start, phase = TouchPhase.Began });
            UnityEngine.EventSystems.ExecuteEvents.Execute(target, data, UnityEngine.EventSystems.ExecuteEvents.pointerDownHandler);
            UnityEngine.EventSystems.ExecuteEvents.Execute(target, data, UnityEngine.EventSystems.ExecuteEvents.beginDragHandler);
            Engine.RunFrame(Frame);
            for (int i = 1; i <= 10; i++)
            {
                data.position = new Vector2(start.x + dx * i / 10f, start.y + dy * i / 10f);
                Input.SetTouches(new Touch { fingerId = 0, position = data.position, phase = TouchPhase.Moved });
                UnityEngine.EventSystems.ExecuteEvents.Execute(target, data, UnityEngine.EventSystems.ExecuteEvents.dragHandler);
                Engine.RunFrame(Frame);
            }
            if (holdSeconds > 0f)
            {
                Input.SetTouches(new Touch { fingerId = 0, position = data.position, phase = TouchPhase.Stationary });
                Wait(holdSeconds);
                Console.WriteLine("(while the finger is held)");
                Console.WriteLine(ScreenText.Describe());
            }
            Input.SetTouches(new Touch { fingerId = 0, position = data.position, phase = TouchPhase.Ended });
            UnityEngine.EventSystems.ExecuteEvents.Execute(target, data, UnityEngine.EventSystems.ExecuteEvents.endDragHandler);
            UnityEngine.EventSystems.ExecuteEvents.Execute(target, data, UnityEngine.EventSystems.ExecuteEvents.pointerUpHandler);
            Engine.RunFrame(Frame);
            Input.SetTouches();
            Engine.PointerOverGameObject = false;
        }

        private static void Run(string line)
        {
            string[] parts = line.Split(new[] { ' ' }, 3);
            switch (parts[0])
            {
                case "click":
                case "hold":
                    GameObject target = ScreenText.Find(parts[1]);
                    if (target == null)
                    {
                        Console.WriteLine("nothing to click at " + parts[1]);
                        break;
                    }
                    Press(target, parts[0] == "hold" ? float.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture) : 0f);
                    break;
                case "type":
                    GameObject field = ScreenText.Find(parts[1]);
                    Engine.Type(field.GetComponent<InputField>(), parts.Length > 2 ? parts[2] : "");
                    break;
                case "key":
                    KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), parts[1]);
                    Input.PressKey(key);
                    Engine.RunFrame(Frame);
                    if (parts.Length > 2)
                    {
                        Wait(float.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture));
                        Console.WriteLine("(while " + key + " is held)");
                        Console.WriteLine(ScreenText.Describe());
                    }
                    Input.ReleaseKey(key);
                    break;
                case "look":
                    string[] d = parts[1].Split(' ').Concat(parts.Skip(2)).ToArray();
                    Look(float.Parse(d[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(d[1], System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "drag":
                    if (ScreenText.Find(parts[1]) == null)
                    {
                        Console.WriteLine("nothing to drag at " + parts[1]);
                        break;
                    }
                    string[] m = parts[2].Split(' ');
                    Drag(ScreenText.Find(parts[1]), float.Parse(m[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(m[1], System.Globalization.CultureInfo.InvariantCulture),
                        m.Length > 2 ? float.Parse(m[2], System.Globalization.CultureInfo.InvariantCulture) : 0f);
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
                case "dock":
                    // The server's side: the logged-in player's dock selection, the ship the next battle
                    // forms with (dock 1 holds the carrier), e.g. "dock 1".
                    lock (s_Server.Store.Sync)
                    {
                        s_Server.Store.FindPlayer(Wars_Values.p_data.id).DockSelected = int.Parse(parts[1]);
                    }
                    Wars_Values.p_data.dockSelected = int.Parse(parts[1]);
                    break;
                case "mail":
                    // The server's side: the account's bound mail address, where password mails go,
                    // e.g. "mail captain1 captain1@fleet.test".
                    if (!s_Server.BindEmail(parts[1], parts.Length > 2 ? parts[2] : ""))
                    {
                        Console.WriteLine("server: no account " + parts[1]);
                    }
                    break;
                case "chat":
                case "hit":
                    // The server's side, in the player's battle: the ship at a seat (-1: the admin)
                    // says a line, e.g. "chat 1 6 Hello", or hits another, e.g. "hit 1 0 OnFire sink".
                    string[] a = parts[2].Split(new[] { ' ' }, 3);
                    string refusal = parts[0] == "chat"
                        ? s_Server.Handlers.BattleChat(s_Server, Wars_Values.p_data.id, int.Parse(parts[1]), int.Parse(a[0]), parts[2].Substring(a[0].Length).Trim())
                        : s_Server.Handlers.ShipHit(s_Server, Wars_Values.p_data.id, int.Parse(parts[1]), int.Parse(a[0]),
                            (int)Enum.Parse(typeof(KillMessageSlot.HitType), a[1]), a.Length > 2 && a[2] == "sink");
                    if (refusal != null)
                    {
                        Console.WriteLine("server: " + refusal);
                    }
                    break;
                default:
                    Console.WriteLine("commands: click PATH | hold PATH SECONDS | type PATH TEXT | key KEYCODE [SECONDS] | look DX DY | drag PATH DX DY [SECONDS] | wait SECONDS | show | give GOODSTYPE ID NUM | dock N | mail ACCOUNT ADDRESS | chat SEAT CHANNEL TEXT | hit SEAT SEAT HITTYPE [sink] | quit");
                    return;
            }
            Wait(0.5f);
        }
    }
}

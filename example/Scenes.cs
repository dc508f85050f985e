/*
 * Builds in code every object a scene needs once Unity has loaded it, so scenes themselves hold
 * nothing. Hook subscribes Build to SceneManager.sceneLoaded, and Build picks by scene name which
 * builders run; every UI scene first gets the shared event system, mask, message box and toast.
 * The builders share one pattern: create a root inactive, add components, fill their fields
 * (directly, or through SetField for non-public ones), then activate the root, so each component's
 * Awake and OnEnable run only after its references are set. Some builders rely on order, finding
 * earlier objects by name or reading statics that an earlier step filled.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Does the engine's part when the game loads a scene: builds the objects the scene holds and sets
    /// their serialized fields (scenes are not shipped). "Splash" is the first scene.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Build's switch matches this same literal, so loading the scene named here is what makes
        /// BuildKept create the audio controller and the other kept objects.
        /// </summary>
        public const string First = "Splash";

        /// <summary>Builds each scene as the game loads it.</summary>
        public static void Hook()
        {
            // The handler is never removed and the load mode is ignored, so an additive load
            // builds that scene's objects too, and calling Hook twice builds every scene twice.
            SceneManager.sceneLoaded += (scene, mode) => Build(scene.name);
        }

        /// <summary>
        /// A scene name that no case matches falls through the switch, and nothing is built,
        /// without any error.
        /// </summary>
        public static void Build(string sceneName)
        {
            switch (sceneName)
            {
                case "Splash":
                    // BuildKept runs before BuildSplash, so the audio controller and the other
                    // kept objects already exist when the splash canvas activates.
                    BuildKept();
                    BuildSplash();
                    break;
                case "Logo":
                    // Each scene after the splash gets the common UI first, so the message box and
                    // toast already exist when the scene's own panels activate.
                    BuildCommonUI();
                    BuildStart();
                    break;
                case "Menu":
                    BuildCommonUI();
                    BuildMenu();
                    break;
                // Same order as the other UI scenes: the common UI first, then the scene's own
                // builder.
                case "Tutorial": BuildCommonUI(); Tutorial.Build(); break;
                case "BattleMap01":
                    BuildCommonUI();
                    // BuildBattle reads the battle data and statics set during its own steps, so
                    // it depends on nothing else that Build makes beyond the common UI.
                    BuildBattle();
                    break;
            }
        }

        // --- helpers -------------------------------------------------------------------------

        /// <summary>A UI object (RectTransform) under the parent, with the components, active or not.</summary>
        public static GameObject UI(string name, Transform parent, bool active, params Type[] components)
        {
            // The object gets a RectTransform from the start, so it lays out as UI under a Canvas.
            // It begins active, so SetActive(active) must run before any component is added: on an
            // inactive object, AddComponent defers each component's Awake and OnEnable until the
            // object becomes active.
            GameObject go = new GameObject(name, typeof(RectTransform));
            go.SetActive(active);
            if (parent != null)
            {
                // worldPositionStays false keeps the new object's local position, rotation and
                // scale as created instead of adjusting them to keep its world pose; a null parent
                // leaves the object at the scene root.
                go.transform.SetParent(parent, false);
            }
            // Components are added in the order given; an empty list leaves the object with only
            // its RectTransform.
            foreach (Type t in components)
            {
                go.AddComponent(t);
            }
            return go;
        }

        /// <summary>A UI object whose own Text shows the label.</summary>
        public static GameObject Label(string name, Transform parent, string text)
        {
            // The label itself is always active, but under an inactive parent its Text still waits
            // for that parent to activate before running Awake.
            GameObject go = UI(name, parent, true, typeof(Text));
            go.GetComponent<Text>().text = text;
            return go;
        }

        /// <summary>A button: an object with a Text child "Text".</summary>
        public static GameObject Button(string name, Transform parent, string text)
        {
            // The object holds only an Image, not a UnityEngine.UI.Button component. ButtonText
            // and the Find("Text") calls in this class look up the child named "Text", so renaming
            // it breaks them all.
            GameObject go = UI(name, parent, true, typeof(Image));
            Label("Text", go.transform, text);
            return go;
        }

        public static InputField Input(string name, Transform parent)
        {
            GameObject go = UI(name, parent, true, typeof(Image));
            // The Text and Placeholder children are made before the InputField is added, so the
            // field can be pointed at them straight away.
            Text text = Value("Text", go.transform);
            Text placeholder = Value("Placeholder", go.transform);
            InputField field = go.AddComponent<InputField>();
            field.textComponent = text;
            // placeholder is typed as a Graphic; it is always a Text here, which the cast in
            // BuildCommonUI depends on.
            field.placeholder = placeholder;
            return field;
        }

        /// <summary>Sets a private serialized field, as the scene file does.</summary>
        public static void SetField(object target, string field, object value)
        {
            // Instance with Public and NonPublic finds fields declared on the runtime type, plus
            // public or protected ones it inherits, but not private fields of a base class. Names
            // match exactly, case included. If no field matches, GetField returns null and this
            // line throws NullReferenceException; a value of the wrong type makes SetValue throw
            // ArgumentException.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        private static AudioCategory Category(string name, params string[] items)
        {
            // Each item gets only its name; BuildKept sets Loop afterwards. Example:
            // Category("3D", "Amb_The_flight_of_plane") gives one category holding one item.
            return new AudioCategory { Name = name, AudioItems = items.Select(i => new AudioItem { Name = i }).ToArray() };
        }

        // --- scenes --------------------------------------------------------------------------

        /// <summary>The objects that live through every scene: audio and the game's main object.</summary>
        private static void BuildKept()
        {
            GameObject audio = new GameObject("AudioController");
            // The object stays inactive while the categories and loop flags are filled, so
            // AudioController's Awake sees the finished list.
            audio.SetActive(false);
            AudioController controller = audio.AddComponent<AudioController>();
            controller.AudioCategories = new[]
            {
                Category("Music", "login_interface", "Menu_bgm", "Tran_ MainSceneToMatchWaiting01", "HeavyFighting05"),
                Category("2D", "Click2", "Amb_port0", "Amb_sea0", "Amb_wind_normal", "Amb_sea_level0",
                    "UI_Armor_bonus", "UI_Armor_reduction", "UI_Open_box", "UI_Close_box", "New_Function", "UI_luff0",
                    "Acceleration_loading", "Super_detection", "Precision_shooting", "Pull_cigarette", "Spin", "Torpedo_loading", "Countdown"),
                Category("3D", "Amb_The_flight_of_plane"),
            };
            foreach (AudioCategory category in controller.AudioCategories)
            {
                foreach (AudioItem item in category.AudioItems)
                {
                    // Example: every Music item loops because of its category, "Amb_sea0" loops by
                    // its prefix and "Spin" by its exact name, while "Click2" and "Countdown" play
                    // once.
                    item.Loop = category.Name == "Music" || item.Name.StartsWith("Amb_") || item.Name == "Spin";
                }
            }
            // This is the only object marked here to survive later scene loads.
            UnityEngine.Object.DontDestroyOnLoad(audio);
            // Activated only after marking, so Awake and OnEnable run with the categories and loop
            // flags already in place.
            audio.SetActive(true);
            new GameObject("SourceManager").AddComponent<SourceManager3>();
            new GameObject("NFLMain").AddComponent<NFLMain>();
        }

        private static void BuildSplash()
        {
            // The canvas starts inactive so LogoPanelNew can be added and its non-public m_LogoObj
            // filled before Awake; the Logo child is active and appears when the canvas does.
            GameObject canvas = UI("LogoCanvas", null, false, typeof(Canvas));
            GameObject logo = UI("Logo", canvas.transform, true, typeof(Image));
            LogoPanelNew panel = canvas.AddComponent<LogoPanelNew>();
            SetField(panel, "m_LogoObj", logo);
            canvas.SetActive(true);
        }

        /// <summary>What every UI scene holds: event system, input mask, message box and toast.</summary>
        private static void BuildCommonUI()
        {
            // The event system is created active at once, because it has no references to fill
            // first.
            UI("EventSystem", null, true, typeof(EventSystem));

            // The mask root stays inactive while UIMask is added and given its Mask image, which
            // stays hidden after the root activates.
            GameObject mask = UI("UIMask", null, false);
            mask.AddComponent<UIMask>().m_MaskObj = UI("Mask", mask.transform, false, typeof(Image));
            mask.SetActive(true);

            // The message box root stays inactive until every reference below is set. Its Root
            // child is active, but BigWin and the Input group start hidden.
            GameObject boxObj = UI("MessageBox", null, false);
            MessageBox box = boxObj.AddComponent<MessageBox>();
            box.m_RootObj = UI("Root", boxObj.transform, true, typeof(Image));
            Transform root = box.m_RootObj.transform;
            box.m_BigWinObj = UI("BigWin", root, false, typeof(Image));
            box.m_ContentText = Value("Content", root);
            box.m_InputRoot = UI("Input", root, false);
            box.m_InputField = Input("InputField", box.m_InputRoot.transform);
            // This cast holds because Input always assigns a Text as the placeholder.
            box.m_PlaceholderText = (Text)box.m_InputField.placeholder;
            box.m_InputTipsText = Value("Tips", box.m_InputRoot.transform);
            box.m_OkBtn = Button("Ok", root, "OK");
            box.m_CancelBtn = Button("Cancel", root, "Cancel");
            // Finds the "Text" child that Button made under the Cancel object.
            box.m_CancelText = box.m_CancelBtn.transform.Find("Text").GetComponent<Text>();
            boxObj.SetActive(true);

            // The toast follows the same inactive-until-filled pattern, and its Root starts
            // hidden.
            GameObject toastObj = UI("ErrorMessage", null, false);
            ErrorMessage toast = toastObj.AddComponent<ErrorMessage>();
            toast.m_RootObj = UI("Root", toastObj.transform, false, typeof(Image));
            toast.m_MsgText = Value("Text", toast.m_RootObj.transform);
            toastObj.SetActive(true);
        }

        /// <summary>The start screen with the notice, the login panel and its parts.</summary>
        private static void BuildStart()
        {
            // UIRoot stays inactive until the last line of this method, so every component added
            // below runs Awake only after all references, including the two-way links between
            // StartGamePanel and LoginPanel, are set.
            GameObject canvas = UI("UIRoot", null, false, typeof(Canvas));
            Transform c = canvas.transform;

            GameObject notice = UI("Notice", c, true);
            notice.AddComponent<NoticePanelCtrl>();
            GameObject noticeContent = Label("Content", notice.transform, "Welcome, captain!");
            // The notice's Content label starts hidden; StartGamePanel gets the same object below
            // as m_NoticeContentObj.
            noticeContent.SetActive(false);

            StartGamePanel start = UI("StartGamePanel", c, true).AddComponent<StartGamePanel>();
            Transform s = start.transform;
            start.m_StartGamePanelMainObj = UI("Main", s, true);
            Transform main = start.m_StartGamePanelMainObj.transform;
            // The whole StartGame group starts hidden, and the Start button inside it is hidden on
            // its own as well.
            start.m_StartGameObj = UI("StartGame", main, false);
            Transform sg = start.m_StartGameObj.transform;
            start.m_NormalLoginSet = UI("NormalLoginSet", sg, true);
            start.m_ClickRegionObj = Button("ClickRegion", start.m_NormalLoginSet.transform, "Tap to start");
            start.m_AccountLoginBtn = Button("AccountLogin", sg, "Account login");
            start.m_QuickLoginSet = UI("QuickLoginSet", sg, true);
            start.m_QuickStartBtn = Button("QuickStart", start.m_QuickLoginSet.transform, "Quick start");
            start.m_StartGameBtn = Button("StartGameBtn", sg, "Start");
            start.m_StartGameBtn.SetActive(false);
            start.m_ClearQuickRegBtn = Button("ClearQuickReg", sg, "Clear quick account");
            start.m_SettingBtn = Button("Setting", main, "Settings");
            start.m_SettingMainObj = Label("SettingMain", s, "Settings");
            start.m_SettingMainObj.SetActive(false);
            start.m_NoticeContentObj = noticeContent;

            LoginPanel login = UI("LoginPanel", c, true).AddComponent<LoginPanel>();
            Transform l = login.transform;
            // The two panels point at each other; both links are set before the canvas activates,
            // so neither Awake sees a null partner.
            start.loginPanel = login;
            login.m_GameStartScreen = start;
            // LoginMask sits under the login panel even though StartGamePanel holds it.
            start.m_LoginPanelMask = UI("LoginMask", l, false, typeof(Image));

            login.m_LoginPart = UI("LoginPart", l, false);
            // Both panels hold the same LoginPart object.
            start.m_LoginPart = login.m_LoginPart;
            Transform lp = login.m_LoginPart.transform;
            // LoginPart gets a back reference to the panel that owns it.
            login.m_LoginPart.AddComponent<LoginPart>().m_LoginPanel = login;
            login.m_AccountInput = Input("Account", lp);
            login.m_PasswordInput = Input("Password", lp);
            // The Password content type masks the typed characters.
            login.m_PasswordInput.contentType = InputField.ContentType.Password;
            GameObject remember = UI("RememberAccount", lp, true);
            Label("Label", remember.transform, "Remember account");
            login.m_RememberAccount = remember.AddComponent<Toggle>();
            // Remember account starts checked.
            login.m_RememberAccount.isOn = true;
            // The label starts empty; m_EnterGameText is the handle used to fill it.
            login.m_EnterGame = Button("EnterGame", lp, "");
            login.m_EnterGameText = login.m_EnterGame.transform.Find("Text").GetComponent<Text>();
            login.m_RegisterNew = Button("RegisterNew", lp, "Register");
            login.ForgetPassword = Label("ForgetPassword", lp, "");
            login.m_ForgetCodeBtn = Button("ForgetCode", lp, "Forgot code");
            login.m_ForgetCodeBtn.SetActive(false);
            login.m_ReturnBtn = Button("Return", lp, "Back");
            login.m_SDKBtn = Button("SDK", lp, "Sign in with SDK");
            login.m_CurrentAccountText = Value("CurrentAccount", lp);

            // This root shares the name "RegisterNew" with the button above but hangs under a
            // different parent, so Find paths to the two never clash.
            login.m_RegisterNewRoot = UI("RegisterNew", l, false);
            Transform rn = login.m_RegisterNewRoot.transform;
            login.m_RegisterNewRoot.AddComponent<RegisterNewPart>();
            login.m_NewAccount = Input("NewAccount", rn);
            login.m_NewPassword = Input("NewPassword", rn);
            login.m_NewPassword2 = Input("NewPassword2", rn);
            login.m_RegImmediately = Button("RegImmediately", rn, "Register now");
            login.m_CancleReg = Button("CancelReg", rn, "Cancel");

            // The server selection group starts hidden, and so does its CurSelect row.
            login.m_SelectServerObj = UI("SelectServer", l, false);
            Transform ss = login.m_SelectServerObj.transform;
            login.m_SelectServerObj.AddComponent<SelectServerPart>();
            GameObject cur = UI("CurSelect", ss, false);
            login.m_CurSelectState = UI("State", cur.transform, true, typeof(Image)).GetComponent<Image>();
            login.m_CurSelectName = Value("Name", cur.transform);
            login.m_GotoGameBtn = Button("GotoGame", ss, "Enter game");
            login.m_SelectServerReturnBtn = Button("Return", ss, "Back");
            GameObject scroll = UI("ScrollView", ss, true);
            scroll.AddComponent<ServerPart>();
            // UI always gives the object a RectTransform, so this cast and the one for SelectBk
            // hold.
            login.m_ScrollViewTrans = (RectTransform)scroll.transform;
            login.m_ServersParent = UI("Servers", scroll.transform, true).transform;
            login.m_SelectBkTrans = (RectTransform)UI("SelectBk", scroll.transform, false, typeof(Image)).transform;
            GameObject states = UI("ServerStates", ss, false);
            string[] stateNames = { "Maintenance", "Smooth", "Hot", "Crowded" };
            // Each child is named after its index, so the image named "2" carries the "Hot"
            // sprite, and the order of stateNames decides which index means which state.
            // Resources.Load returns null when no sprite exists at "UI/ServerState_" plus the
            // name, which leaves that image without a sprite.
            for (int i = 0; i < stateNames.Length; i++)
            {
                Image image = UI(i.ToString(), states.transform, true, typeof(Image)).GetComponent<Image>();
                image.sprite = Resources.Load<Sprite>("UI/ServerState_" + stateNames[i]);
            }
            // m_ServerStateTrans is not public, so it is set by reflection; the string must match
            // the field's name exactly.
            SetField(login, "m_ServerStateTrans", states.transform);

            // ServerItem is an inactive template whose Temp child holds BK, ClickBK, a Name label
            // and State.
            GameObject item = UI("ServerItem", l, false);
            GameObject temp = UI("Temp", item.transform, true);
            UI("BK", temp.transform, true, typeof(Image));
            UI("ClickBK", temp.transform, true, typeof(Image));
            Label("Name", temp.transform, "");
            UI("State", temp.transform, true, typeof(Image));
            login.m_ServerItemPrefab = item;

            // The tips group starts hidden; its button labels start empty and are reached through
            // the Text handles kept below.
            login.m_TipsRoot = UI("Tips", l, false);
            login.m_TipsContentText = Value("Content", login.m_TipsRoot.transform);
            login.m_TipsCancelBtn = Button("Cancel", login.m_TipsRoot.transform, "");
            login.m_TipsCancelText = login.m_TipsCancelBtn.transform.Find("Text").GetComponent<Text>();
            login.m_TipsOKBtn = Button("OK", login.m_TipsRoot.transform, "");
            login.m_TipsOKText = login.m_TipsOKBtn.transform.Find("Text").GetComponent<Text>();

            canvas.SetActive(true);
        }
    
        /// <summary>The lobby: the main menu and the panels UIManager opens from it.</summary>
        private static void BuildMenu()
        {
            // The root stays inactive until the end of this method; BuildGuide and BuildOfficers
            // run before that, so everything they add under it also waits for the same activation.
            GameObject root = UI("UIManager", null, false, typeof(Canvas));
            root.AddComponent<UIManager>();
            Transform r = root.transform;

            // Only MainMenuPanel and GetItemTipsPanel start active among the lobby panels; all the
            // others start hidden.
            MainMenuPanel main = UI("MainMenuPanel", r, true).AddComponent<MainMenuPanel>();
            main.m_ArmorBtn = Button("Armor", main.transform, "Dock: armor");
            main.m_BattleBtn = Button("Battle", main.transform, "Battle");

            ArmorPanel armor = UI("ArmorPanel", r, false).AddComponent<ArmorPanel>();
            Transform a = armor.transform;
            string[] zones = { "BeltFore", "BeltMid", "BeltAft", "DeckFore", "DeckMid", "DeckAft", "AllBelt", "AllDeck" };
            // The button arrays match all 8 zones, but the value texts and lines cover only the
            // first 6. Example: i = 6 is "AllBelt" and i = 7 is "AllDeck"; both get Minus and Add
            // but no Value or Line, so m_ValueTexts[5] belongs to "DeckAft". The literal 8 must
            // stay equal to zones.Length.
            armor.m_AddBtnObjs = new GameObject[8];
            armor.m_MinusBtnObjs = new GameObject[8];
            armor.m_ValueTexts = new Text[6];
            armor.Lines = new GameObject[6];
            for (int i = 0; i < 8; i++)
            {
                // Zone objects take the zone names, and BuildGuide targets the path
                // "ArmorPanel/BeltFore/Add" through them.
                GameObject zone = UI(zones[i], a, true);
                armor.m_MinusBtnObjs[i] = Button("Minus", zone.transform, "-");
                armor.m_AddBtnObjs[i] = Button("Add", zone.transform, "+");
                if (i < 6)
                {
                    armor.m_ValueTexts[i] = Value("Value", zone.transform);
                    armor.Lines[i] = UI("Line", zone.transform, false, typeof(Image));
                }
            }
            armor.GoldCoinText = Value("Gold", a);
            armor.SilverCoinText = Value("Silver", a);
            armor.m_DisplacementText = Value("Displacement", a);
            armor.m_ChangeCostText = Value("Cost", a);
            armor.m_UpdateSetObj = Button("Apply", a, "Apply");
            armor.m_ResetObj = Button("Reset", a, "Reset");
            armor.m_CloseBtn = Button("Close", a, "Close");
            armor.m_FastGoldBtn = Button("FastGold", a, "Buy gold");
            armor.m_FastSilverBtn = Button("FastSilver", a, "Buy silver");

            BattleModeSelectPanel mode = UI("BattleModeSelectPanel", r, false).AddComponent<BattleModeSelectPanel>();
            Transform m = mode.transform;
            mode.m_MissionBtn = Button("Mission", m, "Mission");
            mode.m_PvpBtn = Button("Pvp", m, "PvP");
            mode.m_ReturnBtn = Button("Return", m, "Back");
            mode.m_GoldValue = Value("Gold", m);
            mode.m_SilverValue = Value("Silver", m);
            mode.FirstReward = Label("FirstReward", m, "First win of the day: double reward");
            mode.m_FastGoldBtn = Button("FastGold", m, "Buy gold");
            mode.m_FastSilverBtn = Button("FastSilver", m, "Buy silver");

            BattleStartPanel start = UI("BattleStartPanel", r, false).AddComponent<BattleStartPanel>();
            start.m_BattleNameText = Value("BattleName", start.transform);
            start.m_StartBtn = Button("Start", start.transform, "Start matchmaking");
            start.m_ReturnBtn = Button("Return", start.transform, "Back");

            CountDownTimePanel wait = UI("CountDownTimePanel", r, false).AddComponent<CountDownTimePanel>();
            Transform w = wait.transform;
            wait.m_BattleNameText = Value("BattleName", w);
            wait.m_PredictTimeText = Value("PredictTime", w);
            wait.m_HasWaitTimeText = Value("HasWaitTime", w);
            // Cancel is built from UI rather than Button, so its Text comes from Value, and the
            // Image is kept to change its look.
            GameObject cancel = UI("Cancel", w, true, typeof(Image));
            wait.m_CancelBtnImage = cancel.GetComponent<Image>();
            wait.m_CancelText = Value("Text", cancel.transform);
            // ButtonLooks is a hidden holder for the gray and normal images; a sprite missing from
            // Resources leaves its image with a null sprite.
            GameObject looks = UI("ButtonLooks", w, false);
            wait.m_BtnGrayImage = UI("Gray", looks.transform, true, typeof(Image)).GetComponent<Image>();
            wait.m_BtnGrayImage.sprite = Resources.Load<Sprite>("UI/Button_Gray");
            wait.m_BtnNormalImage = UI("Normal", looks.transform, true, typeof(Image)).GetComponent<Image>();
            wait.m_BtnNormalImage.sprite = Resources.Load<Sprite>("UI/Button_Normal");

            // The store panel is created bare here; BuildOfficers finds it by name and fills it,
            // so this line must run before BuildOfficers.
            UI("GameStorePanel", r, false).AddComponent<GameStorePanel>();

            GetItemTipsPanel tips = UI("GetItemTipsPanel", r, true).AddComponent<GetItemTipsPanel>();
            // The tips body starts hidden even though the panel itself is active.
            tips.UIBody = UI("Body", tips.transform, false, typeof(Image));
            Transform b = tips.UIBody.transform;
            tips.TitleText = Value("Title", b);
            tips.InventoryText = Value("Inventory", b);
            tips.ContinueText = Value("Continue", b);
            GameObject content = UI("Content", b, true);
            GameObject icon = UI("Icon", content.transform, true);
            AttachmentIcon attachment = icon.AddComponent<AttachmentIcon>();
            attachment.m_Icon = icon.AddComponent<RawImage>();
            attachment.m_NameText = Value("Name", icon.transform);
            attachment.m_NumText = Value("Num", icon.transform);
            // The icon inside Content is the prototype that the tips panel copies.
            tips.ItemIconProtoType = icon;
            // Left and Right are plain labels, not Button objects, so they have no Image.
            tips.LeftButton = Label("Left", b, "<");
            tips.RightButton = Label("Right", b, ">");
            tips.ContentScrollBar = UI("Scrollbar", b, true).AddComponent<Scrollbar>();
            tips.CloseBtn = Button("Close", b, "Close");
            // BuildGuide resolves its step targets by path under r, so it must run after the
            // panels it points at exist; the officer and store buttons that BuildOfficers adds
            // later are not there yet when it runs.
            BuildGuide(r);
            BuildOfficers(main, r);

            root.SetActive(true);
        }

        /// <summary>The level-limit notice, and the tutorial managers with their steps over the lobby.</summary>
        private static void BuildGuide(Transform r)
        {
            // PopNoticePanel is created hidden, holding only a Notice label.
            Label("Notice", UI("PopNoticePanel", r, false).AddComponent<PopNoticePanel>().transform, "Notice");
            LvLimitPanel limit = UI("LvLimitPanel", r, true).AddComponent<LvLimitPanel>();
            limit.UIBody = UI("Body", limit.transform, false, typeof(Image));
            Transform b = limit.UIBody.transform;
            limit.TitleText = Value("Title", b);
            // Item is a hidden template inside the Items group, used as the prototype for
            // released-item rows.
            GameObject item = UI("Item", UI("Items", b, true).transform, false);
            item.AddComponent<ReleasedItem>().m_ContentText = Value("Text", item.transform);
            limit.ReleasedItemProtoType = item;
            limit.CloseBtn = Button("Close", b, "X");
            limit.ConfirmBtn = Button("Confirm", b, "");
            limit.ConfirmText = limit.ConfirmBtn.transform.Find("Text").GetComponent<Text>();

            // The guide gets its own Canvas at the scene root, outside UIManager, and stays
            // inactive until the end of this method.
            GameObject guide = UI("Guide", null, false, typeof(Canvas));
            Transform g = guide.transform;
            GameObject background = UI("Background", g, false, typeof(Image));
            RectTransform finger = (RectTransform)Label("PressFinger", g, "(finger)").transform;
            finger.gameObject.SetActive(false);
            GameObject officer = Button("OfficerComment", g, "");
            officer.SetActive(false);
            GuidePlayManager menuGuide = UI("GuidePlayManager", g, true).AddComponent<GuidePlayManager>();
            WarGuidePlayManager warGuide = UI("WarGuidePlayManager", g, true).AddComponent<WarGuidePlayManager>();
            // The war guide gets an empty level list, while the menu guide gets level 1 below.
            warGuide.LvGuideList = new System.Collections.Generic.List<GuidePlayManager.LvGuide>();
            // Both managers receive the same background, finger and officer objects, so they drive
            // one shared set of guide visuals.
            foreach (GuidePlayManager manager in new[] { menuGuide, warGuide })
            {
                manager.BackgroundObj = background;
                manager.PressFinger = finger;
                manager.OfficerCommentUI = officer;
                // OfficerComment was made by Button, so its "Text" child exists.
                manager.OfficerCommentText = officer.transform.Find("Text").GetComponent<Text>();
            }
            // Each step is a hidden object under the menu guide, named after its type and ID.
            // Example: (GuideBase, 5101, ...) makes "GuideBase5101", and (MsgBoxGuide, -1, null)
            // makes "MsgBoxGuide-1". The target path is resolved under r; a null target or a path
            // that Find does not resolve leaves both TargetUI and TargetButton null.
            Func<Type, int, string, GuideBase> step = (type, msgID, target) =>
            {
                // AddComponent(type) returns a Component, and the cast holds only for GuideBase or
                // a type derived from it.
                GuideBase s = (GuideBase)UI(type.Name + msgID, menuGuide.transform, false).AddComponent(type);
                s.MsgID = msgID;
                s.TargetUI = s.TargetButton = target == null ? null : (RectTransform)r.Find(target);
                return s;
            };
            // Steps play in the order they are added: open the armor panel (5101), press
            // BeltFore's Add (5102), then close the panel (5103).
            GuidePlayManager.GuideParagraph armor = new GuidePlayManager.GuideParagraph();
            armor.PlayList.Add(step(typeof(GuideBase), 5101, "MainMenuPanel/Armor"));
            armor.PlayList.Add(step(typeof(ArmorAddGuide), 5102, "ArmorPanel/BeltFore/Add"));
            armor.PlayList.Add(step(typeof(GuideBase), 5103, "ArmorPanel/Close"));
            GuidePlayManager.GuideParagraph battle = new GuidePlayManager.GuideParagraph();
            battle.PlayList.Add(step(typeof(GuideBase), 5104, "MainMenuPanel/Battle"));
            // A message-box step with ID -1 and no UI target.
            battle.PlayList.Add(step(typeof(MsgBoxGuide), -1, null));
            GuidePlayManager.LvGuide level1 = new GuidePlayManager.LvGuide { Lv = 1 };
            level1.ParagraphList.Add(armor);
            level1.ParagraphList.Add(battle);
            menuGuide.LvGuideList = new System.Collections.Generic.List<GuidePlayManager.LvGuide> { level1 };
            // The special guide is also created under the menu guide; the cast holds because step
            // added a ReturnGuide.
            menuGuide.SpecialGuide = (ReturnGuide)step(typeof(ReturnGuide), 5106, "ArmorPanel/Close");
            // These field names are used exactly as the panel declares them; a mismatch makes
            // SetField throw.
            SetField(limit, "_guidePlayManger", menuGuide);
            SetField(limit, "_warGuidePlayManger", warGuide);
            guide.SetActive(true);
        }

        private static Text ButtonText(GameObject button)
        {
            // Depends on the "Text" child that Button always creates; Find returns null for any
            // other object.
            return button.transform.Find("Text").GetComponent<Text>();
        }

        /// <summary>An empty Text under the parent, which the game fills.</summary>
        internal static Text Value(string name, Transform parent)
        {
            // Always an empty, active label; callers keep only its Text.
            return Label(name, parent, "").GetComponent<Text>();
        }

        /// <summary>An officer card (inactive until it shows an officer).</summary>
        internal static OfficerIcon Card(string name, Transform parent)
        {
            // The card starts hidden, and its Selected marker stays hidden even after the card
            // appears.
            GameObject go = UI(name, parent, false, typeof(Image));
            OfficerIcon icon = go.AddComponent<OfficerIcon>();
            icon.m_Icon = go.AddComponent<RawImage>();
            icon.m_NameText = Value("Name", go.transform);
            icon.m_LvText = Value("Lv", go.transform);
            icon.m_SelectedObj = Label("Selected", go.transform, "(selected)");
            icon.m_SelectedObj.SetActive(false);
            return icon;
        }

        private static AttachmentIcon Attachment(string name, Transform parent)
        {
            // Unlike Card, the attachment icon starts active, while its Extra text starts hidden.
            GameObject go = UI(name, parent, true);
            AttachmentIcon icon = go.AddComponent<AttachmentIcon>();
            icon.m_Icon = go.AddComponent<RawImage>();
            icon.m_NameText = Value("Name", go.transform);
            icon.m_NumText = Value("Num", go.transform);
            icon.m_ExtraText = Value("Extra", go.transform);
            icon.m_ExtraText.gameObject.SetActive(false);
            return icon;
        }

        /// <summary>Property rows: each text sits in a row object that is shown when it has a property.</summary>
        private static System.Collections.Generic.List<Text> Rows(string name, Transform parent, int count)
        {
            // Example: Rows("Property", info, 3) makes hidden rows "Property0" to "Property2",
            // each holding a "Value" Text. The list keeps the Texts in index order, and each
            // Text's parent is its row.
            return Enumerable.Range(0, count).Select(i => Value("Value", UI(name + i, parent, false).transform)).ToList();
        }

        /// <summary>The officer screens: the lobby's officers, the dock's officers, the store's recruit
        /// draws, the ID card and their popups.</summary>
        private static void BuildOfficers(MainMenuPanel main, Transform r)
        {
            // These buttons are added to the MainMenuPanel that BuildMenu made, after the guide
            // steps have already resolved their targets.
            main.m_OfficerBtn = Button("Officers", main.transform, "Officers");
            main.m_ShipOfficerBtn = Button("ShipOfficers", main.transform, "Dock: officers");
            main.m_StoreBtn = Button("Store", main.transform, "Store");

            // Finds the bare store panel BuildMenu created; if it were missing, r.Find would
            // return null and GetComponent would throw.
            GameStorePanel store = r.Find("GameStorePanel").GetComponent<GameStorePanel>();
            store.m_TicketText = Value("Tickets", store.transform);
            store.m_PoolBtn = Button("Pool", store.transform, "Recruit: possible rewards");
            store.m_DrawBtn = Button("Draw", store.transform, "Recruit");
            store.m_ReturnBtn = Button("Return", store.transform, "Back");

            OfficerInventoryPanel inventory = UI("OfficerInventoryPanel", r, false).AddComponent<OfficerInventoryPanel>();
            // The prototype card sits inside the Grid and starts hidden, as Card makes it.
            inventory.m_IconProtoType = Card("Card", UI("Grid", inventory.transform, true).transform);

            ShipOfficerPanel ship = UI("ShipOfficerPanel", r, false).AddComponent<ShipOfficerPanel>();
            ship.m_ShipNameText = Value("Ship", ship.transform);
            ship.m_ReturnBtn = Button("Return", ship.transform, "Back");
            ship.m_Slots = new System.Collections.Generic.List<OfficerSlotPanel>();
            // Three hidden slots, "Slot0" to "Slot2", each with a card, an info board and three
            // property rows, added to m_Slots in index order.
            for (int i = 0; i < 3; i++)
            {
                GameObject slotObj = UI("Slot" + i, ship.transform, false, typeof(Image));
                Transform t = slotObj.transform;
                Label("Name", t, "Slot " + i);
                OfficerSlotPanel slot = slotObj.AddComponent<OfficerSlotPanel>();
                slot.HalfBodyPic = Card("Officer", t);
                slot.InfoBoard = UI("Info", t, false);
                Transform info = slot.InfoBoard.transform;
                slot.LvText = Value("Lv", info);
                slot.ExpBar = UI("ExpBar", info, true, typeof(Image));
                slot.ExpValue = Value("Exp", info);
                slot.SkillfulText = Value("SkillfulTitle", info);
                slot.SkillfulBar = UI("SkillfulBar", info, true, typeof(Image));
                slot.SkillfulValue = Value("Skillful", info);
                slot.PropertyTextList = Rows("Property", info, 3);
                slot.SkillText = Value("SkillTitle", info);
                slot.SkillIcon = Attachment("Skill", info);
                slot.ChangeOfficer = Button("Change", t, "");
                slot.ChangeOfficerText = ButtonText(slot.ChangeOfficer);
                slot.RemoveOfficer = Button("Remove", t, "");
                slot.RemoveOfficerText = ButtonText(slot.RemoveOfficer);
                slot.GoDetail = Button("Detail", t, "Details");
                ship.m_Slots.Add(slot);
            }

            ReturnPanel back = UI("ReturnPanel", r, false).AddComponent<ReturnPanel>();
            back.m_ReturnBtn = Button("Return", back.transform, "Back");

            OfficerPoolPanel pool = UI("OfficerPoolPanel", r, false).AddComponent<OfficerPoolPanel>();
            Transform p = pool.transform;
            pool.BlackBG = Button("BlackBG", p, "(outside)");
            pool.TitleText = Value("Title", p);
            pool.GridPanel = UI("Grid", p, true);
            // Both prototypes share the same Grid; the card is hidden by Card and the item icon is
            // hidden on the next lines.
            pool.OfficerIconProtoType = Card("Card", pool.GridPanel.transform);
            pool.ItemIconProtoType = Attachment("Item", pool.GridPanel.transform);
            pool.ItemIconProtoType.gameObject.SetActive(false);
            pool.CloseBtn = Button("Close", p, "Close");
            pool.BottomUI = UI("Bottom", p, false);
            Transform bottom = pool.BottomUI.transform;
            pool.ConfirmBtn = Button("Confirm", bottom, "");
            pool.ConfirmText = ButtonText(pool.ConfirmBtn);
            pool.AgainBtn = Button("Again", bottom, "");
            pool.AgainText = ButtonText(pool.AgainBtn);
            pool.CostText = Value("Cost", bottom);
            pool.NormalMoney = Label("NormalTicket", bottom, "recruit tickets");
            pool.PremiumMoney = Label("PremiumTicket", bottom, "premium recruit tickets");

            ConfirmBuyPanel buy = UI("ConfirmBuyPanel", r, false).AddComponent<ConfirmBuyPanel>();
            buy.m_NameText = Value("Name", buy.transform);
            buy.m_BuyBtn = Button("Buy", buy.transform, "Buy");
            buy.m_CancelBtn = Button("Cancel", buy.transform, "Cancel");

            IDCardPanel card = UI("IDCardPanel", r, false).AddComponent<IDCardPanel>();
            Transform c = card.transform;
            card.BlackBK = Button("BlackBK", c, "(outside the card)");
            // The dark backdrop starts hidden, while the panel's Body is also hidden until shown.
            card.BlackBK.SetActive(false);
            card.Body = UI("Body", c, false);
            Transform body = card.Body.transform;
            card.IDCardTitle = Value("Title", body);
            card.HalfBodyIcon = Card("Officer", body);
            card.DetailBtn = Button("DetailTab", body, "");
            card.DetailText = ButtonText(card.DetailBtn);
            card.UpgradeBtn = Button("UpgradeTab", body, "");
            card.UpgradeText = ButtonText(card.UpgradeBtn);
            card.LvBreakBtn = Button("LvBreakTab", body, "");
            card.LvBreakText = ButtonText(card.LvBreakBtn);
            // TabPic keeps the three tab Images in the order Detail, Upgrade, LvBreak, matching
            // the three buttons above.
            card.TabPic = new[] { card.DetailBtn, card.UpgradeBtn, card.LvBreakBtn }.Select(b2 => b2.GetComponent<Image>()).ToList();
            card.CancelButton = Button("Close", body, "Close");

            card.DetailUI = UI("Detail", body, false);
            Transform d = card.DetailUI.transform;
            card.Title = Value("Title", d);
            card.LevelText = Value("Level", d);
            card.ExpBar = UI("ExpBar", d, true, typeof(Image));
            card.ExpValue = Value("Exp", d);
            card.SkillfulText = Value("SkillfulTitle", d);
            card.SkillfulBar = UI("SkillfulBar", d, true, typeof(Image));
            card.SkillfulValue = Value("Skillful", d);
            card.SkillfulShipText = Value("SkillfulShip", d);
            card.NationText = Value("Nation", d);
            card.JobText = Value("Job", d);
            card.PropertyTextList = Rows("Property", d, 3);
            // Each Quality Text goes into the same row as PropertyTextList[i], so the two lists
            // pair by index and hide together with their row.
            card.PropertyQualityTextList = card.PropertyTextList.Select(t => Value("Quality", t.transform.parent)).ToList();
            card.SkillIcon = Attachment("Skill", d);
            card.ForMaterialText = Value("ForMaterial", d);
            card.AboardButton = Button("Aboard", d, "");
            card.AboardText = ButtonText(card.AboardButton);
            card.GoShipButton = Button("GoShip", d, "");
            card.GoShipText = ButtonText(card.GoShipButton);

            card.UpgradeUI = UI("Upgrade", body, false);
            Transform u = card.UpgradeUI.transform;
            card.UpgradeTitle = Value("Title", u);
            card.BeforeIcon = Card("Before", u);
            card.AfterIcon = Card("After", u);
            card.PropertyTextList2 = Rows("Property", u, 3);
            card.SkillInfoObj = UI("SkillInfo", u, true);
            card.BeforeSkillIcon = Attachment("BeforeSkill", card.SkillInfoObj.transform);
            card.AfterSkillIcon = Attachment("AfterSkill", card.SkillInfoObj.transform);
            card.MaterialTitle = Value("MaterialTitle", u);
            // Three material cards, "Material0" to "Material2", all hidden as Card makes them.
            card.OfficerMaterialIconList = Enumerable.Range(0, 3).Select(i => Card("Material" + i, u)).ToList();
            card.SelectMaterialText = Value("SelectMaterial", u);
            card.SelectedNumText = Value("SelectedTitle", u);
            card.SelectedNum = Value("Selected", u);
            card.CostText = Value("CostTitle", u);
            card.Cost = Value("Cost", u);
            card.ConfirmUpgradeButton = Button("Confirm", u, "");
            card.ConfirmUpgradeButtonText = ButtonText(card.ConfirmUpgradeButton);

            card.LvBreakUI = UI("LvBreak", body, false);
            Transform l = card.LvBreakUI.transform;
            card.BreakTitle = Value("Title", l);
            card.MaxLvTitle = Value("MaxLvTitle", l);
            card.BeforeLevel = Value("Before", l);
            card.AfterLevel = Value("After", l);
            card.MaterialTitle2 = Value("MaterialTitle", l);
            // Two material attachments for the level break, visible from the start.
            card.MaterialIconList2 = Enumerable.Range(0, 2).Select(i => Attachment("Material" + i, l)).ToList();
            card.LevelRequireText2 = Value("LevelTitle", l);
            card.LevelRequire2 = Value("Level", l);
            card.CostText2 = Value("CostTitle", l);
            card.Cost2 = Value("Cost", l);
            card.ConfirmLvBreakButton = Button("Confirm", l, "");
            card.ConfirmLvBreakButtonText = ButtonText(card.ConfirmLvBreakButton);

            // SelectMaterial and SkillfulWarning hang under the ID card panel, so they can only
            // appear while it does.
            SelectMaterialPanel select = UI("SelectMaterial", c, false).AddComponent<SelectMaterialPanel>();
            Transform sm = select.transform;
            select.BlackBG = Button("BlackBG", sm, "(outside)");
            select.TitleText = Value("Title", sm);
            select.SelectUIGroup = UI("Owned", sm, false);
            select.UsableText = Value("Usable", select.SelectUIGroup.transform);
            select.IconProtoType = Card("Card", UI("Grid", select.SelectUIGroup.transform, true).transform);
            select.NoCardUIGroup = UI("None", sm, false);
            select.NoMaterialText = Value("NoMaterial", select.NoCardUIGroup.transform);
            select.QualifiedIconParent = UI("Grid", select.NoCardUIGroup.transform, true).transform;
            select.CloseBtn = Button("Close", sm, "Close");
            select.ConfirmBtn = Button("Confirm", sm, "");
            select.ConfirmText = ButtonText(select.ConfirmBtn);
            card.SelectMUI = select;

            SkillfulWarningPanel warning = UI("SkillfulWarning", c, false).AddComponent<SkillfulWarningPanel>();
            warning.m_ContentText = Value("Content", warning.transform);
            warning.m_KeepBtn = Button("Keep", warning.transform, "Keep skillful");
            warning.m_ResetBtn = Button("Reset", warning.transform, "Reset skillful");
            warning.m_CancelBtn = Button("Cancel", warning.transform, "Cancel");
            card.SKWarningUI = warning;
            // This activates only the ID card object itself; its Awake still waits until BuildMenu
            // activates the root.
            card.gameObject.SetActive(true);
        }
    
        // --- battle -----------------------------------------------------------------------

        /// <summary>The battle the server formed (Wars_Values.CombatData): the sea, the ships, the camera
        /// and the battle screen. A later part adds its objects with one line here.</summary>
        private static void BuildBattle()
        {
            // Order matters: the sea step creates the camera and NFLSceneManager, the ships step
            // sets NFLSceneManager.player, and the UI step creates the UIManager; the four
            // builders after it read player and UIManager.ins. If no ship matches the local
            // player, player keeps whatever value it had before.
            BuildBattleSea();
            BuildBattleShips();
            BuildBattleUI();
            BattleSkills.Build(NFLSceneManager.player, UIManager.ins.transform, BattleSkills.ShipSkills);
            BattleCarrier.Build();
            BattleHud.Build(NFLSceneManager.player, UIManager.ins.transform);
            BattleResults.Build(UIManager.ins.transform);
        }

        /// <summary>The sea, the scene hub and the safe zone's border.</summary>
        private static void BuildBattleSea()
        {
            GameObject ocean = new GameObject("Ocean");
            // The ocean object gets only its control component.
            ocean.AddComponent<OceanControlSystem>();

            GameObject camera = new GameObject("Main Camera");
            // The MainCamera tag is what lets Camera.main find this camera.
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();

            // The scene manager exists before the ships, which set its static player and observer
            // fields.
            new GameObject("SceneManager").AddComponent<NFLSceneManager>();

            // The safe zone: a border mesh centred between the two fleets' starting lines (z 0 and 2000).
            GameObject zone = new GameObject("SafeZone");
            // The object stays inactive while it is placed and scaled: its centre at z 1000 and
            // its scale of 4000 on x and z; the MeshRenderer is added disabled.
            zone.SetActive(false);
            zone.transform.position = new Vector3(0f, 0f, 1000f);
            zone.transform.localScale = new Vector3(4000f, 1f, 4000f);
            zone.AddComponent<MeshRenderer>().enabled = false;
            zone.AddComponent<ProcessBorderVisible>();
            zone.SetActive(true);
        }

        /// <summary>Every ship of the battle at its seat's place, with its guns; the player's own is the
        /// player and the observed ship. All are lockable targets.</summary>
        private static void BuildBattleShips()
        {
            // One ship per entry in the combat data, built in list order.
            foreach (MsgClass.Ans_PlayerBattleInfo info in Wars_Values.CombatData.psInfoList)
            {
                GameObject go = new GameObject(info.playerName);
                // The ship object stays inactive until Ship has set seat, team and config, so its
                // components run Awake with those values.
                go.SetActive(false);
                // posX and posZ become the position on the sea plane at y 0, and rotY turns the
                // ship about the vertical axis.
                go.transform.position = new Vector3((float)info.posX, 0f, (float)info.posZ);
                go.transform.eulerAngles = new Vector3(0f, (float)info.rotY, 0f);
                Wars_ShipLocalValue ship = Ship(go, info.seatID, info.team, info.shipInfo.shipClass);
                go.SetActive(true);
                // The local player's ship is found by matching IDs; if several entries matched,
                // the last one would win.
                if (info.playerID == Wars_Values.p_data.id)
                {
                    NFLSceneManager.player = ship;
                    NFLSceneManager.observer = ship;
                }
            }
        }

        /// <summary>Makes the object a ship of the seat, team and class: its values, its manager and its
        /// two guns (fore and aft).</summary>
        internal static Wars_ShipLocalValue Ship(GameObject go, int seat, int team, int shipClass)
        {
            // Callers should pass an inactive object, as BuildBattleShips does, so that these
            // components and the guns run Awake after their fields are set.
            Wars_ShipLocalValue ship = go.AddComponent<Wars_ShipLocalValue>();
            ship.seatID = seat;
            ship.playerTeam = team;
            // The ship's data comes from the WarsShip config entry keyed by shipClass.
            ship.shipData = NFLCfg.CfgMgr.Instance.GetFromUniqueDic<NFLCfg.WarsShipCfg>(NFLCfg.CfgType.WarsShip, shipClass);
            go.AddComponent<Wars_ShipManager>();
            for (int i = 0; i < 2; i++)
            {
                GameObject gun = new GameObject("Gun" + i);
                gun.transform.SetParent(go.transform, false);
                // Example: i = 0 puts Gun0 at local (0, 3, 20), the fore gun, and i = 1 puts Gun1
                // at (0, 3, -20), the aft gun.
                gun.transform.localPosition = new Vector3(0f, 3f, i == 0 ? 20f : -20f);
                // Each gun gets its owning ship right after it is added.
                gun.AddComponent<Wars_NavalGun>().shipValue = ship;
            }
            return ship;
        }

        /// <summary>The battle screen: the panels UIManager finds, the map (a marker kept over each ship
        /// through the map's camera, which looks down on the sea) and its button, the steering wheel, the
        /// camera's scope, ruler and spectating buttons, and the keyboard shortcuts.</summary>
        internal static void BuildBattleUI()
        {
            // The battle UI root stays inactive until every panel below is linked.
            GameObject root = UI("UIManager", null, false, typeof(Canvas));
            root.AddComponent<UIManager>();
            Transform r = root.transform;

            GameObject targeting = UI("TargetingSystem", r, true);
            // The AutoAim button hangs directly under the root, not under TargetingSystem.
            targeting.AddComponent<TargetingSystem>().m_AutoAimBtn = Button("AutoAim", r, "Auto aim");

            MinimapPanel minimap = UI("MinimapPanel", r, false).AddComponent<MinimapPanel>();
            Label("Title", minimap.transform, "Map");
            // SMSPanel2 is added while its object is inactive, so the Chat label exists before the
            // next line finds the panel by name and shows it.
            Label("Chat", UI("SMSPanelForBattle2", r, false, typeof(SMSPanel2)).transform, "Chat");
            r.Find("SMSPanelForBattle2").gameObject.SetActive(true);
            SendMsgPanel2 send = UI("SendMsgPanel2", r, false).AddComponent<SendMsgPanel2>();
            Input("Message", send.transform);
            Label("Capture", UI("CapturePointStatePanel", r, true, typeof(CapturePointStatePanel)).transform, "Capture points");

            BattleAircraftPanel aircraft = UI("BattleAircraftPanel", r, false).AddComponent<BattleAircraftPanel>();
            aircraft.m_CenterObj = UI("Center", aircraft.transform, false);
            aircraft.m_PlaneMapObj = Label("PlaneMap", aircraft.transform, "Plane map");
            aircraft.m_PlaneMapObj.SetActive(false);

            GameObject ctrl = UI("CtrlUI", r, true);
            GameObject aimer = Label("GunAimer", r, "+");
            GameObject turning = UI("TurningIndicator", r, true);
            GameObject speed = UI("SpeedControl", r, true);
            GameObject crosshair = UI("Crosshair_Main", r, true);
            GameObject flash = UI("FlashRed", r, false);
            GameObject mask = UI("BattleMapMask", r, true);

            // Index 0, 1 and 2 are the three steering schemes, all hidden at first.
            GameObject[] schemes = { UI("ShipOperateType0", r, false), UI("ShipOperateType1", r, false), UI("ShipOperateType2", r, false) };
            ShipOperateType2 wheel = schemes[2].AddComponent<ShipOperateType2>();
            RectTransform drag = (RectTransform)UI("DragRegion", schemes[2].transform, true, typeof(Image)).transform;
            // The drag region is 200 by 200 units.
            drag.sizeDelta = new Vector2(200f, 200f);
            Label("Text", drag, "Wheel: drag to steer");
            // The wheel's transforms are non-public fields, so they are set by reflection with
            // their exact names.
            SetField(wheel, "m_DragRegionTrans", drag);
            SetField(wheel, "m_ImageTrans", UI("Wheel", schemes[2].transform, true, typeof(Image)).transform);
            SetField(wheel, "m_BlueImageTrans", UI("CameraHeading", schemes[2].transform, true, typeof(Image)).transform);
            SetField(wheel, "m_ShipImageTrans", UI("ShipHeading", schemes[2].transform, true, typeof(Image)).transform);
            // The saved operate type, cast to int, picks the scheme to show; only 0, 1 or 2 are
            // valid, and any other value throws IndexOutOfRangeException. Example: 2 shows the
            // wheel.
            schemes[(int)Singleton<CommonFunc>.Instance.GetCurShipOperateType()].SetActive(true);

            BattleSettingPanel setting = UI("BattleSettingPanel", r, false).AddComponent<BattleSettingPanel>();
            // The buttons follow the same order as the schemes, so button i matches
            // m_OperateTypeObjs[i].
            setting.m_OperateTypeBtns = new[] { Button("SpeedBar", setting.transform, "Speed bar"), Button("RockingBar", setting.transform, "Rocking bar"), Button("Wheel", setting.transform, "Wheel") };
            setting.m_OperateTypeObjs = schemes;
            setting.gameObject.SetActive(true);

            // The map button stays inactive while the objects it hides and shows are handed over.
            MapOpenBtnCtrl map = Button("MapBtn", r, "Map").AddComponent<MapOpenBtnCtrl>();
            map.gameObject.SetActive(false);
            map.backPrmopt = Label("Back", map.transform, "Back to battle");
            map.CtrlUI = ctrl;
            map.GunAimer = aimer;
            map.ShipOperateType0 = schemes[0];
            map.ShipOperateType1 = schemes[1];
            map.ShipOperateType2 = schemes[2];
            map.TurningIndicator = turning;
            map.SpeedControl = speed;
            map.Crosshair_Main = crosshair;
            map.TargetingSystem = targeting;
            map.FlashRed = flash;
            map.BattleMapMask = mask;
            map.gameObject.SetActive(true);

            // The scope group starts hidden, holding the reticle and both directors.
            GameObject zoomGroup = UI("Scope", ctrl.transform, false, typeof(CanvasGroup));
            RectTransform zoomer = (RectTransform)UI("Reticle", zoomGroup.transform, true, typeof(Image)).transform;
            GameObject directors = UI("Directors", zoomGroup.transform, true);
            RectTransform director = (RectTransform)UI("Director", directors.transform, true, typeof(Image)).transform;
            RectTransform shipDirector = (RectTransform)UI("ShipDirector", directors.transform, true, typeof(Image)).transform;
            Button("ScopeBtn", ctrl.transform, "Scope").AddComponent<TelescopeControl>();
            Text range = Value("RangeText", ctrl.transform);
            // The range text starts hidden, and so does the CutShip row with its ship name and
            // arrows.
            range.gameObject.SetActive(false);
            GameObject cutShip = UI("CutShip", ctrl.transform, false);
            Text shipName = Value("ShipName", cutShip.transform);
            Image left = Button("Left", cutShip.transform, "<").GetComponent<Image>();
            Image right = Button("Right", cutShip.transform, ">").GetComponent<Image>();

            // The ruler stays inactive until it and the battle camera are linked to each other.
            RulerControl ruler = UI("Ruler", ctrl.transform, false).AddComponent<RulerControl>();
            ruler.m_ClickRegionObj = UI("ClickRegion", ruler.transform, true, typeof(Image));
            ruler.m_PosRectTrans = (RectTransform)UI("Marker", ruler.transform, true, typeof(Image)).transform;
            ruler.m_CurValueText = Value("Value", ruler.transform);

            ArmorSystem armor = UI("ArmorSystem", ctrl.transform, false).AddComponent<ArmorSystem>();
            armor.m_ShipNameText = Value("Ship", armor.transform);
            armor.gameObject.SetActive(true);

            // The key handler stays inactive while filled, and all four shortcut labels start
            // hidden.
            BattlePCKeyEventHandler keys = UI("PCKeys", r, false).AddComponent<BattlePCKeyEventHandler>();
            keys.m_ShipOperateType2Obj = schemes[2];
            keys.m_KeyLabelObjList = new[]
            {
                Label("KeyMap", keys.transform, "M: map"), Label("KeyRudder", keys.transform, "Q/E: rudder, A/D: steer, W/S: speed"),
                Label("KeyChat", keys.transform, "Y: chat"), Label("KeySpectate", keys.transform, "[ ]: spectate"),
            };
            foreach (GameObject label in keys.m_KeyLabelObjList)
            {
                label.SetActive(false);
            }
            keys.gameObject.SetActive(true);

            BattleCamera camera = UI("BattleCamera", r, false).AddComponent<BattleCamera>();
            camera.CurrentShipname = shipName;
            camera.CutShipLeftBtn = left;
            camera.CutShipRightBtn = right;
            // ZoomGroup and Zoomers are one-element arrays holding the single scope group and
            // reticle.
            camera.ZoomGroup = new[] { zoomGroup.GetComponent<CanvasGroup>() };
            camera.Zoomers = new[] { zoomer };
            camera.Director = director;
            camera.ShipDirector = shipDirector;
            camera.RangeText = range;
            camera.ruler = ruler;
            // The two-way link is set before either object activates, so neither Awake sees a null
            // partner.
            ruler.m_BattleCam = camera;
            camera.gameObject.SetActive(true);
            ruler.gameObject.SetActive(true);

            // The root is activated before the map camera and the markers are created.
            root.SetActive(true);
            Camera mapCamera = new GameObject("MapCamera").AddComponent<Camera>();
            mapCamera.orthographic = true;
            // orthographicSize is half the view height, so 2000 covers 4000 units along z, from
            // -1000 to 3000, centred on z 1000. The camera sits at y 1000 with a 90-degree pitch,
            // looking straight down; the view's width depends on the aspect ratio.
            mapCamera.orthographicSize = 2000f;
            mapCamera.transform.position = new Vector3(0f, 1000f, 1000f);
            mapCamera.transform.eulerAngles = new Vector3(90f, 0f, 0f);
            // FindObjectsOfType returns only active objects; BuildBattleShips has already
            // activated every ship, so each one is registered as lockable and gets a marker.
            foreach (Wars_ShipLocalValue ship in UnityEngine.Object.FindObjectsOfType<Wars_ShipLocalValue>())
            {
                TargetingSystem.RegistLockableTarget(ship);
                // Each marker is a hidden object under the minimap, named after its ship, and is
                // given the ship and the map camera.
                UI(ship.name, minimap.transform, false).AddComponent<MiniPromptSelfCtrl>().SetMapPrompt(ship.gameObject, mapCamera);
            }
        }
    }
}

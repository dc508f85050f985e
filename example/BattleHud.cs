/*
 * Builds the battle HUD's components onto objects under the UI root, wiring each component's
 * fields to freshly made child UI elements. Build first assigns gun set 1 to the player's second
 * gun, then builds the chat, the timers, the weapon buttons, the kill feed and the officer feed.
 * The chat and weapon builders look up existing children of the root by name
 * ("SMSPanelForBattle2", "SendMsgPanel2", "CtrlUI"), so those must exist beforehand. Most panels
 * are created inactive, filled in and only then activated, so their fields are set before they
 * wake.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The battle screen's HUD, as the scene holds it: the chat (open button, panel with channel tabs,
    /// lines and bottom bar), the battle's remaining time, the revive countdown, the weapon buttons
    /// with the ammo button, and the kill feed with the hit, fire and flooding alerts.
    /// </summary>
    public static class BattleHud
    {
        /// <summary>Call once the battle UI and the player's ship are built: the ship's second gun fires
        /// with gun set 1, and the weapon buttons are built from its sets.</summary>
        public static void Build(Wars_ShipLocalValue ship, Transform uiRoot)
        {
            // The gun array includes inactive children. The ship must have at least two guns,
            // otherwise indexing [1] throws before any UI is built.
            ship.GetComponentsInChildren<Wars_NavalGun>(true)[1].gunSetIndex = 1;
            BuildChat(uiRoot);
            BuildTimers(uiRoot);
            BuildWeapons(uiRoot);
            BuildKillFeed(uiRoot);
            BuildOfficerFeed(uiRoot);
        }

        private static List<Sprite> Sprites(string name, int count)
        {
            // Loads sprites named name0 up to name(count-1) under "UI/", kept in index order.
            return Enumerable.Range(0, count).Select(i => Resources.Load<Sprite>("UI/" + name + i)).ToList();
        }

        private static void BuildChat(Transform r)
        {
            // This lookup assumes "SMSPanelForBattle2" exists under the root.
            Transform sms = r.Find("SMSPanelForBattle2");
            BattleChatPanelManager manager = Scenes.UI("ChatBtn", sms, false).AddComponent<BattleChatPanelManager>();
            Scenes.Label("Text", manager.transform, "Chat");
            // The button itself serves as OpenChatBtn; it is activated only after its label is
            // added.
            manager.OpenChatBtn = manager.gameObject;
            manager.gameObject.SetActive(true);

            GameObject panel = r.Find("SendMsgPanel2").gameObject;
            // The send panel is shown while the chat is built, so the chat wakes on activation at
            // the end; afterwards the panel is hidden again.
            panel.SetActive(true);
            Transform p = panel.transform;
            ChatPanel chat = Scenes.UI("Chat", p, false).AddComponent<ChatPanel>();
            // The tips label is parented to the chat button, not the chat panel, and starts
            // hidden.
            chat.Tips = Scenes.Label("Tips", manager.transform, "");
            chat.Tips.SetActive(false);
            chat.m_TipsText = chat.Tips.GetComponent<Text>();
            int[] groupNames = { 5501, 5732, 5502, 5503, 5504, 5505 };
            Transform groups = Scenes.UI("Groups", chat.transform, true).transform;
            // Each group button takes both its object name and its caption from the string table
            // entry for its id, in array order.
            chat.m_GroupBtns = groupNames.Select(id => Scenes.Button(Wars_Values.stringsDic[id], groups, Wars_Values.stringsDic[id])).ToArray();
            chat.m_CloseBtn = Scenes.Button("Close", chat.transform, "Close");
            chat.m_Content = Scenes.UI("Lines", chat.transform, true).transform;

            // The row templates sit under an inactive container, so they never show themselves and
            // serve only as originals.
            Transform prototypes = Scenes.UI("Rows", p, false).transform;
            chat.m_InfoRowPrototype = Scenes.UI("Line", prototypes, true, typeof(Text)).AddComponent<BattleInfoCtrl>();
            chat.m_InfoRowPrototype.text = chat.m_InfoRowPrototype.GetComponent<Text>();
            AdminInfoCtrl admin = Scenes.UI("AdminLine", prototypes, true, typeof(LayoutElement)).AddComponent<AdminInfoCtrl>();
            ((RectTransform)admin.transform).sizeDelta = new Vector2(300f, 20f);
            admin.adminInfo_LayOutElement = admin.GetComponent<LayoutElement>();
            admin.AdminName = Scenes.UI("Name", admin.transform, true, typeof(Text), typeof(CanvasGroup)).GetComponent<Text>();
            admin.AdminName.rectTransform.sizeDelta = new Vector2(60f, 20f);
            admin.AdminMessage = Scenes.UI("Message", admin.transform, true, typeof(Text), typeof(CanvasGroup)).GetComponent<Text>();
            chat.m_AdminRowPrototype = admin;

            BottomCtrl bottom = Scenes.UI("Bottom", chat.transform, false).AddComponent<BottomCtrl>();
            Transform b = bottom.transform;
            bottom.ChannelType = Scenes.Value("Channel", b);
            bottom.PlayerName = Scenes.Label("PlayerName", b, "(pick a player)").GetComponent<Text>();
            bottom.InputField_Private = Scenes.Input("PrivateInput", b);
            // The private-message input starts hidden; the general input is the one shown at
            // first.
            bottom.InputField_Private.gameObject.SetActive(false);
            bottom.InputField_Other = Scenes.Input("Input", b);
            bottom.SendBut = Scenes.UI("Send", b, true, typeof(Image));
            // The send button carries two labels, one for sending to all and one for the other
            // channels.
            Scenes.Label("World", bottom.SendBut.transform, "Send to all");
            Scenes.Label("Other", bottom.SendBut.transform, "Send");
            InputPlayerNamePanel names = Scenes.UI("InputPlayerName", b, false).AddComponent<InputPlayerNamePanel>();
            names.m_NameInput = Scenes.Input("Name", names.transform);
            names.m_OkBtn = Scenes.Button("Ok", names.transform, "OK");
            // The name panel writes into the same Text that the bottom bar shows as PlayerName.
            names.m_PlayerName = bottom.PlayerName;
            bottom.inputPlayerNamePanel = names;
            bottom.gameObject.SetActive(true);
            chat.m_Bottom = bottom;
            chat.gameObject.SetActive(true);
            // Hiding the panel comes last, after the chat and the bottom bar have been activated
            // under it.
            panel.SetActive(false);
        }

        private static void BuildTimers(Transform r)
        {
            BattleRemainTime remain = Scenes.UI("BattleRemainTime", r, false).AddComponent<BattleRemainTime>();
            remain.m_TimeText = Scenes.Value("Time", remain.transform);
            remain.gameObject.SetActive(true);

            // The revive panel is left inactive after it is built.
            ReviveTimePanel revive = Scenes.UI("ReviveTimePanel", r, false).AddComponent<ReviveTimePanel>();
            Transform v = revive.transform;
            revive.Bg = Scenes.UI("Bg", v, false, typeof(Image));
            revive.ClockBg1 = Scenes.Label("ClockBg1", v, "Back to sea in");
            Image clock = Scenes.UI("Clock", revive.ClockBg1.transform, true, typeof(Image)).GetComponent<Image>();
            clock.sprite = Resources.Load<Sprite>("UI/Clock");
            // The clock image flashes through FlashUI, which targets the clock itself.
            clock.gameObject.AddComponent<FlashUI>().TargetImage = clock;
            revive.ClockBg2 = Scenes.Label("ClockBg2", v, "Deploy in");
            revive.ReviveTimeText = Scenes.Value("Label", v);
            revive.DigitTens = Scenes.UI("Tens", v, true, typeof(Image)).GetComponent<Image>();
            revive.DigitOnes = Scenes.UI("Ones", v, true, typeof(Image)).GetComponent<Image>();
            // Ten sprites, Number0 to Number9, are loaded for the tens and ones digit images.
            revive.NumberList = Sprites("Number", 10);
            revive.slider = Scenes.UI("Progress", v, false).AddComponent<Slider>();
            revive.DeployBtn = Scenes.Button("Deploy", v, "Deploy");
        }

        private static void BuildWeapons(Transform r)
        {
            BattleWeaponIcon icon = Scenes.UI("WeaponIcon", r, true).AddComponent<BattleWeaponIcon>();
            icon.m_WeaponButton = Scenes.UI("Main", icon.transform, true, typeof(Image), typeof(Button));
            // The list of weapon buttons starts hidden. WeaponButtonNames on it renames the
            // buttons that appear under it.
            icon.m_WeaponBtnsParent = Scenes.UI("List", icon.transform, false);
            icon.m_WeaponBtnsParent.AddComponent<WeaponButtonNames>();
            // The button template sits under an inactive "Prefabs" container, so it stays hidden.
            icon.m_WeaponBtnPrefab = Scenes.UI("WeaponBtn", Scenes.UI("Prefabs", icon.transform, false).transform, true, typeof(Image));
            icon.m_CurWeapon = Scenes.UI("Current", icon.transform, true, typeof(Image)).GetComponent<Image>();
            // Each of the three sprite sets has three entries, loaded in index order.
            icon.m_WeaponIconSprites = Sprites("Weapon", 3).ToArray();
            icon.m_WeaponIconOnSprites = Sprites("WeaponOn", 3).ToArray();
            icon.m_AttackWeaponIconList = Sprites("Attack", 3).ToArray();
            icon.SelectWeaponOpenPic = Resources.Load<Sprite>("UI/WeaponsOpen");
            icon.SelectWeaponClosePic = Resources.Load<Sprite>("UI/WeaponsClose");
            // This assumes a "CtrlUI" child exists under the root; the control is linked to the
            // icon built above.
            WeaponControl control = r.Find("CtrlUI").gameObject.AddComponent<WeaponControl>();
            control.m_WeaponIcon = icon;

            ChangeBulletType ammo = Scenes.UI("Ammo", r, false).AddComponent<ChangeBulletType>();
            ammo.m_Btn = Scenes.Button("AmmoBtn", ammo.transform, "Switch ammo");
            ammo.gameObject.SetActive(true);
        }

        /// <summary>A kill-feed row: the line, the icon and, for a counting row, its two digits.</summary>
        private static KillMessageSlot Slot(string name, Transform parent, string text)
        {
            // The row is created inactive with a CanvasGroup.
            KillMessageSlot slot = Scenes.UI(name, parent, false, typeof(CanvasGroup)).AddComponent<KillMessageSlot>();
            Transform s = slot.transform;
            // Private fields are filled by name with Scenes.SetField, so they must keep the names
            // "_canvasGroup" and "_digitSpriteList".
            Scenes.SetField(slot, "_canvasGroup", slot.GetComponent<CanvasGroup>());
            slot.Message = Scenes.Label("Text", s, text).GetComponent<Text>();
            slot.MessageRTrans = slot.Message.rectTransform;
            slot.Icon = Scenes.UI("Icon", s, false, typeof(RawImage)).GetComponent<RawImage>();
            slot.IconTrans = slot.Icon.rectTransform;
            slot.CountIconTens = Scenes.UI("Tens", s, false, typeof(Image)).GetComponent<Image>();
            slot.CountIconDigits = Scenes.UI("Ones", s, false, typeof(Image)).GetComponent<Image>();
            slot.AniController = slot.gameObject.AddComponent<Animator>();
            // Ten digit sprites, Digit0 to Digit9, back the tens and ones images of a counting
            // row.
            Scenes.SetField(slot, "_digitSpriteList", Sprites("Digit", 10));
            AnimatorRePlaySetting replay = Scenes.UI("Anim", s, false, typeof(Animator)).AddComponent<AnimatorRePlaySetting>();
            replay.animator = replay.GetComponent<Animator>();
            // The replay animator gets two clips, in the order HitShell then HitPlane.
            replay.AnimationList = new List<AnimationClip> { Resources.Load<AnimationClip>("Anim/HitShell"), Resources.Load<AnimationClip>("Anim/HitPlane") };
            slot.AnimatorIcon = replay;
            return slot;
        }

        private static void BuildKillFeed(Transform r)
        {
            KillMessage feed = Scenes.UI("KillMessage", r, false).AddComponent<KillMessage>();
            Transform k = feed.transform;
            feed.GridRoot = Scenes.UI("Grid", k, true);
            // Five rows, Line0 to Line4, are built under the grid, all starting with empty text.
            feed.MessageList = Enumerable.Range(0, 5).Select(i => Slot("Line" + i, feed.GridRoot.transform, "")).ToList();
            feed.Enemy = new Color(1f, 0.3f, 0.3f, 1f);
            feed.Friend = Color.green;
            // The four alert rows are placed directly under the feed, outside the grid.
            feed.HitMessage = Slot("Hits", k, "Hits");
            feed.HitPlaneMessage = Slot("PlaneHits", k, "Aircraft hits");
            feed.OnFireMessage = Slot("OnFire", k, "Fire on board!");
            feed.FloodingMessage = Slot("Flooding", k, "Flooding!");
            feed.KillPromptObj = Scenes.Label("KillPrompt", k, "Kill!");
            feed.KillPromptObj.SetActive(false);
            feed.KillPromptObj.AddComponent<Animator>();
            // KillPromptLength is 2. The prompt starts hidden and gets an Animator with no
            // controller.
            feed.KillPromptLength = 2f;
            feed.gameObject.SetActive(true);
        }

        /// <summary>The officer-down icons: the rows show under the grid, cloned from its hidden row.</summary>
        private static void BuildOfficerFeed(Transform r)
        {
            KillOfficerMessage feed = Scenes.UI("KillOfficerMessage", r, false).AddComponent<KillOfficerMessage>();
            // The row template is inactive under an active grid.
            KillOfficerMessageSlot slot = Scenes.UI("Row", Scenes.UI("Grid", feed.transform, true).transform, false, typeof(CanvasGroup)).AddComponent<KillOfficerMessageSlot>();
            Scenes.SetField(slot, "_canvasGroup", slot.GetComponent<CanvasGroup>());
            slot.Icon = Scenes.Card("Officer", slot.transform);
            slot.Message = Scenes.Value("Text", slot.transform);
            feed.MessagePrototype = slot;
            feed.gameObject.SetActive(true);
        }

        /// <summary>The host's part: names each weapon button the game makes by its gun set
        /// ("Weapon1"), so a player can click the one meant.</summary>
        private class WeaponButtonNames : MonoBehaviour
        {
            /// <summary>
            /// This runs every frame, so buttons added later are also renamed. A button whose
            /// context value is 1 becomes "Weapon1".
            /// </summary>
            private void LateUpdate()
            {
                foreach (Transform button in transform)
                {
                    button.name = "Weapon" + UIContext.Get<int>(button.gameObject);
                }
            }
        }
    }
}

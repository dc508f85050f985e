/*
 * Builds the battle's scoreboard and result screen at runtime. A Wars_SceneManage object is
 * created first, then an inactive root-level holder whose row and tile templates are built through
 * static helpers. The helpers share the s_Prefabs field, which Build sets before any of them runs,
 * because Images always parents its icons there. The scoreboard button and panel, the tip panel's
 * icon and the result panel are all wired to new child elements of the UI root. The result panel
 * is activated once and then hidden.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The battle scene's scoreboard and result screen, as the scene holds them: the map's capture
    /// points, the scoreboard button and panel (opened by the button or Tab), and the result panel
    /// the server's battle end shows, with their row, reward and officer prefabs.
    /// </summary>
    public static class BattleResults
    {
        /// <summary>Call once the battle UI (UIManager, the tooltip) is built.</summary>
        public static void Build(Transform uiRoot)
        {
            // Wars_SceneManage is added to a new root-level object, before any of the panels are
            // built.
            new GameObject("SceneManage").AddComponent<Wars_SceneManage>();
            // The holder has no parent and is inactive. It is stored in s_Prefabs in this same
            // line, because Images reads the field when the rows below are built.
            Transform prefabs = s_Prefabs = Scenes.UI("ResultPrefabs", null, false).transform;
            // The ship-type sprites are kept in a fixed order, destroyer then cruiser, and each
            // image list built from them follows that order.
            Sprite[] shipTypes = { Sprite("ShipType_Destroyer"), Sprite("ShipType_Cruiser") };

            Scenes.Button("Statistics", uiRoot, "Scoreboard (Tab)").AddComponent<BattleStatisticsBtn>();
            BattleStatisticsPanel board = Scenes.UI("BattleStatisticsPanel", uiRoot, false).AddComponent<BattleStatisticsPanel>();
            board.m_OtherClickBK = Scenes.Button("Close", board.transform, "Close");
            board.m_GridTrans = Scenes.UI("Grid", board.transform, true).transform;
            // There are two condition texts, each inside its own inactive container.
            board.m_ConditionTextList = new Text[2];
            for (int i = 0; i < 2; i++)
            {
                board.m_ConditionTextList[i] = Scenes.Value("Text", Scenes.UI("Condition" + i, board.transform, false).transform);
            }
            board.pointsDetail = Scenes.Label("PointsDetail", board.transform, "Capture points: hold them to win");
            board.m_ItemPrefab = StatisticsRow(prefabs, shipTypes);

            // This assumes UIManager.ins already knows a "TipPanel" component and that the root
            // has a "TipPanel" child.
            UIManager.ins.GetCompByName<TipPanel>("TipPanel").m_Icon = Scenes.UI("Icon", uiRoot.Find("TipPanel"), true, typeof(RawImage)).GetComponent<RawImage>();

            BattleResultPanel result = Scenes.UI("BattleResultPanel", uiRoot, false).AddComponent<BattleResultPanel>();
            Transform r = result.transform;
            result.m_TitleText = Scenes.Value("Title", r);
            result.m_MemberGrid = Scenes.UI("Members", r, true).transform;
            result.m_GoodsGrid = Scenes.UI("Rewards", r, true).transform;
            result.m_OfficerGrid = Scenes.UI("Officers", r, true).transform;
            // Each template is built under the holder.
            result.m_MemberItemPrefab = ResultRow(prefabs, shipTypes);
            result.m_GoodsItemPrefab = RewardTile(prefabs);
            result.m_OfficerItemPrefab = OfficerTile(prefabs);
            GameObject halfBody = Scenes.UI("OfficerPic", r, false, typeof(Image));
            result.m_OfficerHalfBodyPic = halfBody.AddComponent<OfficerIcon>();
            result.m_OfficerHalfBodyPic.m_Icon = halfBody.AddComponent<RawImage>();
            result.m_OfficerHalfBodyPic.m_NameText = Scenes.Value("Name", halfBody.transform);
            result.m_OfficerHalfBodyPic.m_LvText = Scenes.Value("Lv", halfBody.transform);
            result.m_OfficerHalfBodyPic.m_SelectedObj = Scenes.UI("Selected", halfBody.transform, false);
            result.m_CloseBtn = Scenes.Button("Close", r, "Back to the lobby");
            // Woken once so that it hears the battle's end while hidden.
            result.gameObject.SetActive(true);
            // Visibility goes through SetVisible rather than by deactivating the object.
            result.SetVisible(false);
        }

        /// <summary>
        /// Set only by Build; Images reads it.
        /// </summary>
        private static Transform s_Prefabs;

        private static Sprite Sprite(string name)
        {
            return Resources.Load<Sprite>("UI/" + name);
        }

        private static Image[] Images(Sprite[] sprites)
        {
            // Makes one active Image per sprite, named after that sprite and parented to s_Prefabs
            // rather than to the row. Every call adds a new set of images.
            return System.Array.ConvertAll(sprites, s =>
            {
                Image image = Icon(s.name, s_Prefabs);
                image.sprite = s;
                return image;
            });
        }

        private static Image Icon(string name, Transform parent)
        {
            return Scenes.UI(name, parent, true, typeof(Image)).GetComponent<Image>();
        }

        /// <summary>A scoreboard row: own-team player on the left, enemy on the right.</summary>
        private static GameObject StatisticsRow(Transform prefabs, Sprite[] shipTypes)
        {
            GameObject row = Scenes.UI("Row", prefabs, true);
            BattleStatisticsItem item = row.AddComponent<BattleStatisticsItem>();
            // The left side shows the own-team player and the right side the enemy, each with a
            // stripe, name, ship-type icon, ship name and kills.
            item.m_ShipTypesImageList = Images(shipTypes);
            item.m_LeftObj = Scenes.UI("Left", row.transform, false);
            item.m_LeftBlackBK = Scenes.UI("Stripe", item.m_LeftObj.transform, false);
            item.m_LeftPlayerName = Scenes.Value("Name", item.m_LeftObj.transform);
            item.m_LeftShipIcon = Icon("ShipType", item.m_LeftObj.transform);
            item.m_LeftShipName = Scenes.Value("Ship", item.m_LeftObj.transform);
            item.m_LeftKill = Scenes.Value("Kills", item.m_LeftObj.transform);
            item.m_RightObj = Scenes.UI("Right", row.transform, false);
            item.m_RightBlackBK = Scenes.UI("Stripe", item.m_RightObj.transform, false);
            item.m_RightPlayerName = Scenes.Value("Name", item.m_RightObj.transform);
            item.m_RightShipIcon = Icon("ShipType", item.m_RightObj.transform);
            item.m_RightShipName = Scenes.Value("Ship", item.m_RightObj.transform);
            item.m_RightKill = Scenes.Value("Kills", item.m_RightObj.transform);
            return row;
        }

        /// <summary>A result row: a placing of each team side by side.</summary>
        private static GameObject ResultRow(Transform prefabs, Sprite[] shipTypes)
        {
            GameObject row = Scenes.UI("Row", prefabs, true);
            ResultMemberItem item = row.AddComponent<ResultMemberItem>();
            item.m_ShipTypesImageList = Images(shipTypes);
            // The lists are kept in fixed order: MVP then MVP_Defeated, and 1st, 2nd, 3rd for the
            // placings.
            item.m_MvpImages = Images(new[] { Sprite("MVP"), Sprite("MVP_Defeated") });
            item.m_NumIconList = Images(new[] { Sprite("Place_1st"), Sprite("Place_2nd"), Sprite("Place_3rd") });
            item.m_CurPlayerSelectBK = Scenes.Label("Mine", row.transform, "(you)");
            // The "(you)" marker starts hidden.
            item.m_CurPlayerSelectBK.SetActive(false);
            Transform left = (item.m_LeftObj = Scenes.UI("Left", row.transform, false)).transform;
            item.m_LeftBlackBK = Scenes.UI("Stripe", left, false);
            item.m_LeftNumIcon = Icon("PlaceIcon", left);
            item.m_LeftNum = Scenes.Value("Place", left);
            item.m_LeftPlayerName = Scenes.Value("Name", left);
            item.m_LeftShipIcon = Icon("ShipType", left);
            item.m_LeftShipTypeName = Scenes.Value("Ship", left);
            item.m_LeftHurtValue = Scenes.Value("Damage", left);
            item.m_LeftKill = Scenes.Value("SunkDeaths", left);
            item.m_LeftScore = Scenes.Value("Grade", left);
            item.m_LeftMvpImage = Icon("Mvp", left);
            Transform right = (item.m_RightObj = Scenes.UI("Right", row.transform, false)).transform;
            item.m_RightBlackBK = Scenes.UI("Stripe", right, false);
            item.m_RightNumIcon = Icon("PlaceIcon", right);
            item.m_RightNum = Scenes.Value("Place", right);
            item.m_RightPlayerName = Scenes.Value("Name", right);
            item.m_RightShipIcon = Icon("ShipType", right);
            // Both sides hold the same fields in the same order; only the left field names differ
            // from the right ones here.
            item.m_RightShipTypeNme = Scenes.Value("Ship", right);
            item.m_RightHurtValue = Scenes.Value("Damage", right);
            item.m_RightKill = Scenes.Value("SunkDeaths", right);
            item.m_RightScore = Scenes.Value("Grade", right);
            item.m_RightMvpImage = Icon("Mvp", right);
            return row;
        }

        /// <summary>A reward tile: icon in a frame, the amount or the officer's stars.</summary>
        private static GameObject RewardTile(Transform prefabs)
        {
            // The reward tile starts inactive, unlike the other templates, which are built active.
            GameObject tile = Scenes.UI("Reward", prefabs, false);
            BattleResultGoodsItem item = tile.AddComponent<BattleResultGoodsItem>();
            item.m_KuangImage = Icon("Frame", tile.transform);
            item.m_KuangNormalSprite = Sprite("Frame_Normal");
            item.m_KuangStarSprite = Sprite("Frame_Star");
            // The icon is a child of the frame, so it follows the frame's position.
            item.m_Icon = Scenes.UI("Icon", item.m_KuangImage.transform, true, typeof(RawImage)).GetComponent<RawImage>();
            item.m_IconTrans = (RectTransform)item.m_Icon.transform;
            item.m_AmountObj = Scenes.UI("Amount", tile.transform, false);
            item.m_AmountValueText = Scenes.Value("Value", item.m_AmountObj.transform);
            item.m_StarGridObj = Scenes.UI("Stars", tile.transform, false);
            // Exactly five star images are built, Star0 to Star4, and five colors are given below.
            item.m_StarImages = new Image[5];
            for (int i = 0; i < 5; i++)
            {
                item.m_StarImages[i] = Icon("Star" + i, item.m_StarGridObj.transform);
            }
            item.m_BrightStar = Sprite("Star_Bright");
            item.m_GrayStar = Sprite("Star_Gray");
            item.m_StarColors = new[] { Color.white, Color.green, new Color(0.2f, 0.4f, 1f), new Color(0.6f, 0.2f, 0.8f), Color.yellow };
            return tile;
        }

        /// <summary>An officer after the battle: level, exp bar, skillful bar and stars.</summary>
        private static GameObject OfficerTile(Transform prefabs)
        {
            GameObject tile = Scenes.UI("Officer", prefabs, true);
            ResultOfficerItem item = tile.AddComponent<ResultOfficerItem>();
            item.m_KuangImage = Icon("Frame", tile.transform);
            item.m_Icon = Scenes.UI("Icon", tile.transform, true, typeof(RawImage)).GetComponent<RawImage>();
            item.m_LevelText = Scenes.Value("Level", tile.transform);
            item.m_StarImages = new Image[5];
            for (int i = 0; i < 5; i++)
            {
                item.m_StarImages[i] = Icon("Star" + i, tile.transform);
            }
            item.m_ExpPercentImage = Icon("ExpBar", tile.transform);
            // A Filled image draws only part of itself according to its fill amount, so this bar
            // can show the exp percentage; the skillful bar works the same way.
            item.m_ExpPercentImage.type = Image.Type.Filled;
            item.m_ExpText = Scenes.Value("Exp", tile.transform);
            item.m_SkillPercentImage = Icon("SkillfulBar", tile.transform);
            item.m_SkillPercentImage.type = Image.Type.Filled;
            item.m_SkillText = Scenes.Value("Skillful", tile.transform);
            item.m_BrightStar = Sprite("Star_Bright");
            item.m_GrayStar = Sprite("Star_Gray");
            // There are five rank colors, the same five as the reward tile's star colors.
            item.m_RankColors = new[] { Color.white, Color.green, new Color(0.2f, 0.4f, 1f), new Color(0.6f, 0.2f, 0.8f), Color.yellow };
            return tile;
        }
    }
}

using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The battle scene's skill part, as the scene holds it: the skill types registered with the
    /// skill system, the prefabs the skill code loads, the tooltip, and under the battle UI the
    /// skill bar with one icon per skill of the player's ship.
    /// </summary>
    public static class BattleSkills
    {
        /// <summary>The skills the example's ship carries, on the keys Z, X, C and V: rapid reload,
        /// smoke screen, accelerated loading and the torpedo watch.</summary>
        public static readonly int[] ShipSkills = { 104, 105, 113, 115 };

        /// <summary>Call once the battle UI (UIManager, message box, toast) and the player's ship are
        /// built and NFLSceneManager.player / observer are set.</summary>
        public static BattleSkillPanel Build(Wars_ShipLocalValue ship, Transform uiRoot, params int[] skillIDs)
        {
            SkillSystem.Ins.RegisterSkillType();
            // Prefabs are kept under an inactive holder: their copies wake when they are made.
            Transform prefabs = Scenes.UI("SkillPrefabs", null, false).transform;
            Resources.Add("Prefabs/SkillPrefab/SkillIcon", IconPrefab(prefabs));
            Resources.Add("Prefabs/SkillPrefab/PullSmoke", SmokePrefab(prefabs));
            Resources.Add("Prefabs/SkillPrefab/GuidProcess", GuidProcessPrefab(prefabs));

            if (uiRoot.Find("SendMsgPanel2") == null)
            {
                Scenes.UI("SendMsgPanel2", uiRoot, false).AddComponent<SendMsgPanel2>();
            }
            TipPanel tip = Scenes.UI("TipPanel", uiRoot, true).AddComponent<TipPanel>();
            tip.m_NameText = Scenes.Value("Name", tip.transform);
            tip.m_DescText = Scenes.Value("Desc", tip.transform);
            tip.SetVisible(false);

            BattleSkillPanel panel = Scenes.UI("Skills", uiRoot, true).AddComponent<BattleSkillPanel>();
            panel.InitSkills(ship.seatID, skillIDs);
            // The icons' art is blank: each is named by its picture so the screen tells them apart.
            foreach (SkillIcon icon in panel.GetComponentsInChildren<SkillIcon>())
            {
                icon.name = icon.Skill.Icon;
            }
            return panel;
        }

        /// <summary>A skill button: the icon, the cooldown fill over it and the seconds left.</summary>
        private static GameObject IconPrefab(Transform holder)
        {
            GameObject prefab = Scenes.UI("SkillIcon", holder, true, typeof(Image));
            SkillIcon icon = prefab.AddComponent<SkillIcon>();
            icon.Icon = Scenes.UI("Icon", prefab.transform, true, typeof(RawImage)).GetComponent<RawImage>();
            icon.TimeLeftBg = Scenes.UI("TimeLeftBg", prefab.transform, true, typeof(Image)).GetComponent<Image>();
            icon.TimeLeftBg.type = Image.Type.Filled;
            icon.CDTime = Scenes.Value("CDTime", prefab.transform);
            return prefab;
        }

        /// <summary>The smoke screen: its particles (blank art) under a PullSmoke.</summary>
        private static GameObject SmokePrefab(Transform holder)
        {
            GameObject prefab = new GameObject("PullSmoke");
            prefab.transform.SetParent(holder, false);
            GameObject particles = new GameObject("Smoke", typeof(ParticleSystem), typeof(Renderer));
            particles.transform.SetParent(prefab.transform, false);
            particles.GetComponent<Renderer>().localBounds = new Bounds(Vector3.zero, new Vector3(60f, 8f, 40f));
            prefab.AddComponent<PullSmoke>().Partical = particles.GetComponent<ParticleSystem>();
            return prefab;
        }
    

        /// <summary>The wind-up bar: the skill's name over a slider.</summary>
        private static GameObject GuidProcessPrefab(Transform holder)
        {
            GameObject prefab = Scenes.UI("GuidProcess", holder, true);
            SKillGuidProcess process = prefab.AddComponent<SKillGuidProcess>();
            process.Process = Scenes.UI("Process", prefab.transform, true, typeof(Slider)).GetComponent<Slider>();
            process.SkillName = Scenes.Value("SkillName", prefab.transform);
            return prefab;
        }
    }
}

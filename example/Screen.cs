/*
 * Builds a text description of what is on screen. Describe writes the scene name, then lines for
 * playing sounds, the player's ship, the battle camera, the zone border, squads, smoke, hits and
 * map markers, and then walks every active root. Walk gives each object one kind in a fixed order:
 * input, then toggle, then clickable. An object of one of these kinds ends the walk of its
 * subtree, and its texts are folded into one label. Path and Find use the same Children
 * enumeration, so a string printed by Path leads Find back to the same active object.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// What the player sees: every active text, input, toggle and clickable object, with its path.
    /// </summary>
    public static class ScreenText
    {
        /// <summary>The object's path from its root; the second and later of active siblings that share a
        /// name are told apart as Name[N] (N from 1).</summary>
        public static string Path(Transform t)
        {
            // Only active earlier siblings with the same name are counted. For example, the third
            // active sibling named Row gets n = 3 and prints Row[3], while the first stays plain
            // Row. Hiding or showing a sibling therefore shifts later indices.
            int n = Children(t.parent).TakeWhile(s => s != t).Count(s => s.name == t.name) + 1;
            string name = n > 1 ? t.name + "[" + n + "]" : t.name;
            // Recursion climbs to the root, so a root gets no leading slash and a nested object
            // reads Root/Child[2]/Leaf.
            return t.parent == null ? name : Path(t.parent) + "/" + name;
        }

        /// <summary>The active object at a path as Path prints it, or null.</summary>
        public static GameObject Find(string path)
        {
            // Starting from null makes the first part match among the active roots, as
            // Children(null) yields them.
            Transform found = null;
            foreach (string part in path.Split('/'))
            {
                // A part ending in bracketed digits picks the Nth same-named active sibling.
                // Row[2] gives name Row and n 2, so one match is skipped; a plain part gives n 1.
                Match indexed = Regex.Match(part, @"^(.*)\[(\d+)\]$");
                string name = indexed.Success ? indexed.Groups[1].Value : part;
                int n = indexed.Success ? int.Parse(indexed.Groups[2].Value) : 1;
                found = Children(found).Where(s => s.name == name).Skip(n - 1).FirstOrDefault();
                // Any part that matches nothing ends the search with null; no partial match is
                // returned.
                if (found == null)
                {
                    return null;
                }
            }
            // Split always yields at least one part, so found is set here.
            return found.gameObject;
        }

        /// <summary>The active children of the object, or the active roots for null.</summary>
        private static IEnumerable<Transform> Children(Transform parent)
        {
            // Cast<Transform> enumerates direct children in sibling order, the order Path counts
            // in. Inactive objects are dropped, so Path and Find never see them.
            return (parent == null ? Engine.RootObjects.Select(g => g.transform) : parent.Cast<Transform>()).Where(s => s.gameObject.activeInHierarchy);
        }

        /// <summary>
        /// Turns rich text into plain words. A hex colour tag keeps its text and appends the value,
        /// so &lt;color=#ff0000&gt;Low&lt;/color&gt; becomes Low (#ff0000). Other tags are dropped,
        /// line breaks become " | ", and null becomes an empty string.
        /// </summary>
        private static string Plain(string text)
        {
            string coloured = Regex.Replace(text ?? "", "<color=(#[0-9A-Fa-f]+)>(.*?)</color>", "$2 ($1)");
            return Regex.Replace(coloured, "<[^>]+>", "").Replace("\n", " | ");
        }

        /// <summary>
        /// The fixed sections come first, each only when its source exists, and are followed by the
        /// walk of every active root.
        /// </summary>
        public static string Describe()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("== scene " + SceneManager.GetActiveScene().name + " ==");
            // Only sources that are playing are listed, each as its audioID and volume with up to
            // two decimals, e.g. "12 0.5".
            string[] sounds = Object.FindObjectsOfType<AudioObject>().Where(a => a.IsPlaying())
                .Select(a => a.audioID + " " + a.GetComponent<AudioSource>().volume.ToString("0.##")).ToArray();
            if (sounds.Length > 0)
            {
                sb.AppendLine("(sound)  " + string.Join(", ", sounds));
            }
            // Every ship-dependent section below is skipped when there is no player ship.
            Wars_ShipLocalValue ship = NFLSceneManager.player;
            if (ship != null)
            {
                // The 3D view: the player's ship on the sea and where its guns aim.
                sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                    "(sea)    {0}: speed {1:0.0} heading {2:0} at ({3:0}, {4:0}); orders speed {5:0.00} rudder {6:0.00}; aim {7:0.00} km bearing {8:0}",
                    ship.name, ship.trueSpeed, ship.transform.eulerAngles.y, ship.transform.position.x, ship.transform.position.z,
                    ship.objectSpeed, ship.turnAngle, ship.shootAngle / Wars_Values.DistanceRate, ship.faceAngle));
            }
            // The first field says "aircraft" while the camera focuses on a plane, and otherwise
            // the camera state. A hidden cursor adds ", cursor locked".
            if (BattleCamera._ins != null && BattleCamera._ins.cam != null)
            {
                Camera cam = BattleCamera._ins.cam;
                sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                    "(camera) {0} zoom {1:0.00} fov {2:0} looking {3:0} at ({4:0}, {5:0}, {6:0}), watching {7}{8}",
                    BattleCamera._ins.CamFocus == BattleCamera.CameraFoucsingTarget.Plane ? "aircraft" : BattleCamera._ins.CurCamState.ToString(),
                    BattleCamera._ins.zoomValue, cam.fieldOfView, cam.transform.eulerAngles.y, cam.transform.position.x, cam.transform.position.y,
                    cam.transform.position.z, NFLSceneManager.observer == null ? "-" : NFLSceneManager.observer.name, Cursor.visible ? "" : ", cursor locked"));
            }
            // One identical line is written for each enabled border renderer, so two visible
            // pieces give the sentence twice.
            foreach (MeshRenderer border in Object.FindObjectsOfType<MeshRenderer>().Where(m => m.enabled && m.GetComponent<ProcessBorderVisible>() != null))
            {
                sb.AppendLine("(sea)    the safe zone's border is in sight");
            }
            if (ship != null)
            {
                // The squads in the air and on deck, and the ships the server reported hits on.
                foreach (NFL_PlaneSquad squad in ship.FlyingSquads.Where(s => s.m_CurrentMoveType != NFL_PlaneSquad.MoveType.FinishLanding))
                {
                    // Squads that have finished landing are left out; each other squad shows its
                    // move type, remaining planes and weapons, and world position.
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "(air)    squad {0}: {1}, {2} planes, {3} weapons at ({4:0}, {5:0}, {6:0})",
                        squad.sqID, squad.m_CurrentMoveType, squad.RemainPlanes, squad.RemainWeapons, squad.transform.position.x, squad.transform.position.y, squad.transform.position.z));
                }
                foreach (PullSmoke smoke in Object.FindObjectsOfType<PullSmoke>())
                {
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "(smoke)  a smoke screen at ({0:0}, {1:0})", smoke.transform.position.x, smoke.transform.position.z));
                }
                // Ships with negative HP are left out; HP 0 is still listed.
                foreach (Wars_ShipLocalValue hit in Object.FindObjectsOfType<Wars_ShipLocalValue>().Where(s => s.HP >= 0))
                {
                    sb.AppendLine("(hit)    " + hit.name + ": HP " + hit.HP + (hit.sunk ? ", sunk" : ""));
                }
            }
            foreach (MiniPromptSelfCtrl marker in Object.FindObjectsOfType<MiniPromptSelfCtrl>())
            {
                // The open map: where each ship's marker shows on it, in pixels.
                sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "(map)    {0} at {1:0} {2:0}", marker.name, marker.transform.position.x, marker.transform.position.y));
            }
            // The AudioController root and its whole subtree are never walked.
            foreach (GameObject root in Engine.RootObjects.Where(g => g.activeInHierarchy && g.name != "AudioController"))
            {
                Walk(root.transform, sb);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Prints one object and recurses. An inactive object returns at once, so its whole subtree
        /// is silent.
        /// </summary>
        private static void Walk(Transform t, StringBuilder sb)
        {
            GameObject go = t.gameObject;
            if (!go.activeInHierarchy)
            {
                return;
            }
            InputField input = go.GetComponent<InputField>();
            Toggle toggle = go.GetComponent<Toggle>();
            UGUIListener listener = go.GetComponent<UGUIListener>();
            // Any one of the three handlers is enough to count as clickable.
            bool clickable = listener != null && (listener.onClick != null || listener.onClickNoSound != null || listener.onEnter != null);
            if (input != null)
            {
                // A password field shows one asterisk per character, so "abc" appears as '***'.
                string shown = input.contentType == InputField.ContentType.Password ? new string('*', input.text.Length) : input.text;
                sb.AppendLine("[input]  " + Path(t) + " = '" + shown + "'");
                return;
            }
            if (toggle != null)
            {
                sb.AppendLine("[toggle] " + Path(t) + " " + (toggle.isOn ? "(on)" : "(off)") + " " + Label(go));
                return;
            }
            if (clickable)
            {
                bool hasText = go.GetComponentsInChildren<Text>().Length > 0;
                Image look = go.GetComponent<Image>();
                IEnumerable<string> fills = go.GetComponentsInChildren<Image>().Where(i => i.type == Image.Type.Filled && i.fillAmount > 0f)
                    .Select(i => "(fill " + i.fillAmount.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + ")");
                // A clickable with no Text below it takes its parent's texts as its label, as an
                // icon beside its caption would. Filled images with fill above zero add "(fill
                // 0.40)" and the object's own sprite adds "<name>".
                sb.AppendLine("[click]  " + Path(t) + "  " + (hasText || t.parent == null ? Label(go) : Label(t.parent.gameObject)) + string.Join("", fills.Select(f => " " + f))
                    + (look != null && look.sprite != null ? " <" + look.sprite.name + ">" : ""));
                return;
            }
            Text text = go.GetComponent<Text>();
            // Text, slider and sprite lines are not exclusive: one object may print all three
            // before its children are walked.
            if (text != null && text.text.Length > 0)
            {
                sb.AppendLine("         " + Path(t) + ": " + Plain(text.text));
            }
            Slider slider = go.GetComponent<Slider>();
            if (slider != null)
            {
                sb.AppendLine("         " + Path(t) + ": " + slider.value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
            }
            Image image = go.GetComponent<Image>();
            if (image != null && image.sprite != null)
            {
                // A blinking image tells whether it shows now.
                string blink = go.GetComponent<FlashUI>() == null ? "" : image.color.a > 0f ? " (shown)" : " (hidden)";
                sb.AppendLine("         " + Path(t) + ": <" + image.sprite.name + ">" + blink);
            }
            // The note is printed right after the Mask line, before its children.
            if (go.name == "Mask" && go.GetComponentInParent<UIMask>() != null)
            {
                sb.AppendLine("         (input blocked)");
            }
            foreach (Transform child in t)
            {
                Walk(child, sb);
            }
        }

        /// <summary>
        /// Joins the non-empty plain texts of the object and its active descendants, in hierarchy
        /// order, with spaces.
        /// </summary>
        private static string Label(GameObject go)
        {
            IEnumerable<string> texts = go.GetComponentsInChildren<Text>().Select(x => Plain(x.text)).Where(x => x.Length > 0);
            return string.Join(" ", texts);
        }
    }
}

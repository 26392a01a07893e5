/*
 * Drives the game from text commands on simulated time. Boot clears the engine, creates the first
 * objects, binds the UI and runs one frame. Each Run call then turns one line into input, a time
 * step or a screen dump. The key, hold, tap and press commands run at least one Engine.Frame, so
 * the game reacts before the next line is read. Find resolves a hierarchy path or path suffix to
 * an object, and Screen prints the visible parts of each shown page under TTUIRoot, then every
 * TextMesh.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Does the Unity host's part: makes the first scene's objects, runs frames and carries out the
    /// typed commands (wait, tap, press, key, hold, tilt, screen, quit).
    /// </summary>
    public static class Host
    {
        /// <summary>Starts the game from a clean engine, as the player's first scene does.</summary>
        public static void Boot()
        {
            // Reset comes first so that a second Boot starts from the same empty objects, time and
            // input as the first.
            Engine.Reset();
            new GameObject("UnityHandler").AddComponent<galmetra.SDK.UnityHandler>();
            new GameObject("ResourceUpdate").AddComponent<ResourceUpdateTest>();
            TUI.Page.TTUIBind.Singleton.Bind();
            // This frame gives the new behaviours their Start call before the first command is
            // read.
            Engine.Frame();
        }

        /// <summary>Carries out one command line; returns what it prints (screen) or null.</summary>
        public static string Run(string line)
        {
            // Splits into at most two words, the command and the rest, so "press Btn OK on" gives
            // "press" and "Btn OK on".
            string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # do nothing; a null result prints nothing.
            if (words.Length == 0 || words[0].StartsWith("#")) return null;
            string arg = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "wait":
                    // For example, "wait 0.5" at a FrameTime of 1/30 runs 15 frames; a number that
                    // does not parse throws out of Run.
                    Engine.Step(float.Parse(arg, CultureInfo.InvariantCulture));
                    return null;
                case "key":
                    // One frame follows the press, so the game's Update sees the key within that
                    // frame.
                    Input.PressKey(Key(arg));
                    Engine.Frame();
                    return null;
                case "hold":
                    string[] h = arg.Split(' ');
                    // "hold Space on" puts the key down; any other second word, or none, lets it
                    // up.
                    Input.SetKey(Key(h[0]), h.Length > 1 && h[1] == "on");
                    Engine.Frame();
                    return null;
                case "tap":
                    GameObject target = Find(arg);
                    // Press refuses an inactive object or one with no enabled collider, so a found
                    // but untouchable target also gives this message.
                    if (target == null || !UICamera.Press(target)) return "nothing to tap at " + arg + "\n";
                    // Press and release fall in separate frames. Release with no position comes up
                    // over the target, so the move is 0 and OnClick is sent.
                    Engine.Frame();
                    UICamera.Release(target);
                    Engine.Frame();
                    return null;
                case "press":
                    string[] p = arg.Split(' ');
                    // s is the index of the on/off word. It is the third word from the end when
                    // two coordinates follow, else the last word: in "press Pad on 100 200", s is
                    // 2, and in "press Btn OK off", s is also 2.
                    int s = p.Length >= 4 && (p[p.Length - 3] == "on" || p[p.Length - 3] == "off") ? p.Length - 3 : p.Length - 1;
                    // A position is read only when s leaves two words after it.
                    Vector2? at = s < p.Length - 1 ? new Vector2(float.Parse(p[s + 1], CultureInfo.InvariantCulture), float.Parse(p[s + 2], CultureInfo.InvariantCulture)) : (Vector2?)null;
                    // The words before s are joined again with spaces, so names that contain
                    // spaces still match; when s is 0 there is no path.
                    GameObject held = s > 0 ? Find(string.Join(" ", p, 0, s)) : null;
                    if (held == null) return "nothing to press at " + arg + "\n";
                    // Any word other than "on" releases.
                    if (p[s] == "on") UICamera.Press(held, at); else UICamera.Release(held, at);
                    Engine.Frame();
                    return null;
                case "tilt":
                    // Only x is set, and no frame runs, so the tilt takes effect in the next frame
                    // some other command runs.
                    Input.SetAcceleration(new Vector3(float.Parse(arg, CultureInfo.InvariantCulture), 0f, 0f));
                    return null;
                case "screen":
                    return Screen();
                case "quit":
                    Application.Quit();
                    return null;
                default:
                    return "unknown command: " + words[0];
            }
        }

        private static KeyCode Key(string name)
        {
            // Case is ignored; an unknown key name throws out of Run.
            return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        }

        private static string PathOf(Transform t)
        {
            // Builds "Root/Page/Child" by walking up to the top parent.
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }

        /// <summary>The active object whose hierarchy path ends with <paramref name="path"/>; one a
        /// finger can touch (with an enabled collider) first.</summary>
        public static GameObject Find(string path)
        {
            // A match needs the whole path or a suffix starting after a "/", so "Btn" matches
            // "Page/Btn" but not "Page/OkBtn".
            var found = UnityEngine.Object.FindObjectsOfType<Transform>()
                .Where(t => { string p = PathOf(t); return p == path || p.EndsWith("/" + path); })
                .Select(t => t.gameObject).ToList();
            // An object with an enabled collider wins; otherwise the first match is returned, or
            // null when nothing matches.
            return found.FirstOrDefault(g => g.GetComponent<Collider>() != null && g.GetComponent<Collider>().enabled) ?? found.FirstOrDefault();
        }

        private static bool Visible(Transform t)
        {
            // Alpha multiplies over every UIWidget up the parent chain: 0.5 below 0.01 gives
            // 0.005, which counts as hidden.
            float alpha = 1f;
            for (Transform p = t; p != null; p = p.parent)
            {
                UIWidget w = p.GetComponent<UIWidget>();
                if (w != null) alpha *= w.alpha;
                // A zero x or y scale at any level hides the object.
                if (p.localScale.x == 0f || p.localScale.y == 0f) return false;
            }
            return alpha > 0.01f;
        }

        /// <summary>What a player would see: each shown page with its labels, sprites and buttons,
        /// then the 3D text of the scene.</summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            // Without TTUIRoot, only the 3D text is printed.
            Transform root = GameObject.Find("TTUIRoot") != null ? GameObject.Find("TTUIRoot").transform : null;
            if (root != null)
                foreach (Transform page in root)
                {
                    // Inactive pages and the camera under the root are skipped.
                    if (!page.gameObject.activeInHierarchy || page.GetComponent<Camera>() != null) continue;
                    sb.AppendLine("[" + page.name.Replace("(Clone)", "") + "]");
                    foreach (Transform t in page.GetComponentsInChildren<Transform>())
                    {
                        if (t == page || !Visible(t)) continue;
                        var parts = new List<string>();
                        UILabel label = t.GetComponent<UILabel>();
                        UISprite sprite = t.GetComponent<UISprite>();
                        UIButton button = t.GetComponent<UIButton>();
                        if (label != null && label.enabled && label.text != "") parts.Add("\"" + label.text + "\"");
                        // A partly filled sprite shows its fill as a percent, so 0.456 gives
                        // "46%".
                        if (sprite != null && sprite.enabled) parts.Add("<" + sprite.spriteName + (sprite.fillAmount < 1f ? " " + Mathf.RoundToInt(sprite.fillAmount * 100f) + "%" : "") + ">");
                        if (button != null) parts.Add(button.isEnabled ? "[button]" : "[button off]");
                        // The page's path and its slash are cut off, giving a path relative to the
                        // page; objects with nothing to show print no line.
                        if (parts.Count > 0) sb.AppendLine("  " + PathOf(t).Substring(PathOf(page).Length + 1) + " " + string.Join(" ", parts));
                    }
                }
            // TextMesh objects are listed with no visibility check.
            foreach (TextMesh text in UnityEngine.Object.FindObjectsOfType<TextMesh>())
                sb.AppendLine("[3D] " + PathOf(text.transform) + " \"" + text.text + "\"");
            return sb.ToString();
        }
    }
}

/*
 * Builds the object tree the game's components expect, then attaches those components. Build
 * registers prefab factories, creates the root objects and calls Screen for each panel. Screen
 * keeps the object inactive while Fill uses reflection to give every empty public or serialized
 * field a generated object, and Part recurses into Fill for the game's own components. The counts,
 * names, inside and groups tables set array sizes, part names, nesting and toggle groups. Order
 * matters: the HotUpdate object comes first, each screen is re-enabled only after it is filled,
 * and toggle groups are set last once every toggle exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BookGame;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Builds the first scene as the game's scene would hold it: the object HotUpdate sits on, the
    /// dialogs under Download/Anchor, the screens under UI Root, and what the asset bundles' prefabs
    /// hold. Each screen's parts go under its Window, hidden until the screen is shown.
    /// </summary>
    public static class Scene
    {
        /// <summary>How many parts an array or list field holds.</summary>
        static readonly Dictionary<string, int> counts = new Dictionary<string, int>
        {
            { "leftCell", 4 }, { "rightCell", 4 }, { "line", 4 }, { "rightPoint", 4 }, { "leftSelect", 4 },
            { "leftMatch", 4 }, { "rightMatch", 4 }, { "bookCells", 4 }, { "bagCell", 8 }, { "labelWatch", 10 },
            { "prefabCombo", 7 }, { "bookCellList", 3 },
        };

        /// <summary>What an array's parts are called, where the code reads their names ("L0", "R2").</summary>
        static readonly Dictionary<string, string> names = new Dictionary<string, string> { { "leftCell", "L" }, { "rightCell", "R" } };

        /// <summary>Parts that sit inside another part of the same screen ("." beside its window).</summary>
        static readonly Dictionary<string, string> inside = new Dictionary<string, string>
        {
            { "windowResult", "." },
            { "btnSound", "windowSetting" }, { "btnModifyPwd", "windowSetting" }, { "btnFingerSet", "windowSetting" },
            { "btnQRCode", "windowSetting" }, { "btnLogout", "windowSetting" }, { "btnFace", "windowSetting" },
            { "windowSound", "windowSetting" }, { "windowModifyPwd", "windowSetting" }, { "windowFingerSet", "windowSetting" },
            { "windowQRCode", "windowSetting" }, { "inputOldPwd", "windowModifyPwd" }, { "inputNewPwd1", "windowModifyPwd" },
            { "inputNewPwd2", "windowModifyPwd" }, { "btnSavePwd", "windowModifyPwd" }, { "btnCancelPwd", "windowModifyPwd" },
            { "sliderSound", "windowSound" }, { "sliderSoundEffect", "windowSound" }, { "textureQRCode", "windowQRCode" },
            { "hintOk", "hintWindow" }, { "labelDesc", "windowDesc" }, { "labelDescName", "windowDesc" },
            { "labelDescAuthor", "windowDesc" }, { "textureDescCover", "windowDesc" }, { "btnRead", "windowDesc" },
            { "btnDescClose", "windowDesc" }, { "gridName", "duplicateWindow" }, { "duplicateMask", "duplicateWindow" },
            { "labelCountdown", "windowCountdown" }, { "btnResultBack", "windowResult" }, { "go100", "windowResult" }, { "goCrown", "windowResult" },
            { "spriteStar", "windowResult" }, { "spriteBorder1", "windowResult" }, { "spriteBorder2", "windowResult" },
            { "spriteScore1", "windowResult" }, { "spriteHead", "windowResult" }, { "spriteScore2", "windowResult" }, { "labelBook", "windowResult" },
        };

        /// <summary>Tabs: toggles of one group, one on at a time.</summary>
        static readonly string[][] groups =
        {
            new[] { "UI Root/SchoolPKHall/Toggles/SchoolPK", "UI Root/SchoolPKHall/Toggles/Interscholastic" },
            new[] { "UI Root/SchoolPKHallPanel/Window/Toggles/Notstarted", "UI Root/SchoolPKHallPanel/Window/Toggles/Playing", "UI Root/SchoolPKHallPanel/Window/Toggles/Finish" },
            new[] { "UI Root/InterscholasticHall/Window/Toggles/Notstarted", "UI Root/InterscholasticHall/Window/Toggles/Playing", "UI Root/InterscholasticHall/Window/Toggles/Finish" },
            new[] { "UI Root/InterscholasticMatchPanel/WindowRank/Toggles/School", "UI Root/InterscholasticMatchPanel/WindowRank/Toggles/Person", "UI Root/InterscholasticMatchPanel/WindowRank/Toggles/Popularity " },
            new[] { "UI Root/SchoolPKHallPanel/WindowRank/Toggles2/Grade", "UI Root/SchoolPKHallPanel/WindowRank/Toggles2/Player" },
            new[] { "UI Root/BagPanel/Window/toggleClothes", "UI Root/BagPanel/Window/togglePet" },
        };

        public static void Build()
        {
            // The object HotUpdate sits on comes first, so it starts the game before the screens start.
            GameObject main = new GameObject("GameManager");
            main.AddComponent<HotUpdate>();

            // Each entry adds components to an object made for that prefab name.
            Engine.prefabs["UI Bg"] = go => go.AddComponent<BgManager>();
            // The sound bundle's clips: music named by screen, effects by name (blank, no audio).
            Engine.prefabs["Sound"] = go => go.AddComponent<SoundManager>().clips = GameObject.Find("UI Root").transform.Cast<Transform>()
                .Select(t => t.name).Concat(Enum.GetNames(typeof(SoundManager.SoundEffect))).Select(n => new AudioClip { name = n }).ToArray();
            Engine.prefabs["Child"] = go =>
            {
                go.AddComponent<Camera>();
                go.AddComponent<ChildMgr>();
            };
            Engine.prefabs["prefabShelf"] = go =>
            {
                // A shelf's own fields are filled under its own transform, like any other part.
                BookshelfCell shelf = go.AddComponent<BookshelfCell>();
                Fill(shelf, go.transform);
            };

            GameObject download = new GameObject("Download");
            download.transform.Find("Camera").gameObject.AddComponent<Camera>();
            // For showWindow, true leaves the Window child visible, false hides it and null means
            // there is no window. Extra names, such as ConfirmPanel's three windows, are children
            // hidden before filling.
            Screen<DownloadPanel>("Download/Anchor/DownloadPanel", true);
            Screen<ConfirmPanel>("Download/Anchor/ConfirmPanel", false, "SuccessWindow", "TipsWindow", "InvitationWindow");
            Screen<ConfirmPanel2>("Download/Anchor/ConfirmPanel2", false);
            Screen<BlackPanel>("Download/Anchor/BlackPanel", false);
            Screen<Backdoor>("Download/Anchor/Backdoor", null);

            GameObject root = new GameObject("UI Root");
            root.transform.Find("Camera").gameObject.AddComponent<UICamera>();
            root.transform.Find("Anchor/Effect");
            root.transform.Find("Effect");
            Screen<UIMgr>("UI Root", null);
            Screen<EffectManager>("UI Root/EffectManager", null, effects =>
            {
                // An effect shows as a sprite named after it.
                foreach (FieldInfo f in typeof(EffectManager).GetFields().Where(f => f.FieldType == typeof(GameObject)))
                    ((GameObject)f.GetValue(effects)).AddComponent<UISprite>().spriteName = f.Name;
                // prefabCombo gets seven parts from counts, named prefabCombo0 to prefabCombo6.
                // Each one gets a sprite with its own name.
                foreach (GameObject combo in effects.prefabCombo)
                    combo.AddComponent<UISprite>().spriteName = combo.name;
            });
            Screen<LoginPanel>("UI Root/LoginPanel", false);
            Screen<MainPanel>("UI Root/MainPanel", false, panel =>
            {
                // The callback runs before the panel wakes, so these red points already exist and
                // are hidden when MainPanel's Awake and OnEnable run.
                foreach (GameObject button in new[] { panel.btnNotice, panel.btnReadTask })
                {
                    GameObject point = button.transform.Find("RedPoint").gameObject;
                    point.AddComponent<UISprite>().spriteName = "红点";
                    point.SetActive(false);
                }
            });
            Screen<BooksPanel>("UI Root/BooksPanel", false);
            Screen<ChapterPanel>("UI Root/ChapterPanel", false, panel =>
            {
                panel.gridChapter.transform.Find("Left").gameObject.AddComponent<ChapterCell>();
                panel.gridChapter.transform.Find("Right").gameObject.AddComponent<ChapterCell>();
            });
            Screen<AnswerPanel>("UI Root/AnswerPanel", false, "Loading");
            Screen<ResultPanel>("UI Root/ResultPanel", false);
            Screen<ExamPanel>("UI Root/ExamPanel", false);
            Screen<BagPanel>("UI Root/BagPanel", false);
            Screen<MallPanel>("UI Root/MallPanel", false);
            Screen<RankPanel>("UI Root/RankPanel", false);
            Screen<RankPanel1>("UI Root/RankPanel1", false);
            Screen<RankPanelSC>("UI Root/RankPanelSC", false);
            Screen<UsrInfoPanel>("UI Root/UsrInfoPanel", false);
            Screen<ReadTaskPanel>("UI Root/ReadTaskPanel", false);
            Screen<ReadBankPanel>("UI Root/ReadBankPanel", false);
            Screen<NoticePanel>("UI Root/NoticePanel", false);
            Screen<AccountPanel>("UI Root/AccountPanel", null);
            Screen<AnnouncePanel>("UI Root/AnnouncePanel", false);
            Screen<Keyboard>("UI Root/Keyboard", false);
            Screen<PvpMainPanel>("UI Root/PvpMainPanel", false);
            Screen<PvpFacePanel>("UI Root/PvpFacePanel", false);
            Screen<PvpRoomPanel>("UI Root/PvpRoomPanel", false);
            // Part also fills the LineMatch component's fields when its type comes from the game's
            // assembly.
            Screen<Pvp11Panel>("UI Root/Pvp11Panel", false, panel => Part("LineMatch", typeof(LineMatch), panel.transform.Find("Window/Question")));
            Screen<PvpResultPanel>("UI Root/PvpResultPanel", false);
            Screen<SchoolPKHall>("UI Root/SchoolPKHall", false);
            Screen<SchoolPKHallPanel>("UI Root/SchoolPKHallPanel", false);
            Screen<SchoolPKCreatePanel>("UI Root/SchoolPKCreatePanel", false);
            Screen<SchoolPKMatchPanel>("UI Root/SchoolPKMatchPanel", false);
            Screen<InterscholasticHall>("UI Root/InterscholasticHall", false);
            Screen<InterscholasticDetail>("UI Root/InterscholasticDetail", false);
            Screen<InterscholasticMatchPanel>("UI Root/InterscholasticMatchPanel", false);
            Screen<InterscholasticRoomPanel>("UI Root/InterscholasticRoomPanel", false, panel => Part("LineMatch", typeof(LineMatch), panel.transform.Find("Window/Question")));
            Screen<ConfirmPanelInter>("UI Root/ConfirmPanelInter", false);
            Screen<XmlOperation>("XmlOperation", null);
            Screen<MyXluaVm>("XLua", null);

            // Group numbers come from table position starting at 1, so the BagPanel clothes and
            // pet toggles share group 6. Paths are resolved from the named root, and each one must
            // name an object with a UIToggle.
            for (int g = 0; g < groups.Length; g++)
                foreach (string path in groups[g])
                {
                    string[] parts = path.Split('/');
                    GameObject top = Engine.Roots.First(r => r.name == parts[0]);
                    top.transform.Find(string.Join("/", parts.Skip(1))).GetComponent<UIToggle>().group = g + 1;
                }
        }

        /// <summary>
        /// A screen's object with its component. The object stays inactive while its parts are laid
        /// out, so the component wakes (Awake, OnEnable) with them in place.
        /// </summary>
        static T Screen<T>(string path, bool? showWindow, params string[] hidden) where T : MonoBehaviour
        {
            // Same as the other overload, with no callback.
            return Screen<T>(path, showWindow, null, hidden);
        }

        /// <summary>showWindow null: the component has no window; its parts go under its object.</summary>
        static T Screen<T>(string path, bool? showWindow, Action<T> before, params string[] hidden) where T : MonoBehaviour
        {
            // The first path segment picks an existing root or creates one; the rest is found
            // under that root.
            string[] parts = path.Split('/');
            GameObject top = Engine.Roots.FirstOrDefault(r => r.name == parts[0]) ?? new GameObject(parts[0]);
            GameObject go = parts.Length == 1 ? top : top.transform.Find(string.Join("/", parts.Skip(1))).gameObject;
            // The prior activeSelf is saved because the object is turned off here to keep the
            // component from waking mid-setup.
            bool active = go.activeSelf;
            go.SetActive(false);
            // An existing T on the object is reused rather than duplicated.
            T c = go.GetComponents<T>().FirstOrDefault() ?? go.AddComponent<T>();
            Transform window = go.transform;
            if (showWindow != null)
            {
                window = go.transform.Find("Window");
                window.gameObject.SetActive(showWindow.Value);
            }
            foreach (string name in hidden)
                go.transform.Find(name).gameObject.SetActive(false);
            Fill(c, window);
            if (before != null)
                before(c);
            // This snapshot of direct children is taken after filling and after the callback. Any
            // child that appears after re-activation was created by the component as it woke.
            HashSet<Transform> laid = new HashSet<Transform>(go.transform.Cast<Transform>());
            // A nested screen always ends active, with its Window left as showWindow set it. A
            // root such as "UI Root" keeps its earlier state.
            go.SetActive(active || parts.Length > 1);
            // What the screen looked up as it woke is one of its windows: hidden until it shows it.
            if (showWindow != null)
                foreach (Transform child in go.transform.Cast<Transform>().ToList())
                    if (!laid.Contains(child))
                        child.gameObject.SetActive(false);
            return c;
        }

        static bool IsPrefab(string name)
        {
            // prefabCombo, preferb… and fx… names qualify, so their parts are made without a
            // parent through Engine.Prefab.
            return name.StartsWith("prefab") || name.StartsWith("preferb") || name.StartsWith("fx");
        }

        /// <summary>
        /// Each empty public or [SerializeField] part of a game component: a prefab outside the
        /// scene for prefab fields, else an object under the screen's window (hidden for
        /// windows), with the field's component; arrays and lists get their parts too.
        /// </summary>
        static void Fill(MonoBehaviour c, Transform window)
        {
            List<FieldInfo> fields = new List<FieldInfo>();
            // Walks from the concrete type up to, but not including, MonoBehaviour. DeclaredOnly
            // lists each field once, at the level that declares it.
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                fields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && f.GetCustomAttribute<HideInInspector>() == null));
            // Maps a field name to the object made for it, so later fields listed in inside can be
            // parented under it.
            Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();
            // The sort is stable, so fields named in inside come after all others and keep
            // declaration order among themselves. A nested parent such as windowModifyPwd
            // therefore helps its own children only if it is declared before them; otherwise they
            // go under the window.
            foreach (FieldInfo f in fields.OrderBy(f => inside.ContainsKey(f.Name) ? 1 : 0))
            {
                // Fields that already hold a value keep it, so inspector defaults and earlier
                // fills survive.
                if (f.GetValue(c) != null)
                    continue;
                Type type = f.FieldType;
                if (f.Name == "window" && type == typeof(GameObject))
                {
                    f.SetValue(c, window.gameObject);
                    continue;
                }
                if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
                {
                    Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                    int n;
                    // Arrays and lists are filled only when their name is in counts and their
                    // elements are GameObjects or Components; others stay null.
                    if (!counts.TryGetValue(f.Name, out n) || !(element == typeof(GameObject) || typeof(Component).IsAssignableFrom(element)))
                        continue;
                    IList list = type.IsArray ? (IList)Array.CreateInstance(element, n) : (IList)Activator.CreateInstance(type);
                    for (int i = 0; i < n; i++)
                    {
                        // Part names are the prefix plus an index: leftCell gives L0 to L3 and
                        // bagCell gives bagCell0 to bagCell7. Prefab-named fields get parentless
                        // parts.
                        object part = Part((names.ContainsKey(f.Name) ? names[f.Name] : f.Name) + i, element, IsPrefab(f.Name) ? null : window);
                        if (type.IsArray)
                            list[i] = part;
                        else
                            list.Add(part);
                    }
                    f.SetValue(c, list);
                    continue;
                }
                if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
                    continue;
                string parentName;
                Transform parent = window;
                // A parent listed in inside is used once it has been made. "." (windowResult)
                // means the window's own parent, so the part sits beside Window rather than inside
                // it. Otherwise the part goes under the window.
                if (inside.TryGetValue(f.Name, out parentName) && made.ContainsKey(parentName))
                    parent = made[parentName].transform;
                else if (parentName == "." && window.name == "Window")
                    parent = window.parent;
                object value = Part(f.Name, type, IsPrefab(f.Name) ? null : parent);
                GameObject go = value is Component comp ? comp.gameObject : (GameObject)value;
                made[f.Name] = go;
                // Non-prefab parts named like windows start hidden: containing "Window", starting
                // with "window", ending with "Win", or exactly "mask". Parts under windowSetting
                // are therefore inactive in the hierarchy until it is shown.
                if (!IsPrefab(f.Name) && (f.Name.Contains("Window") || f.Name.StartsWith("window") || f.Name.EndsWith("Win") || f.Name == "mask"))
                    go.SetActive(false);
                f.SetValue(c, value);
            }
        }

        /// <summary>One part: an object (a prefab when it has no parent) with the component asked for.</summary>
        static object Part(string name, Type type, Transform parent)
        {
            GameObject go;
            // With no parent the object comes from Engine.Prefab, so any factory registered for
            // that name applies.
            if (parent == null)
                go = Engine.Prefab(name);
            else
            {
                go = new GameObject(name);
                go.transform.SetParent(parent);
            }
            if (type == typeof(GameObject))
                return go;
            if (type == typeof(Transform))
                return go.transform;
            // An existing component of a compatible type is returned instead of adding a second
            // one.
            Component c = go.GetComponents<Component>().FirstOrDefault(x => type.IsInstanceOfType(x)) ?? go.AddComponent(type);
            // Only game components are filled in turn, each under its own transform, which builds
            // nested parts to any depth.
            if (c is MonoBehaviour mb && type.Assembly == typeof(Global).Assembly)
                Fill(mb, go.transform);
            if (c is BookCell)
                go.transform.Find("Cover/Bg");
            return c;
        }
    }
}

// The player's side of the example: the game reached as a player would (title menu, character select, a
// run), the player's input given as lines, and after each line what the player would see on screen and the
// state that the line changed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using BepInEx.Configuration;
using Example.Pack;
using NS_ZenbeVex;
using RoR2;
using RoR2.Artifacts;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>
    /// Keeps one Host and the snapshots that Report compares against. Start must run before Do so
    /// that the plug-ins, content and title menu exist.
    /// </summary>
    public class Game
    {
        public Host Host { get; }
        /// <summary>
        /// The state map from the previous Report. A key is printed only when its value is new, has
        /// changed, or has disappeared.
        /// </summary>
        private Dictionary<string, string> m_lastState = new Dictionary<string, string>();
        /// <summary>
        /// Screen lines from the previous Report, compared as sets, so a text that stays on screen
        /// is not printed again.
        /// </summary>
        private List<string> m_lastScreen = new List<string>();
        /// <summary>
        /// Number of posted sounds and pack events already printed. Report skips that many entries,
        /// then moves the count to the list's current length.
        /// </summary>
        private int m_soundsSeen;
        private int m_packEventsSeen;

        public Game(string configDir)
        {
            Host = new Host(configDir);
        }

        // BepInEx loads the plug-ins, the game loads its content and shows the title menu
        public List<string> Start()
        {
            Host.LoadPlugin();
            // LoadPack adds its component to Plugin.gameObject, so LoadPlugin must have set Plugin
            // first.
            Host.LoadPack();
            Scenes.LoadContent();
            Scenes.LoadTitleMenu();
            // One fixed frame lets the title menu run before the first report.
            Host.Frame();
            var output = new List<string> { "Plug-in loaded, config: " + Host.ConfigFilePath };
            // The snapshots are still empty here, so this first Report lists everything on screen
            // and every state key as new.
            output.AddRange(Report());
            return output;
        }

        /// <summary>
        /// Returned by the "help" line and appended to the error for any unknown input.
        /// </summary>
        public static readonly string Help =
            "Input lines: a KeyCode name taps it | hold <KeyCode>[+<KeyCode>...] <seconds> | wait <seconds> | lobby | select <survivor> | " +
            "tab <index> | click <button> | skin <index> | ready | start | spawn | hurt <damage> | give <item or equipment> [count] | ammo | aim <yaw> <pitch> | " +
            "revive | pause | resume | stage | invade | outro | player2 <survivor> | p2 <input line for player 2> | help";

        // Runs one input line, then reports the screen and the state it changed
        public List<string> Do(string line)
        {
            string error = Apply(line.Trim(), 0);
            List<string> output = Report();
            // Any error is placed before the report so it is read first.
            if (error != null) output.Insert(0, error);
            return output;
        }

        /// <summary>
        /// The first word, matched case-insensitively, picks the action. The result is null on
        /// success or an error message. The player index picks the local user: 0 is the first
        /// player, 1 the second. Branches that break reach Settle, which runs 0.1 seconds.
        /// </summary>
        private string Apply(string line, int player)
        {
            // Repeated spaces are dropped, so "hold  W   2" still gives three words.
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // An empty line runs no frames and changes nothing.
            if (words.Length == 0) return null;
            string arg = words.Length > 1 ? words[1] : null;
            switch (words[0].ToLowerInvariant())
            {
                // Without a number it waits one second. "wait 2.5" runs 2.5 seconds in 1/60-second
                // frames.
                case "wait": Host.Run(Seconds(words, 1)); return null;
                case "hold":
                    // one key, or keys held together: hold Space+W 2
                    var held = new List<KeyCode>();
                    // "hold Space+W 2" gives Space and W. Every name is parsed before any key is
                    // pressed, so one unknown name presses nothing.
                    foreach (string name in (arg ?? "").Split('+'))
                    {
                        if (!Enum.TryParse(name, true, out KeyCode key)) return "unknown key: " + name;
                        held.Add(key);
                    }
                    // The keys go down together, time runs, they all come up, and one more frame
                    // lets the release register.
                    foreach (KeyCode key in held) Input.SetKey(key, true, player);
                    Host.Run(Seconds(words, 2));
                    foreach (KeyCode key in held) Input.SetKey(key, false, player);
                    Host.Frame();
                    return null;
                case "lobby": Scenes.LoadCharacterSelect(); break;
                case "select": return Scenes.SelectSurvivor(arg) ? Settle() : "no survivor " + arg;
                case "tab": return Scenes.ChooseHeader(int.Parse(arg)) ? Settle() : "no tab " + arg;
                // Everything after the five letters of "click" is kept, so button names with
                // spaces work; the error shows only the second word.
                case "click": return Scenes.Click(line.Substring(5).Trim()) ? Settle() : "nothing to click: " + arg;
                case "skin": return Scenes.ChooseSkin(int.Parse(arg)) ? Settle() : "no skin " + arg;
                case "ready": return Scenes.Click("ReadyButton") ? Settle() : "nothing to ready";
                case "start": Scenes.StartRun(); break;
                case "spawn":
                    CharacterBody body = PlayerBody(player);
                    if (body == null) return "no player body";
                    // The monster appears 6 units ahead along the aim. For feet at (0,0,0) aiming
                    // along (0,0,1), it spawns at (0,0,6).
                    Scenes.SpawnMonster(body.footPosition + body.inputBank.aimDirection.normalized * 6f);
                    break;
                case "hurt":
                    if (PlayerBody(player) == null) return "no player body";
                    // Damage is parsed in the invariant culture, so "12.5" always means twelve and
                    // a half. The attacker is the first enemy found, or null if none is active.
                    Scenes.HurtBody(PlayerBody(player), float.Parse(arg, CultureInfo.InvariantCulture), Enemies().FirstOrDefault()?.gameObject);
                    break;
                case "give":
                    if (PlayerBody(player) == null) return "no player body";
                    // The count is the third word, 1 by default; "give Hoof 3" gives three of the
                    // item.
                    return Give(PlayerBody(player).inventory, arg, words.Length > 2 ? int.Parse(words[2]) : 1) ? Settle() : "no item or equipment " + arg;
                case "ammo":
                    // an ammo pack picked up: the pickup gives it to the body's skills
                    if (PlayerBody(player) == null) return "no player body";
                    PlayerBody(player).skillLocator.ApplyAmmoPack();
                    break;
                case "revive":
                    // a mid-stage revive (as Dio's Best Friend gives): a new body where the player was
                    CharacterMaster master = LocalUserManager.readOnlyLocalUsersList.ElementAtOrDefault(player)?.cachedMaster;
                    if (master == null) return "no player";
                    // The new body appears at the current body's feet, or at the origin if there
                    // is no body.
                    var revive = new CharacterMaster.RespawnArgs { footPosition = PlayerBody(player) != null ? PlayerBody(player).footPosition : Vector3.zero, wasRevivedMidStage = true };
                    master.Respawn(ref revive);
                    break;
                case "aim": Scenes.SetPlayerAim(float.Parse(arg, CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), player); break;
                case "pause": Scenes.Pause(true); break;
                case "resume": Scenes.Pause(false); break;
                case "stage": Scenes.AdvanceStage(); break;
                // A fixed seed of 0 makes each invasion draw the same random sequence.
                case "invade": DoppelgangerInvasionManager.PerformInvasion(new Xoroshiro128Plus(0)); break;
                case "outro": Scenes.EndRun(); break;
                case "player2":
                    // Survivor names must match cachedName exactly, including case, unlike give,
                    // which ignores case.
                    SurvivorDef survivor = RoR2.ContentManagement.ContentManager.survivorDefs.FirstOrDefault(s => s.cachedName == arg);
                    if (survivor == null) return "no survivor " + arg;
                    NetworkUser user = Scenes.AddLocalPlayer("Player 2");
                    // Player two stands 2 units along world +x from player one, or at the origin.
                    Scenes.SpawnPlayer(user, survivor.bodyPrefab, PlayerBody(0) != null ? PlayerBody(0).footPosition + Vector3.right * 2f : Vector3.zero);
                    break;
                // Drops the "p2" prefix and runs the rest for player 1. That call settles itself,
                // so its result is returned without a second Settle.
                case "p2": return Apply(line.Substring(2).Trim(), 1);
                case "help": return Help;
                default:
                    // A tap presses the key for exactly one frame, then Settle runs another 0.1
                    // seconds.
                    if (!Enum.TryParse(words[0], true, out KeyCode tapped)) return "unknown input: " + line + "\n" + Help;
                    Input.SetKey(tapped, true, player);
                    Host.Frame();
                    Input.SetKey(tapped, false, player);
                    break;
            }
            return Settle();
        }

        // The game's give_item / give_equip: an item (count times) or the equipment, found by its name
        private static bool Give(Inventory inventory, string name, int count)
        {
            // Items are searched before equipment by their internal name, ignoring case, so an
            // item wins a name shared with an equipment.
            ItemDef item = ItemCatalog.allItems.Select(ItemCatalog.GetItemDef).FirstOrDefault(d => string.Equals(d.name, name, StringComparison.OrdinalIgnoreCase));
            if (item != null)
            {
                inventory.GiveItem(item, count);
                return true;
            }
            EquipmentDef equipment = EquipmentCatalog.allEquipment.Select(EquipmentCatalog.GetEquipmentDef).FirstOrDefault(d => string.Equals(d.name, name, StringComparison.OrdinalIgnoreCase));
            if (equipment == null) return false;
            // Equipment replaces whatever sits in the slot; the count is ignored.
            inventory.SetEquipmentIndex(equipment.equipmentIndex);
            return true;
        }

        // A few frames for what the line started to show (the game reacts at its next frames)
        private string Settle()
        {
            // 0.1 seconds at 1/60-second steps. It returns null so callers can use it as their
            // success result.
            Host.Run(0.1f);
            return null;
        }

        private static float Seconds(string[] words, int index) =>
            words.Length > index ? float.Parse(words[index], CultureInfo.InvariantCulture) : 1f;

        /// <summary>
        /// Null when there is no local user at that index or the user has no body yet.
        /// </summary>
        public static CharacterBody PlayerBody(int player)
        {
            LocalUser user = LocalUserManager.readOnlyLocalUsersList.ElementAtOrDefault(player);
            return user != null ? user.cachedBody : null;
        }

        /// <summary>
        /// Any active body that is not on the player team counts as an enemy.
        /// </summary>
        public static IEnumerable<CharacterBody> Enemies() =>
            Engine.AllComponents().OfType<CharacterBody>().Where(b => b.gameObject.activeInHierarchy && b.teamComponent.teamIndex != TeamIndex.Player);

        // What is on screen, then the state that changed since the last report
        public List<string> Report()
        {
            // The screen's texts that appeared since the last report, and those that went away
            var output = new List<string>();
            // Two sources are tagged: GUI.Drawn texts as [screen] and Scenes.VisibleTexts as [ui].
            List<string> screen = GUI.Drawn.Select(text => "[screen] " + text.text).Concat(Scenes.VisibleTexts().Select(text => "[ui] " + text)).ToList();
            // Except removes duplicates, so a text drawn twice in one frame is reported once.
            foreach (string shown in screen.Except(m_lastScreen)) output.Add("  " + shown);
            foreach (string hidden in m_lastScreen.Except(screen)) output.Add("  " + hidden + " (gone)");
            m_lastScreen = screen;

            Dictionary<string, string> state = State();
            foreach (var entry in state)
            {
                m_lastState.TryGetValue(entry.Key, out string before);
                // A new key prints "key: value"; a change prints "key: old -> new", for example
                // "p1 health: 110 / 110 -> 90 / 110".
                if (before != entry.Value) output.Add("  " + entry.Key + ": " + (before == null ? "" : before + " -> ") + entry.Value);
            }
            // Keys absent now, such as those of a killed enemy that is no longer active, print as
            // "gone".
            foreach (string gone in m_lastState.Keys.Except(state.Keys)) output.Add("  " + gone + ": gone");
            m_lastState = state;

            foreach (AkSoundEngine.PostedEvent posted in AkSoundEngine.Posted.Skip(m_soundsSeen)) output.Add("  [sound] " + SoundName(posted));
            m_soundsSeen = AkSoundEngine.Posted.Count;
            foreach (string packEvent in SaiyanRegistration.Events.Skip(m_packEventsSeen)) output.Add("  [pack] " + packEvent);
            m_packEventsSeen = SaiyanRegistration.Events.Count;
            // Each engine exception is printed once, then the list is cleared.
            foreach (Exception e in Engine.Errors) output.Add("  [error] " + e.GetType().Name + ": " + e.Message);
            Engine.Errors.Clear();
            return output;
        }

        /// <summary>
        /// The event name comes first; otherwise a public static uint field of BaseSounds with the
        /// same id gives the name; otherwise the raw id is printed.
        /// </summary>
        private static string SoundName(AkSoundEngine.PostedEvent posted)
        {
            if (posted.eventName != null) return posted.eventName;
            FieldInfo named = typeof(BaseSounds).GetFields().FirstOrDefault(f => f.GetValue(null) is uint id && id == posted.eventId);
            return named != null ? named.Name : posted.eventId.ToString();
        }

        public Dictionary<string, string> State()
        {
            var state = new Dictionary<string, string> { ["scene"] = SceneManager.GetActiveScene().name };
            // Each public static "Config_" property holding a ConfigEntryBase adds a key "config
            // Section/Key".
            foreach (PropertyInfo config in typeof(MainPlugin).GetProperties(BindingFlags.Public | BindingFlags.Static).Where(p => p.Name.StartsWith("Config_")))
                if (config.GetValue(null) is ConfigEntryBase entry) state["config " + entry.Section + "/" + entry.Key] = ConfigText(entry.BoxedValue);

            MainPlugin plugin = MainPlugin.GetMainPlugin();
            state["character select"] = plugin.IsModCharacterSelected ? plugin.CurrentCharacterNameSelected + " (mod)" : plugin.CurrentCharacterNameSelected;
            state["show in-game UI"] = MainPlugin.ShowInGameUI.ToString();
            // The chosen transformations' abbreviations, in their runtime order.
            state["roster"] = string.Join(", ", Enumerable.Range(0, TransformationBank.GetChosenRuntimeTransformationIndexesCount())
                .Select(i => TransformationBank.GetLoadedTransformation(TransformationBank.GetChosenRuntimeTransformationIndex(i)).GetAbbreviation()));
            // The HUD's duo skill widget: its "Main" part is an icon without text
            List<GameObject> duoWidgets = Engine.AllGameObjects().Where(go => go.name.StartsWith("DuoSkillUIGO_") && go.activeInHierarchy).ToList();
            // The widget counts as shown if any active widget has an active Main child. With no
            // active widget the key is absent, so Report prints it as gone.
            if (duoWidgets.Count > 0) state["duo widget"] = duoWidgets.Any(w => w.transform.Find("Main").gameObject.activeSelf) ? "shown" : "hidden";

            // Only the first two local players are reported, as p1 and p2.
            for (int player = 0; player < 2; player++)
            {
                CharacterBody body = PlayerBody(player);
                if (body != null) AddBodyState(state, "p" + (player + 1), body);
            }
            foreach (CharacterBody enemy in Enemies())
                AddBodyState(state, enemy.name + "#" + enemy.GetInstanceID(), enemy);
            return state;
        }

        private static void AddBodyState(Dictionary<string, string> state, string key, CharacterBody body)
        {
            state[key + " body"] = body.name + ", level " + body.level + ", at " + body.footPosition;
            state[key + " state"] = body.GetComponent<EntityStateMachine>().state?.GetType().Name;
            // Health is rounded up, so 89.2 shows as 90.
            state[key + " health"] = body.healthComponent.alive ? Mathf.Ceil(body.healthComponent.health) + " / " + body.maxHealth : "dead";
            // At most two decimals in the invariant culture; for example, an attack speed of 1.125
            // shows as 1.13.
            state[key + " stats"] = string.Format(CultureInfo.InvariantCulture, "damage {0:0.##}, armor {1:0.##}, attack speed {2:0.##}, move speed {3:0.##}, regen {4:0.##}, crit {5:0.##}",
                body.damage, body.armor, body.attackSpeed, body.moveSpeed, body.regen, body.crit);

            Animator animator = body.GetComponent<CharacterDirection>()?.modelAnimator;
            if (animator != null) state[key + " animation"] = AnimatorStates(animator);

            KiHandler ki = body.GetComponent<KiHandler>();
            if (ki != null) state[key + " ki"] = string.Format(CultureInfo.InvariantCulture, "{0:0} / {1:0}", ki.GetCurrentKi(), ki.GetMaxKi());
            TransformationHandler forms = body.GetComponent<TransformationHandler>();
            // A form line appears only when a MAIN state exists; Kaioken is appended only when it
            // is not the base form.
            if (forms != null && forms.GetCurrentTransformationState(ETransformationType.MAIN) is TransformationState main)
            {
                TransformationState kaioken = forms.GetCurrentTransformationState(ETransformationType.KAIOKEN);
                state[key + " form"] = main.GetDisplayName() + " (mastery " + main.RuntimeValues.GetCurrentLevel() + ")" +
                    (kaioken != null && !kaioken.IsBaseForm() ? " + " + kaioken.GetDisplayName() : "");
            }
            ZenkaiHandler zenkai = body.GetComponent<ZenkaiHandler>();
            if (zenkai != null && zenkai.GetCustomDataHandler() != null) state[key + " zenkai"] = zenkai.GetZenkaiBoostCounter().ToString();
        }

        /// <summary>
        /// Layers 0 and 1, skipping empty names, joined by " | ".
        /// </summary>
        private static string AnimatorStates(Animator animator) =>
            string.Join(" | ", Enumerable.Range(0, 2).Select(layer => Scenes.AnimationState(animator, layer)).Where(name => !string.IsNullOrEmpty(name)));

        /// <summary>
        /// Numbers are formatted in the invariant culture, so 1.5f prints as "1.5" under any
        /// locale.
        /// </summary>
        private static string ConfigText(object value) => value is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
    }
}

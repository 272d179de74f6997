// Stand-in for RoR2's players and teams. A NetworkUser is a player's network object (a local player's is
// added with NetworkServer.AddPlayerForConnection, see StandIn.Scenes.AddLocalPlayer); LocalUserManager
// lists the local users, whose cachedBody is the body of their master, and points Input at the keyboard of
// the local player controlling the body or master whose component runs. PlayerCharacterMasterController
// (on a player's master) feeds its body's InputBankTest from the keyboard with RoR2's default bindings:
// W/A/S/D move relative to the aim's yaw, Mouse0/Mouse1/LeftShift/R are skills 1-4, Space jumps,
// LeftControl sprints. Buttons are pushed once per fixed step (a key pressed and released between two
// fixed steps still counts as one press); the aim (yaw, pitch) starts as the new body's facing and is set
// by the driver (StandIn.Scenes.SetPlayerAim), as the camera would. TeamComponent puts a body in a team;
// TeamManager keeps each team's experience and level: the experience for level L is
// 20 x (1.55^(L-1) - 1) / 0.55 (RoR2's curve), up to level 99; a level-up recalculates the team's bodies.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Rewired;
using StandIn;
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2
{
    public partial class NetworkUser : NetworkBehaviour
    {
        private static readonly List<NetworkUser> s_instances = new List<NetworkUser>();
        private static readonly ReadOnlyCollection<NetworkUser> s_readOnlyInstances = s_instances.AsReadOnly();

        static NetworkUser() => Engine.OnReset += s_instances.Clear;

        public static ReadOnlyCollection<NetworkUser> readOnlyInstancesList => s_readOnlyInstances;

        // No Rewired here: the keyboard is read by PlayerCharacterMasterController
        public Player inputPlayer => null;
        public Color32 userColor { get; internal set; } = new Color32(255, 255, 255, 255);
        public string userName { get; internal set; } = "";
        public CharacterMaster master { get; internal set; }
        public LocalUser localUser { get; internal set; }

        private void OnEnable() { if (!s_instances.Contains(this)) s_instances.Add(this); }
        private void OnDisable() => s_instances.Remove(this);
    }

    public partial class LocalUser
    {
        public NetworkUser currentNetworkUser { get; internal set; }
        public UserProfile userProfile { get; set; }
        public CharacterMaster cachedMaster => currentNetworkUser ? currentNetworkUser.master : null;
        public CharacterBody cachedBody => cachedMaster ? cachedMaster.GetBody() : null;
    }

    public static partial class LocalUserManager
    {
        private static readonly List<LocalUser> s_users = new List<LocalUser>();

        static LocalUserManager()
        {
            Engine.OnReset += s_users.Clear;
            Engine.InputOwner = InputOwnerOf;
        }

        // The local player whose keyboard a component reads: the one controlling its body's or its own master
        private static int InputOwnerOf(Component component)
        {
            if (s_users.Count < 2) return 0;
            CharacterBody body = component.GetComponentInParent<CharacterBody>();
            CharacterMaster master = body ? body.master : component.GetComponentInParent<CharacterMaster>();
            PlayerCharacterMasterController player = master ? master.GetComponent<PlayerCharacterMasterController>() : null;
            NetworkUser user = player ? player.networkUser : component.GetComponentInParent<NetworkUser>();
            int index = user ? s_users.FindIndex(u => u.currentNetworkUser == user) : -1;
            return index < 0 ? 0 : index;
        }

        public static ReadOnlyCollection<LocalUser> readOnlyLocalUsersList => s_users.AsReadOnly();

        public static LocalUser GetFirstLocalUser() => s_users.Count > 0 ? s_users[0] : null;

        internal static LocalUser AddUser(NetworkUser networkUser)
        {
            var user = new LocalUser { currentNetworkUser = networkUser };
            networkUser.localUser = user;
            s_users.Add(user);
            return user;
        }
    }

    public partial class PlayerCharacterMasterController : NetworkBehaviour
    {
        private static readonly List<PlayerCharacterMasterController> s_instances = new List<PlayerCharacterMasterController>();
        private static readonly ReadOnlyCollection<PlayerCharacterMasterController> s_readOnlyInstances = s_instances.AsReadOnly();

        static PlayerCharacterMasterController() => Engine.OnReset += s_instances.Clear;

        public static ReadOnlyCollection<PlayerCharacterMasterController> instances => s_readOnlyInstances;

        // skill1..4, jump, sprint
        private static readonly KeyCode[] s_buttonKeys = { KeyCode.Mouse0, KeyCode.Mouse1, KeyCode.LeftShift, KeyCode.R, KeyCode.Space, KeyCode.LeftControl };

        // A key pressed in a frame whose fixed steps ran before it went down still counts at the next push
        private readonly bool[] m_pressedSincePush = new bool[6];
        private int m_lastPushFrame = -1;
        private CharacterBody m_feedingBody;
        internal float aimYaw;
        internal float aimPitch;

        public CharacterMaster master { get; private set; }
        public NetworkUser networkUser { get; private set; }

        // The connection of this player's network user, which owns the player's body
        internal NetworkConnection connection
        {
            get
            {
                NetworkIdentity identity = networkUser ? networkUser.GetComponent<NetworkIdentity>() : null;
                return identity ? identity.clientAuthorityOwner : null;
            }
        }

        private void Awake() => master = GetComponent<CharacterMaster>();
        private void OnEnable() { if (!s_instances.Contains(this)) s_instances.Add(this); }
        private void OnDisable() => s_instances.Remove(this);

        internal void LinkToNetworkUser(NetworkUser user)
        {
            networkUser = user;
            user.master = master ? master : GetComponent<CharacterMaster>();
        }

        // The aim direction: yaw around up, pitch up from the horizontal, in degrees
        internal Vector3 aimDirection => Quaternion.Euler(-aimPitch, aimYaw, 0f) * Vector3.forward;

        private InputBankTest FeedableBank()
        {
            if (!networkUser || !networkUser.isLocalPlayer || !master) return null;
            CharacterBody body = master.GetBody();
            if (!body || !body.inputBank) return null;
            if (body != m_feedingBody)
            {
                m_feedingBody = body;
                CharacterDirection direction = body.GetComponent<CharacterDirection>();
                Vector3 facing = direction ? direction.forward : body.transform.forward;
                aimYaw = Mathf.Atan2(facing.x, facing.z) * Mathf.Rad2Deg;
                aimPitch = 0f;
            }
            return body.inputBank;
        }

        private void FeedAxes(InputBankTest bank)
        {
            float x = (Input.GetKey(KeyCode.D) ? 1f : 0f) - (Input.GetKey(KeyCode.A) ? 1f : 0f);
            float y = (Input.GetKey(KeyCode.W) ? 1f : 0f) - (Input.GetKey(KeyCode.S) ? 1f : 0f);
            bank.moveVector = Vector3.ClampMagnitude(Quaternion.Euler(0f, aimYaw, 0f) * new Vector3(x, 0f, y), 1f);
            bank.aimDirection = aimDirection;
        }

        private void Update()
        {
            InputBankTest bank = FeedableBank();
            if (!bank) return;
            for (int i = 0; i < s_buttonKeys.Length; i++)
                if (Input.GetKeyDown(s_buttonKeys[i]) && m_lastPushFrame != Time.frameCount) m_pressedSincePush[i] = true;
            FeedAxes(bank);
        }

        private void FixedUpdate()
        {
            InputBankTest bank = FeedableBank();
            if (!bank) return;
            FeedAxes(bank);
            m_lastPushFrame = Time.frameCount;
            bank.skill1.PushState(TakeHeld(0));
            bank.skill2.PushState(TakeHeld(1));
            bank.skill3.PushState(TakeHeld(2));
            bank.skill4.PushState(TakeHeld(3));
            bank.jump.PushState(TakeHeld(4));
            bank.sprint.PushState(TakeHeld(5));
        }

        private bool TakeHeld(int button)
        {
            bool held = Input.GetKey(s_buttonKeys[button]) || m_pressedSincePush[button];
            m_pressedSincePush[button] = false;
            return held;
        }
    }

    public enum TeamIndex : sbyte { None = -1, Neutral = 0, Player = 1, Monster = 2 }

    public partial class TeamComponent : NetworkBehaviour
    {
        private static readonly Dictionary<TeamIndex, List<TeamComponent>> s_members = new Dictionary<TeamIndex, List<TeamComponent>>();

        static TeamComponent() => Engine.OnReset += s_members.Clear;

        public bool hideAllyCardDisplay;
        [SerializeField] private TeamIndex _teamIndex = TeamIndex.None;
        private bool m_listed;

        public TeamIndex teamIndex
        {
            get => _teamIndex;
            set
            {
                if (_teamIndex == value) return;
                bool listed = m_listed;
                Unlist();
                _teamIndex = value;
                if (listed) List();
            }
        }

        public CharacterBody body => GetComponent<CharacterBody>();

        // The enabled team components of a team
        public static ReadOnlyCollection<TeamComponent> GetTeamMembers(TeamIndex teamIndex) =>
            (s_members.TryGetValue(teamIndex, out var list) ? list : new List<TeamComponent>()).AsReadOnly();

        private void OnEnable() => List();
        private void OnDisable() => Unlist();

        private void List()
        {
            if (m_listed) return;
            if (!s_members.TryGetValue(_teamIndex, out var list)) s_members[_teamIndex] = list = new List<TeamComponent>();
            list.Add(this);
            m_listed = true;
        }

        private void Unlist()
        {
            if (m_listed && s_members.TryGetValue(_teamIndex, out var list)) list.Remove(this);
            m_listed = false;
        }
    }

    public partial class TeamManager : NetworkBehaviour
    {
        public const uint NaturalLevelCap = 99;

        public static TeamManager instance { get; private set; }

        private readonly Dictionary<TeamIndex, ulong> m_experience = new Dictionary<TeamIndex, ulong>();

        private void OnEnable() => instance = this;
        private void OnDisable() { if (instance == this) instance = null; }

        public static ulong CalcExperienceForLevel(uint level) =>
            level <= 1 ? 0UL : (ulong)System.Math.Round(20.0 * (System.Math.Pow(1.55, level - 1.0) - 1.0) / 0.55);

        public static uint CalcLevelFromExperience(ulong experience)
        {
            uint level = 1;
            while (level < NaturalLevelCap && experience >= CalcExperienceForLevel(level + 1)) level++;
            return level;
        }

        public ulong GetTeamExperience(TeamIndex teamIndex) => m_experience.TryGetValue(teamIndex, out ulong experience) ? experience : 0UL;

        public uint GetTeamLevel(TeamIndex teamIndex) => CalcLevelFromExperience(GetTeamExperience(teamIndex));

        // Experience for a kill
        public void GiveTeamExperience(TeamIndex teamIndex, ulong experience) => SetTeamExperience(teamIndex, GetTeamExperience(teamIndex) + experience);

        public void SetTeamExperience(global::RoR2.TeamIndex teamIndex, ulong newExperience) => On.RoR2.TeamManager.SetTeamExperience_Chain((s, teamIndex, newExperience) => s.SetTeamExperienceBody(teamIndex, newExperience))(this, teamIndex, newExperience);
        private void SetTeamExperienceBody(global::RoR2.TeamIndex teamIndex, ulong newExperience)
        {
            uint oldLevel = GetTeamLevel(teamIndex);
            m_experience[teamIndex] = System.Math.Min(newExperience, CalcExperienceForLevel(NaturalLevelCap));
            if (GetTeamLevel(teamIndex) == oldLevel) return;
            foreach (TeamComponent member in TeamComponent.GetTeamMembers(teamIndex).ToArray())
            {
                CharacterBody body = member.body;
                if (body) body.RecalculateStats();
            }
        }
    }
}

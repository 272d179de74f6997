// The combat part of the stand-in's "scene loading" (what the game's scenes and server do for fights):
//   Scenes.SetupCombat()                      the game's GlobalEventManager object (the game has it from start;
//                                             call it when the game starts; the calls below make sure of it)
//   Scenes.SpawnMonster(position)             a LemurianMaster on the Monster team spawning its body there,
//                                             worth MonsterExpReward experience to its killer's team; like any
//                                             body it has its health (and can be hurt) from its first frame
//   Scenes.HurtBody(victim, damage, attacker) an enemy's hit on a body, as the server applies one: TakeDamage,
//                                             then GlobalEventManager.OnHitEnemy and OnHitAll
//   Scenes.RecentEffects / RecentShakes       the effects (EffectManager) and camera shakes (ShakeEmitter)
//                                             spawned since the last ClearCombatRecords (or Engine.Reset)
using System.Collections.Generic;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;

namespace StandIn
{
    public static partial class Scenes
    {
        public const uint MonsterExpReward = 5;
        private const int MaxCombatRecords = 100;

        public struct EffectRecord
        {
            public string name;
            public Vector3 position;
            public Quaternion rotation;
            public float scale;
            public float time;
            public override string ToString() => $"{name} at {position} x{scale:0.##} (t={time:0.00})";
        }

        public struct ShakeRecord
        {
            public Vector3 position;
            public Wave wave;
            public float duration;
            public float radius;
            public bool amplitudeTimeDecay;
            public float time;
            public override string ToString() =>
                $"shake at {position} amplitude {wave.amplitude:0.##} frequency {wave.frequency:0.##} for {(duration > 1e6f ? "ever" : duration.ToString("0.##") + " s")} radius {radius:0.#} (t={time:0.00})";
        }

        private static class CombatRecords
        {
            internal static readonly List<EffectRecord> effects = new List<EffectRecord>();
            internal static readonly List<ShakeRecord> shakes = new List<ShakeRecord>();
            static CombatRecords() { Engine.OnReset += () => { effects.Clear(); shakes.Clear(); }; }
        }

        public static IReadOnlyList<EffectRecord> RecentEffects => CombatRecords.effects;
        public static IReadOnlyList<ShakeRecord> RecentShakes => CombatRecords.shakes;

        public static void ClearCombatRecords()
        {
            CombatRecords.effects.Clear();
            CombatRecords.shakes.Clear();
        }

        internal static void RecordEffect(string name, Vector3 position, Quaternion rotation, float scale) =>
            Add(CombatRecords.effects, new EffectRecord { name = name, position = position, rotation = rotation, scale = scale, time = Time.time });

        internal static void RecordShake(Vector3 position, Wave wave, float duration, float radius, bool amplitudeTimeDecay) =>
            Add(CombatRecords.shakes, new ShakeRecord { position = position, wave = wave, duration = duration, radius = radius, amplitudeTimeDecay = amplitudeTimeDecay, time = Time.time });

        private static void Add<T>(List<T> list, T record)
        {
            list.Add(record);
            if (list.Count > MaxCombatRecords) list.RemoveAt(0);
        }

        public static GlobalEventManager SetupCombat()
        {
            if (GlobalEventManager.instance == null) new GameObject("GlobalEventManager").AddComponent<GlobalEventManager>();
            return GlobalEventManager.instance;
        }

        public static CharacterBody SpawnMonster(Vector3 position)
        {
            SetupCombat();
            GameObject masterObject = Object.Instantiate(LegacyResourcesAPI.Load<GameObject>("Prefabs/CharacterMasters/LemurianMaster"));
            NetworkServer.Spawn(masterObject);
            CharacterMaster master = masterObject.GetComponent<CharacterMaster>();
            master.teamIndex = TeamIndex.Monster;
            CharacterBody body = master.SpawnBody(position, Quaternion.identity);
            if (body != null)
            {
                DeathRewards rewards = body.GetComponent<DeathRewards>() ?? body.gameObject.AddComponent<DeathRewards>();
                rewards.expReward = MonsterExpReward;
            }
            return body;
        }

        public static void HurtBody(CharacterBody victim, float damage, GameObject attacker)
        {
            GlobalEventManager events = SetupCombat();
            var damageInfo = new DamageInfo
            {
                attacker = attacker,
                damage = damage,
                position = victim.transform.position,
                procCoefficient = 1f,
                damageType = DamageType.Generic,
            };
            victim.healthComponent.TakeDamage(damageInfo);
            events.OnHitEnemy(damageInfo, victim.gameObject);
            events.OnHitAll(damageInfo, victim.gameObject);
        }
    }
}

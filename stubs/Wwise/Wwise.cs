// Stand-in for the Wwise sound engine: no audio is made, what is asked of it is recorded. PostEvent (by
// name or by id; a name's id is Wwise's FNV-1 hash of the lower-cased name) returns a new playing id and
// records the event, its game object and the time in `Posted`; StopPlayingID marks that playing event
// stopped. Sound banks loaded from memory (R2API's SoundAPI) are read for their bank id (the BKHD chunk)
// and listed in `LoadedBanks`. An AkEvent posts its event at Start when its trigger list holds the Start
// trigger.
using System.Collections.Generic;
using StandIn;
using UnityEngine;

public partial class AkEvent : global::UnityEngine.MonoBehaviour
{
    // Wwise's id of its Start trigger (AkTriggerHandler.START_TRIGGER_ID), in a new AkEvent's list
    public const int START_TRIGGER_ID = 1281810935;

    public uint eventID;
    public List<int> triggerList = new List<int> { START_TRIGGER_ID };

    private void Start()
    {
        if (triggerList.Contains(START_TRIGGER_ID)) AkSoundEngine.PostEvent(eventID, gameObject);
    }
}

public static partial class AkSoundEngine
{
    public sealed class PostedEvent
    {
        public uint playingId;
        public uint eventId;
        public string eventName;
        public GameObject gameObject;
        public float time;
        public bool stopped;
        public float stopTime;
        public override string ToString() => (eventName ?? eventId.ToString()) + " #" + playingId + (stopped ? " (stopped)" : "");
    }

    public const uint AK_INVALID_PLAYING_ID = 0;
    public const uint AK_INVALID_BANK_ID = 0;

    public static readonly List<PostedEvent> Posted = new List<PostedEvent>();
    public static readonly List<uint> LoadedBanks = new List<uint>();
    private static uint s_nextPlayingId = 1;

    static AkSoundEngine()
    {
        Engine.OnReset += () => { Posted.Clear(); LoadedBanks.Clear(); s_nextPlayingId = 1; };
    }

    // Wwise's id of a named object: 32-bit FNV-1 of the lower-cased name
    public static uint GetIDFromString(string in_pszString)
    {
        uint hash = 2166136261;
        foreach (char c in in_pszString.ToLowerInvariant())
        {
            hash *= 16777619;
            hash ^= (byte)c;
        }
        return hash;
    }

    public static uint PostEvent(string in_pszEventName, GameObject in_gameObjectID) =>
        Post(GetIDFromString(in_pszEventName), in_pszEventName, in_gameObjectID);

    public static uint PostEvent(uint in_eventID, GameObject in_gameObjectID) => Post(in_eventID, null, in_gameObjectID);

    // No event has the id 0: nothing plays
    private static uint Post(uint eventId, string eventName, GameObject gameObject)
    {
        if (eventId == 0) return AK_INVALID_PLAYING_ID;
        var posted = new PostedEvent { playingId = s_nextPlayingId++, eventId = eventId, eventName = eventName, gameObject = gameObject, time = Time.time };
        Posted.Add(posted);
        return posted.playingId;
    }

    public static void StopPlayingID(uint in_playingID)
    {
        foreach (PostedEvent posted in Posted)
            if (posted.playingId == in_playingID && !posted.stopped) { posted.stopped = true; posted.stopTime = Time.time; }
    }


    // Loads a bank from its bytes: a Wwise bank starts with a BKHD chunk ("BKHD", size, version, bank id)
    internal static uint LoadBankMemoryCopy(byte[] bank)
    {
        if (bank == null || bank.Length < 16 || bank[0] != 'B' || bank[1] != 'K' || bank[2] != 'H' || bank[3] != 'D')
            return AK_INVALID_BANK_ID;
        uint bankId = System.BitConverter.ToUInt32(bank, 12);
        if (!LoadedBanks.Contains(bankId)) LoadedBanks.Add(bankId);
        return bankId;
    }
}

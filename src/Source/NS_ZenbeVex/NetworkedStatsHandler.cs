namespace NS_ZenbeVex
{
    public struct NetworkedStats
    {
    }

    public class NetworkedStatsHandler : CharacterModComponent
    {
        public NetworkedStats GetNetworkedStats() { return default; }
        public void SetNetworkedStats(NetworkedStats networkedStats) { }
    }
}

namespace NS_ZenbeVex
{
    public class PowerLevelHandler : CharacterModComponent
    {
        public static void OnExperienceGained(ulong expGained) { }
        public static void ResetStaticData() { }
    }
}

// The character pack as the BepInEx plug-in it is in the game: it depends on ZenbeVex and registers its two
// survivors, Zenbe and Vex, their duo skill and its other content (PackContent).
using BepInEx;
using NS_ZenbeVex;

namespace Example.Pack
{
    [BepInDependency(MainPlugin.MOD_UID)]
    [BepInPlugin(GUID, "SaiyanPack", "1.0.0")]
    public class PackPlugin : BaseUnityPlugin
    {
        public const string GUID = "com.example.SaiyanPack";
        public const string DuoSkillName = "Final Galick Kamehameha";

        public static SaiyanRegistration Zenbe { get; private set; }
        public static SaiyanRegistration Vex { get; private set; }

        private void Awake()
        {
            SaiyanRegistration.Events.Clear();
            Zenbe = new SaiyanRegistration("Zenbe");
            Vex = new SaiyanRegistration("Vex");

            DuoSkillManager.AddDuoSkillRegistration<ZenbeDuoKamehameha>(DuoSkillName, Zenbe.CharacterName, typeof(ZenbeDuoKamehameha));
            DuoSkillManager.AddDuoSkillRegistration<VexDuoGalickGun>(DuoSkillName, Vex.CharacterName, typeof(VexDuoGalickGun));
            PackContent.Register(Zenbe, Vex);
        }
    }
}

/*
 * Holds a flat set of named unsigned 32-bit identifiers as static read-only fields, so other code
 * can refer to each value by name instead of by its number. Nothing here computes, validates or
 * groups the values; each one is an independent literal. The names follow a loose scheme of
 * category prefixes (aura_, beam_fire_, explosion_, flight_, hits_, primary_swing_ and so on), but
 * the numbers themselves carry no relation the code relies on.
 */
namespace NS_ZenbeVex
{
    /// <summary>
    /// Static, so it cannot be instantiated; callers read the fields directly as BaseSounds.name.
    /// </summary>
    public static class BaseSounds
    {
        /// <summary>
        /// These are static readonly rather than const, so callers read them at run time instead of
        /// copying the literal into their own compiled code. A changed value here therefore reaches
        /// callers without rebuilding them.
        /// </summary>
        public static readonly uint aura_kaioken_start = 4182718650;
        public static readonly uint aura_ssb = 1093048493;
        public static readonly uint aura_ssg = 1093048488;
        public static readonly uint aura_ssj = 1093048485;
        public static readonly uint aura_ssj2 = 885148557;
        public static readonly uint aura_ssj3 = 885148556;
        public static readonly uint aura_ssr = 1093048509;
        public static readonly uint awakening = 1173373284;
        public static readonly uint beam_fire_3 = 1135243009;
        public static readonly uint beam_fire_4 = 1135243014;
        public static readonly uint beam_fire_5 = 1135243015;
        public static readonly uint dodges = 3862541349;
        public static readonly uint duoskill_finalkamehameha_charge_voice = 4076339577;
        public static readonly uint duoskill_finalkamehameha_fire = 1364466146;
        public static readonly uint explosion_0 = 1278156267;
        /// <summary>
        /// The _long variant is a separate literal, not derived from explosion_0, so editing one
        /// leaves the other untouched.
        /// </summary>
        public static readonly uint explosion_0_long = 3573021836;
        public static readonly uint explosion_1 = 1278156266;
        public static readonly uint flight_boost_loop = 2786942980;
        public static readonly uint flight_boost_start = 2000965522;
        public static readonly uint flight_halt = 2295899371;
        public static readonly uint flight_loop = 3573912444;
        public static readonly uint galickgun_charge = 1156681035;
        public static readonly uint hit_large_S = 963694922;
        public static readonly uint hits_large = 3454100767;
        public static readonly uint hits_medium = 2272601291;
        public static readonly uint hits_small = 3241431275;
        public static readonly uint jump = 3833651337;
        public static readonly uint kaioken_ascend = 3295243514;
        public static readonly uint kamehameha_charge = 626804900;
        public static readonly uint kamehameha_fire = 1713960332;
        public static readonly uint kamehamehax10_charge = 1638829599;
        public static readonly uint kamehamehax10_fire = 528355175;
        public static readonly uint kiblast_fire = 4120980820;
        public static readonly uint kicharge_end = 4052137271;
        public static readonly uint kicharge_loop = 1301431578;
        public static readonly uint kicharge_start = 2818766628;
        public static readonly uint levelup = 1994668398;
        public static readonly uint melee_hit = 1255748329;
        public static readonly uint movement_dash = 1679728237;
        public static readonly uint outro_music = 3537459614;
        public static readonly uint power_down = 2771325471;
        /// <summary>
        /// Numbered series like prepare_move_0/1 and primary_swing_0/1/2 are separate fields, not
        /// an array, so code that picks one by index has to map the index itself.
        /// </summary>
        public static readonly uint prepare_move_0 = 3836624155;
        public static readonly uint prepare_move_1 = 3836624154;
        public static readonly uint primary_swing_0 = 3599424331;
        public static readonly uint primary_swing_1 = 3599424330;
        public static readonly uint primary_swing_2 = 3599424329;
        public static readonly uint rumble = 157639802;
        public static readonly uint swings = 2597336356;
        public static readonly uint transformation = 1019635502;
        public static readonly uint transformation_ui = 739608199;
        public static readonly uint transformation_ui_cutscene = 4195920210;
        public static readonly uint transmission = 3258270161;
    }
}

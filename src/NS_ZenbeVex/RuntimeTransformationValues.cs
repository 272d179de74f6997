/*
 * Tracks experience and level for one transformation. Experience is added freely, and a level-up
 * happens only when CheckLevelUp finds the stored amount at or above the current requirement. The
 * requirement starts at 125 and grows by 75 per level. Initialise must run first to set level 1
 * and its requirement.
 */
namespace NS_ZenbeVex
{

    public struct RuntimeTransformationValues
    {
        public bool IsAvailable;
        public bool HasBeenUsed;
        private float CurrentExp;
        private float ExpReqForNextLevel;
        private int CurrentLevel;

        public void Initialise()
        {
            SetCurrentLevel(1);
            CalculateExpReqForNextLevel();
        }
        public int GetCurrentLevel()
        {
            return CurrentLevel;
        }
        public void SetCurrentExp(float val)
        {
            CurrentExp = val;
        }
        public void AddCurrentExp(float val)
        {
            SetCurrentExp(GetCurrentExp() + val);
        }
        public float GetCurrentExp()
        {
            return CurrentExp;
        }
        private void TriggerLevelUp()
        {
            // Carry-over is taken before the reset and before the requirement is recomputed.
            // Example: 230 exp at level 1 (needs 125) leaves 105 toward level 2, which needs 200.
            float ExpCarryOn = GetCurrentExp() - ExpReqForNextLevel;
            SetCurrentExp(0.0f);
            SetCurrentLevel(CurrentLevel + 1);
            CalculateExpReqForNextLevel();
            AddCurrentExp(ExpCarryOn);
        }
        public void DEBUG_LevelUp()
        {
            // Sets exp to exactly the requirement, so the next CheckLevelUp passes the >= test
            // with zero carry-over.
            SetCurrentExp(ExpReqForNextLevel);
        }
        private void CalculateExpReqForNextLevel()
        {
            ExpReqForNextLevel = 125.0f + (CurrentLevel - 1) * 75.0f;
        }
        public float GetExpRatio()
        {
            return CurrentExp / ExpReqForNextLevel;
        }
        public bool CheckLevelUp()
        {
            bool LeveledUp = false;
            // Levels at most once per call; if the carry-over still meets the new requirement,
            // another call is needed.
            if (CurrentExp >= ExpReqForNextLevel)
            {
                LeveledUp = true;
                TriggerLevelUp();
            }
            return LeveledUp;
        }
        public void SetCurrentLevel(int newLevel)
        {
            CurrentLevel = newLevel;
        }
        public int GetLevelForUltraInstinctMastery()
        {
            return 10;
        }
    }

}

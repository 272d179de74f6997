namespace NS_ZenbeVex
{
    // The skill family slots that change with the transformation; TRANSFORM is the unique skill family (MainPlugin.UniqueSkillFamilyIndex)
    public enum ETransformableSkillSlots
    {
        TRANSFORM = 4
    }
}

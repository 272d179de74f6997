// Stand-in for UnityEngine.Serialization: the attribute naming a field's former serialized name
// (meaningful only to Unity's asset loading, which the stand-in doesn't have).
namespace UnityEngine.Serialization
{
    [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
    public partial class FormerlySerializedAsAttribute : System.Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
        public string oldName { get; }
    }
}

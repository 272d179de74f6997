// Stand-in for Unity's Addressables references: only the types, as fields of RoR2 components that the
// mod sets to null (e.g. ProjectileController.ghostPrefabAddress). Nothing is loaded by address.
namespace UnityEngine.AddressableAssets
{
    public partial class AssetReference
    {
    }
    public partial class AssetReferenceT<TObject> : global::UnityEngine.AddressableAssets.AssetReference
    {
    }
    public partial class AssetReferenceGameObject : global::UnityEngine.AddressableAssets.AssetReferenceT<UnityEngine.GameObject>
    {
    }
}

/*
 * Component with no members; CharacterSkinCatalog.AddController adds it to each body that gets
 * skins.
 */
namespace NS_ZenbeVex;

using R2API;
using UnityEngine;

public class BodySkinCatalogProxy : MonoBehaviour {
}

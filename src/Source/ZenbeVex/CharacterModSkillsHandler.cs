/*
 * Network behaviour that holds a reference to a character's ultimate skill slot.
 */
using RoR2;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.Serialization;

namespace NS_ZenbeVex
{
	public class CharacterModSkillsHandler : NetworkBehaviour
	{
		[FormerlySerializedAs("skillUlt")]
		public GenericSkill ultimate;
	}
}

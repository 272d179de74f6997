/*
 * Keeps a static list of named duo skills. Each entry holds the characters that take part and the
 * entity state Type each character uses. Adding under a new name creates a registration with one
 * element, while adding under a known name appends an element to the stored registration. Every
 * added element also registers the generic state type T through MainPlugin. Registrations can be
 * looked up by skill name or by any character that takes part.
 */
namespace NS_ZenbeVex;

using System.Collections.Generic;
using System.Linq;
using EntityStates;
using UnityEngine;
using UnityEngine.Networking;
using Language = RoR2.Language;

/// <summary>
/// This is a value type, but its element list is a reference, so copies returned by lookups share
/// the same stored elements.
/// </summary>
public struct DuoSkillRegistration {
	public string DuoSkillName;
	public List<DuoSkillElement> DuoSkillElements;

	public static DuoSkillRegistration Create<T>(string _DuoSkillName, string _CharacterName, System.Type _DuoSkillClassType) where T : EntityState {
		DuoSkillRegistration duoSkillRegistration = new DuoSkillRegistration();
		duoSkillRegistration.DuoSkillName = _DuoSkillName;
		duoSkillRegistration.DuoSkillElements = new List<DuoSkillElement>();

		duoSkillRegistration.AddElement<T>(_CharacterName, _DuoSkillClassType);

		return duoSkillRegistration;
	}

	public void AddElement<T>(string characterName, System.Type duoSkillClassType) where T : EntityState {
		// Duplicates are not checked, so the same character can be added more than once.
		this.DuoSkillElements.Add(new DuoSkillElement(characterName, duoSkillClassType));
		// T is passed to MainPlugin separately from the Type stored in the element; the two are
		// not tied together here.
		MainPlugin.RegisterEntityStateUnique<T>();

		MainPlugin.DebugLog("DuoSkillRegistration::AddElement(); CharacterName = " + characterName + " | DuoSkillClassType = " + duoSkillClassType.Name);
	}

	public bool HasCharacter(string characterName) {
		// True when at least one element has exactly this name, compared with ordinal
		// case-sensitive string equality.
		return this.DuoSkillElements.Where(x => x.CharacterName == characterName).Count() > 0;
	}
}

public struct DuoSkillElement {
	public readonly string CharacterName;
	public readonly System.Type DuoSkillClassType;

	public DuoSkillElement(string _CharacterName, System.Type _DuoSkillClassType) {
		this.CharacterName = _CharacterName;
		this.DuoSkillClassType = _DuoSkillClassType;
	}
}

public static class DuoSkillManager {
	/// <summary>
	/// Grows by one slot for each new skill name and keeps insertion order.
	/// </summary>
	private static DuoSkillRegistration[] s_duoSkillRegistrations = new DuoSkillRegistration[0];

	public static void AddDuoSkillRegistration<T>(string _DuoSkillName, string _CharacterName, System.Type _DuoSkillClassType) where T : EntityState {
		if (HasDuoSkillRegistration(_DuoSkillName) == false) {
			DuoSkillRegistration newDuoSkillRegistration = DuoSkillRegistration.Create<T>(_DuoSkillName, _CharacterName, _DuoSkillClassType);

			// Copies the entries out, reallocates one slot larger, copies them back, then writes
			// the new entry last. For example, 2 entries become 3, with the new entry at index 2.
			DuoSkillRegistration[] tmpDuoSkillRegistrations = new DuoSkillRegistration[s_duoSkillRegistrations.Length];
			s_duoSkillRegistrations.CopyTo(tmpDuoSkillRegistrations, 0);
			s_duoSkillRegistrations = new DuoSkillRegistration[s_duoSkillRegistrations.Length + 1];
			tmpDuoSkillRegistrations.CopyTo(s_duoSkillRegistrations, 0);

			s_duoSkillRegistrations[s_duoSkillRegistrations.Length - 1] = newDuoSkillRegistration;

			MainPlugin.DebugLog("AddDuoSkillRegistration(); Added new Duo Skill : " + _DuoSkillName);
		}
		else {
			MainPlugin.DebugLog("AddDuoSkillRegistration(); Duo Skill Already Exists; Updating Only... : " + _DuoSkillName);
			UpdateDuoSkillRegistration<T>(_DuoSkillName, _CharacterName, _DuoSkillClassType);
		}
	}

	private static void UpdateDuoSkillRegistration<T>(string _DuoSkillName, string _CharacterName, System.Type _DuoSkillClassType) where T : EntityState {
		// GetDuoSkillRegistration returns a ref, so AddElement runs on the stored struct rather
		// than on a copy.
		GetDuoSkillRegistration(_DuoSkillName).AddElement<T>(_CharacterName, _DuoSkillClassType);
	}

	public static bool HasDuoSkillRegistration(string duoSkillName) {
		bool found = false;
		for (int i = 0; i < s_duoSkillRegistrations.Length; i++) {
			if (s_duoSkillRegistrations[i].DuoSkillName == duoSkillName) {
				found = true;
				break;
			}
		}
		return found;
	}

	/// <summary>
	/// Returning a ref lets callers change the stored registration in place.
	/// </summary>
	public static ref DuoSkillRegistration GetDuoSkillRegistration(string duoSkillName) {
		for (int i = 0; i < s_duoSkillRegistrations.Length; i++) {
			if (s_duoSkillRegistrations[i].DuoSkillName == duoSkillName) {
				return ref s_duoSkillRegistrations[i];
			}
		}

		MainPlugin.DebugLog("GetDuoSkillRegistration(); Failed, returning invalid struct...");
		return ref s_duoSkillRegistrations[0];
	}

	/// <summary>
	/// Returns copies in registration order; their element lists are the same list objects as the
	/// stored ones.
	/// </summary>
	public static List<DuoSkillRegistration> FindDuoSkillRegistrationByCharacterName(string characterName) {
		List<DuoSkillRegistration> registrationList = new List<DuoSkillRegistration>();

		for (int i = 0; i < s_duoSkillRegistrations.Length; i++) {
			if (s_duoSkillRegistrations[i].HasCharacter(characterName) == true) {
				registrationList.Add(s_duoSkillRegistrations[i]);
			}
		}

		return registrationList;
	}
}

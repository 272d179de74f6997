/*
 * Builds the transformation roster as fresh objects: one method returns every form at once, and
 * the other returns a single form chosen by a fixed index. Both methods allocate new instances on
 * every call, so callers never share state through them. The array order and the switch cases
 * describe the same 27-entry table, running from the base form at 0 to the strongest Kaioken tier
 * at 26. A new form has to go in at the same position in both.
 */
using BepInEx;
using HG;
using KinematicCharacterController;
using On;
using R2API;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.AddressableAssets;
using UnityEngine.Events;

namespace NS_ZenbeVex
{
	public static class GeneratedTransformations
	{
		public static TransformationState[] GenerateAllTransformations()
		{
			//This is a runtime initialization of the object to correctly Init and return fully instantiated values per tier. Expensive.
			return new TransformationState[] {
				new TBaseForm(),
				new TSuperSaiyan(),
				new TSuperSaiyan2(),
				new TSuperSaiyan3(),
				new TSuperSaiyanGod(),
				new TSuperSaiyanBlue(),
				new TUltraInstinct(),
				new TSuperSaiyanRage(),
				new TSuperSaiyanGod3(),
				new TSuperSaiyanBlue3(),
				new TSuperSaiyanRose(),
				new TSuperSaiyan4(),
				new TAscendedSuperSaiyan(),
				new TUltraSuperSaiyan(),
				new TSuperSaiyanBlueEvolved(),
				new TSuperSaiyanBlueEvolved3(),
				new TSuperSaiyan5(),
				new TSuperSaiyanAType(),
				new TSuperSaiyanCType(),
				new TLegendarySuperSaiyan(),
				new TLegendarySuperSaiyan3(),
				new TKaiokenNone(),
				new TKaioken(),
				new TKaiokenx3(),
				new TKaiokenx10(),
				new TKaiokenx20(),
				new TKaiokenx100(),
			};
		}

		public static TransformationState GenerateTransformation(int idx)
		{
			// Indices 21 to 26 form the Kaioken group, which starts with TKaiokenNone as its base
			// entry.
			switch (idx)
			{
				case 0:
					return new TBaseForm();
				case 1:
					return new TSuperSaiyan();
				case 2:
					return new TSuperSaiyan2();
				case 3:
					return new TSuperSaiyan3();
				case 4:
					return new TSuperSaiyanGod();
				case 5:
					return new TSuperSaiyanBlue();
				case 6:
					return new TUltraInstinct();
				case 7:
					return new TSuperSaiyanRage();
				case 8:
					return new TSuperSaiyanGod3();
				case 9:
					return new TSuperSaiyanBlue3();
				case 10:
					return new TSuperSaiyanRose();
				case 11:
					return new TSuperSaiyan4();
				case 12:
					return new TAscendedSuperSaiyan();
				case 13:
					return new TUltraSuperSaiyan();
				case 14:
					return new TSuperSaiyanBlueEvolved();
				case 15:
					return new TSuperSaiyanBlueEvolved3();
				case 16:
					return new TSuperSaiyan5();
				case 17:
					return new TSuperSaiyanAType();
				case 18:
					return new TSuperSaiyanCType();
				case 19:
					return new TLegendarySuperSaiyan();
				case 20:
					return new TLegendarySuperSaiyan3();
				case 21:
					return new TKaiokenNone();
				case 22:
					return new TKaioken();
				case 23:
					return new TKaiokenx3();
				case 24:
					return new TKaiokenx10();
				case 25:
					return new TKaiokenx20();
				case 26:
					return new TKaiokenx100();
				// Any index outside 0 to 26, negative ones included, yields null, so callers must
				// check the result before using it.
				default:
					return null;
			}
		}
	}
}

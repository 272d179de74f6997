/*
 * Growable array wrapper that allocates a new backing array on every add and remove. It returns
 * elements and the backing array by ref, and it can call a delegate with an element just before
 * that element is removed.
 */
namespace NS_ZenbeVex;
using R2API.Utils;
using RoR2;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Networking;
using HG;

public class DynamicArray<T> {

	// Variables //
	private T[] m_arrayData = new T[0];

	// Delegates //
	public delegate void OnElementRemoved_DelegateDeclaration(T removedElement);
	public OnElementRemoved_DelegateDeclaration m_onElementRemoved_Delegate;


	// Functions //
	public bool AddElementUnique(T newArrayElement) {
		bool result = false;


		// Linear search using EqualityComparer<T>.Default, so reference types that do not override
		// Equals are compared by reference.
		if (this.FindFirstElementIndex(x => EqualityComparer<T>.Default.Equals(x, newArrayElement)) == -1) {
			this.AddElement(newArrayElement);
			result = true;
		}

		return result;
	}

	public void AddElement(T newArrayElement) {
		T[] tmpArray = new T[this.m_arrayData.Length];
		this.m_arrayData.CopyTo(tmpArray, 0);
		this.m_arrayData = new T[this.m_arrayData.Length + 1];
		tmpArray.CopyTo(this.m_arrayData, 0);

		this.m_arrayData[this.m_arrayData.Length - 1] = newArrayElement;
	}

	public ref T AccessElement(int idx) {
		return ref this.m_arrayData[idx];
	}

	/// <summary>
	/// An index of -1, which is what FindFirstElementIndex returns when nothing matches, does
	/// nothing. Any other out-of-range index also does nothing.
	/// </summary>
	public void RemoveElement(int idx) {
		if (idx != -1) {
			if (idx >= 0 && idx < this.m_arrayData.Length) {
				List<T> tmpList = new List<T>();
				tmpList.AddRange(this.m_arrayData);

				// The callback sees the element while it is still in the array.
				if (this.m_onElementRemoved_Delegate != null)
					this.m_onElementRemoved_Delegate.Invoke(this.AccessElement(idx));

				tmpList.RemoveAt(idx);

				this.m_arrayData = tmpList.ToArray();
			}
		}
	}

	public void RemoveAllElements() {
		this.m_arrayData = new T[0];
	}

	/// <summary>
	/// Returns the index of the first match, or -1 if nothing matches or the array is empty.
	/// </summary>
	public int FindFirstElementIndex(System.Predicate<T> pred) {
		int id = -1;

		for (int i = 0; i < this.GetCount(); i++) {
			if (pred(this.AccessElement(i))) {
				id = i;
				break;
			}
		}

		return id;
	}

	public int GetCount() {
		return this.m_arrayData.Length;
	}

	/// <summary>
	/// Returns a ref to the field, so assigning through it replaces the storage. Because adds and
	/// removes swap in new arrays, an array reference kept by a caller stops following later
	/// changes.
	/// </summary>
	public ref T[] AccessArray() {
		return ref this.m_arrayData;
	}
}

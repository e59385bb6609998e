/*
 * Wraps an existing dictionary behind the IDictionary interface so callers can read it but not
 * change it through the wrapper. Reads are forwarded to the wrapped instance. Every mutating
 * member is an explicit interface implementation that throws NotSupportedException, so those
 * members don't appear on the class itself and only a cast reaches them. A second partial
 * declaration adds a debugger proxy that shows the entries as a flat array.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System;

namespace Bingo {
	/// <summary>
	/// A read-only dictionary from .NET 4.0 Final Profile.
	/// </summary>
	public partial class ReadOnlyDictionary<TKey, TValue> : IDictionary<TKey, TValue> {
		/// <summary>
		/// Held by reference, not copied, so changes made to the source dictionary show through the
		/// forwarding reads.
		/// </summary>
		private readonly IDictionary<TKey, TValue> _dict;

		/// <summary>
		/// Initializes a new instance of the ReadOnlyDictionary class that wraps the specified 
		/// dictionary. Since ReadOnlyDictionary is itself read-only, mutations to 
		/// the original (wrapped) dictionary are allowed, and those modification will 
		/// be then visible to consumers of this ReadOnlyDictionary. The 
		/// underlying dictionary will become hidden--shielded behind the wrapper.
		/// </summary>
		/// <param name="dictionary">The dictionary to wrap.</param>
		public ReadOnlyDictionary(IDictionary<TKey, TValue> dictionary) {
			// Rejecting null here means no later forward has to check it.
			if (dictionary == null) {
				throw new ArgumentNullException("dictionary");
			}

			_dict = dictionary;
		}

		/// <summary>
		/// Reachable only through an IDictionary reference; always throws.
		/// </summary>
		void IDictionary<TKey, TValue>.Add(TKey key, TValue value) {
			throw new NotSupportedException();
		}

		/// <summary>
		/// Determines whether the underlying dictionary contains the specified key.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns>
		/// true if the underlying dictionary contains the element with the specified key; otherwise, false.
		/// </returns>
		public bool ContainsKey(TKey key) {
			return _dict.ContainsKey(key);
		}

		/// <summary>
		/// Gets an ICollection containing the keys of the underlying dictionary.
		/// </summary>
		/// <value>
		/// A ICollection containing the keys of the underlying dictionary.
		/// </value>
		public ICollection<TKey> Keys {
			get {
				// Built anew from the keys present at each access, so entries added to or removed
				// from the source show here as they do in ContainsKey.
				return new ReadOnlyCollection<TKey>(new List<TKey>(_dict.Keys));
			}
		}

		bool IDictionary<TKey, TValue>.Remove(TKey key) {
			throw new NotSupportedException();
		}

		/// <summary>
		/// Gets the value associated with the specified key.
		/// </summary>
		/// <param name="key">The key of the value to get.</param>
		/// <param name="value">When this method returns, the value associated with the specified key, if the key is found; 
		/// otherwise, a null reference (Nothing in Visual Basic) if the underlying dictionary is a reference type, or the 
		/// default value of the TValue type. This parameter is passed uninitialized.</param>
		/// <returns>
		/// true if the object that implements IDictionary(Of TKey, TValue) contains an element with the specified key; 
		/// otherwise, false.
		/// </returns>
		public bool TryGetValue(TKey key, out TValue value) {
			// A missing key yields false and the default value of TValue rather than an exception.
			return _dict.TryGetValue(key, out value);
		}

		/// <summary>
		/// Gets a collection containing the values in the underlying dictionary.
		/// </summary>
		/// <value>
		/// A collection containing the values in the underlying dictionary.
		/// </value>
		public ICollection<TValue> Values {
			get {
				// Built anew at each access, as Keys is, so a value replaced in the source shows
				// here as it does through the indexer.
				return new ReadOnlyCollection<TValue>(new List<TValue>(_dict.Values));
			}
		}

		/// <summary>
		/// Gets or sets the <typeparam ref="TValue"/> with the specified key.
		/// </summary>
		/// <value>The element.</value>
		/// <remarks>
		/// Because ReadOnlyDictionary is read-only, the setter throws an exception.
		/// </remarks>
		public TValue this[TKey key] {
			get {
				// A missing key throws whatever the wrapped dictionary throws, which is
				// KeyNotFoundException for a Dictionary.
				return _dict[key];
			}
			// The setter stays public to satisfy the interface but always throws.
			set {
				throw new NotSupportedException();
			}
		}

		void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item) {
			throw new NotSupportedException();
		}

		void ICollection<KeyValuePair<TKey, TValue>>.Clear() {
			throw new NotSupportedException();
		}

		/// <summary>
		/// Determines whether the underlying dictionary contains a specific key value pair.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns>
		/// true if the specified key value pair was found; otherwise, false.
		/// </returns>
		bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item) {
			// Matches key and value together, using the wrapped dictionary's comparison.
			return _dict.Contains(item);
		}

		/// <summary>
		/// Copies the elements of the dictionary to an array, starting at a particular array index.
		/// </summary>
		/// <param name="array">Array.</param>
		/// <param name="arrayIndex">Array index.</param>
		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) {
			// Bounds and size checks are left to the wrapped dictionary.
			_dict.CopyTo(array, arrayIndex);
		}

		public int Count {
			get { return _dict.Count; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance is read only.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is read only; otherwise, <c>false</c>.
		/// </value>
		bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly {
			get {
				// The user can't change the state of the
				// ReadOnlyDictionary by changing the underlying dictionary any more
				// than he can by changing the "read only" dictionary
				return true;
			}
		}

		bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item) {
			throw new NotSupportedException();
		}

		/// <summary>
		/// Returns an enumerator that iterates through the underlying dictionary.
		/// </summary>
		/// <returns>
		/// An enumerator that iterates through the underlying dictionary.
		/// </returns>
		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() {
			// Enumerates the live source, so changing it during a loop follows that dictionary's
			// rules; a Dictionary throws InvalidOperationException.
			return _dict.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return _dict.GetEnumerator();
		}
	}

	[DebuggerTypeProxy(typeof(ReadOnlyDictionaryDebugView<,>))]
	public partial class ReadOnlyDictionary<TKey, TValue> {}

	/// <summary>
	/// The debugger builds this with the wrapper instance. Items copies every entry into an array,
	/// and RootHidden shows those entries directly instead of under an Items node.
	/// </summary>
	internal sealed class ReadOnlyDictionaryDebugView<TKey, TValue> {
		// Fields
		private IDictionary<TKey, TValue> dict;

		// Methods
		public ReadOnlyDictionaryDebugView(ReadOnlyDictionary<TKey, TValue> dictionary) {
			if (dictionary == null) {
				throw new System.ArgumentNullException("dictionary");
			}
			this.dict = dictionary;
		}

		// Properties
		[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
		public KeyValuePair<TKey, TValue>[] Items {
			get {
				KeyValuePair<TKey, TValue>[] array = new KeyValuePair<TKey, TValue>[this.dict.Count];
				this.dict.CopyTo(array, 0);
				return array;
			}
		}
	}
}

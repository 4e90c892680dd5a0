/*
 * Keeps name and object pairs in a serialized list and hands them out, in list order, as key-value
 * pairs; entries with the same name stay separate pairs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serialized name and object pairs; several entries may share a name.
/// </summary>
[System.Serializable]
public class ObjectDictionary : IEnumerable<KeyValuePair<string, Object>> {

	[System.Serializable]
	public class Entry {
		public string name;
		public Object value;
	}

	public List<Entry> entries = new List<Entry>();

	public int Count {
		get { return entries.Count; }
	}

	/// <summary>
	/// Pairs are built afresh on each pass, so later edits to entries show up next time; changing
	/// the list during a pass makes the List enumerator throw.
	/// </summary>
	public IEnumerator<KeyValuePair<string, Object>> GetEnumerator () {
		foreach (Entry e in entries) {
			yield return new KeyValuePair<string, Object>(e.name, e.value);
		}
	}

	IEnumerator IEnumerable.GetEnumerator () {
		return GetEnumerator();
	}
}

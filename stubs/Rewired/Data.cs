// Stands in for Rewired.Data.UserDataStore and UserDataStore_PlayerPrefs (saves through PlayerPrefs).
using UnityEngine;

namespace Rewired.Data {
	public abstract class UserDataStore : MonoBehaviour {
		public abstract void Save ();
	}

	public class UserDataStore_PlayerPrefs : UserDataStore {
		public override void Save () {
			PlayerPrefs.Save();
		}
	}
}

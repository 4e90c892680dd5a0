// Stands in for Rewired's ReInput (input system entry point): ready once an InputManager has started, with the players its data gives.
using System.Collections.Generic;

namespace Rewired {
	public static class ReInput {
		static InputManager_Base manager;
		static PlayerHelper _players;

		public static bool isReady { get { return manager != null; } }

		public static PlayerHelper players { get { return _players ?? (_players = new PlayerHelper()); } }

		// A new manager with no live predecessor (first run, after a scene swap or PlayerLoop.Reset) starts the players clean.
		internal static void Start (InputManager_Base m) {
			if (manager != null) return;
			manager = m;
			players.Grow(m.playerCount);
			foreach (Player p in players.Players) p.Reset(m.mapCategories);
		}

		internal static InputAction FindAction (string name) {
			if (manager == null || manager.actions == null) return null;
			return manager.actions.Find(a => a.name == name);
		}

		internal static InputAction FindAction (int id) {
			if (manager == null || manager.actions == null) return null;
			return manager.actions.Find(a => a.id == id);
		}

		public sealed class PlayerHelper {
			readonly List<Player> list = new List<Player>();

			// Players are kept across managers, like the controllers plugged in for them.
			internal void Grow (int count) {
				while (list.Count < count) list.Add(new Player());
			}

			public IList<Player> Players { get { return list; } }

			public int playerCount { get { return list.Count; } }

			public Player GetPlayer (int playerId) {
				return list[playerId];
			}
		}
	}
}

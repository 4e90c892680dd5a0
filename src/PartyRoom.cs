using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// The party at the end of the FINISH room. The gift carrier gets in first and takes the podium;
/// everyone after that is counted in arrival order.
/// </summary>
public class PartyRoom : MonoBehaviour {
	public GameObject visuals;
	public Transform podium;
	public Transform podiumTop;
	public TextMeshPro resultsText;

	[SerializeField] float orderTime = 3f;

	[HideInInspector] public bool FOUND_SECRET;

	public bool Entered { get; private set; }

	void Awake () {
		// Registered in Awake, because death zones and the finish room ask for it from their first
		// frame on.
		GameManager.partyRoom = this;
		podium.gameObject.SetActive(false);
		resultsText.gameObject.SetActive(false);
	}

	void OnTriggerEnter2D (Collider2D other) {
		if (!other.CompareTag("SquishHitbox") || !other.isTrigger) {
			return;
		}

		Player player = other.GetComponentInParent<Player>();
		if (player == null) {
			return;
		}

		// Nobody counts before the gift carrier is in, so the first one reported is the winner.
		if (!Entered) {
			if (!player.hasGift) {
				return;
			}
			Entered = true;
		}

		GameManager.PlayerReachedParty(player);
	}

	public void SpawnPodium (Player winner) {
		podium.gameObject.SetActive(true);
		winner.transform.position = podiumTop.position;
		winner.rbody.velocity = Vector2.zero;
		GameManager.gift.SetWon();
		StartCoroutine(winner.face.ReactToWin());
		GameManager.smoothCam.FocusOn(podiumTop.position);
	}

	/// <summary>
	/// finished is GameManager's own list, so players who arrive while this runs join the order shown.
	/// </summary>
	public IEnumerator ConcludeLevel (List<Player> finished) {
		resultsText.gameObject.SetActive(true);
		int shown = -1;
		float t = 0f;
		while (t < orderTime) {
			if (finished.Count != shown) {
				shown = finished.Count;
				string order = "";
				for (int i = 0; i < finished.Count; i++) {
					order += (i + 1) + ". " + finished[i].PlayerName + "\n";
				}
				resultsText.text = order;
			}
			t += Time.deltaTime;
			yield return null;
		}

		GameManager.canNewLevel = true;
		UIManager.ShowNewLevelInstructions();
	}

	public void DisableVisuals () {
		visuals.SetActive(false);
	}

	public void EnableRoomVisuals () {
		visuals.SetActive(true);
	}
}

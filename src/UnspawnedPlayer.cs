/*
 * Stands in for a player before spawn, copying the player's head colour and, in the GAME_MAIN
 * scene, the active hat graphic and sorting order. In that scene it deactivates itself once the
 * game starts.
 */
using UnityEngine;
using SVGImporter;
using UnityEngine.SceneManagement;

public class UnspawnedPlayer : MonoBehaviour {

    Player player;
    [SerializeField] SVGRenderer headRenderer, hat;

    string sceneName;

    void Awake() {
        // Cached in Awake, so Init and Update both compare against the scene that was active when
        // this object woke.
        sceneName = SceneManager.GetActiveScene().name;
    }

    public void Init(Player player) {
        this.player = player;
        if (sceneName == "GAME_MAIN") {
            SVGRenderer activeHat = player.hat.GetActiveSVG();
            hat.vectorGraphics = activeHat.vectorGraphics;
            hat.sortingOrder = activeHat.sortingOrder;
        }
        headRenderer.color = player.headColor;
    }

    public void Update() {
        // While paused, the deactivation check is skipped.
        if (Time.timeScale == 0) {
            return;
        }
        if (sceneName == "GAME_MAIN" && GameManager.gameStarted) gameObject.SetActive(false);
    }
}

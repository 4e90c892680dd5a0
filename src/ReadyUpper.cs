/*
 * Tracks the players standing in this trigger zone and runs a three-second countdown on the text
 * once enough are in it. The countdown then hands the list to PlayerCreator and switches to the
 * main game scene. Update starts the countdown once, and if the count changes it cancels the
 * countdown and restores the localized prompt.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ReadyUpper : MonoBehaviour
{
    private Coroutine CRCountdown;
    private bool startedCR;
    public TMPro.TextMeshPro readyText;
    private string initialStart;
    public List<Player> readyPlayers = new List<Player>();

    [SerializeField]
    private NotReadyChecker nrc;

    // Start is called before the first frame update
    void Start()
    {
        initialStart = readyText.text;   
    }

    // Update is called once per frame
    void Update()
    {
        // Example: 4 joined players with 1 listed by nrc gives a threshold of 3, so exactly 3
        // players in the zone start the countdown. At least two players in the zone are always
        // required.
        int readyThreshold = PlayerCreator.joinedPlayers.Count - nrc.readyPlayers.Count;

        if (!startedCR && readyPlayers.Count > 1 && readyPlayers.Count == readyThreshold)
        {
            startedCR = true;
            CRCountdown = StartCoroutine("Countdown");
        }
        else if (startedCR && readyPlayers.Count != readyThreshold)
        {
            StopCoroutine(CRCountdown);
            // The countdown overwrote the prompt, so it has to be put back when cancelled.
            readyText.text = Lean.Localization.LeanLocalization.GetTranslationText("ready?");
            startedCR = false;
        }
    }

    IEnumerator Countdown()
    {
        readyText.text = "3...";
        yield return new WaitForSeconds(1);
        readyText.text = "2...";
        yield return new WaitForSeconds(1);
        readyText.text = "1...";
        yield return new WaitForSeconds(1);
        PlayerCreator.ReadyUpGame(readyPlayers);
        PlayerCreator.transitionManager.SwitchScene("GAME_MAIN");
        // switch to Game
    }

    void OnTriggerEnter2D (Collider2D other)
    {
        if (!other.CompareTag("SquishHitbox"))
            return;
        // Only colliders tagged SquishHitbox count, and the Contains check keeps each player
        // listed once.
        Player p = other.GetComponentInParent<Player>();
        if (!readyPlayers.Contains(p))
            readyPlayers.Add(p);
    }

    void OnTriggerExit2D (Collider2D other)
    {
        if (!other.CompareTag("SquishHitbox"))
            return;
        Player p = other.GetComponentInParent<Player>();
        if (readyPlayers.Contains(p))
            readyPlayers.Remove(p);
    }
}

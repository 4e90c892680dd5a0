/*
 * Marks one player's spawn spot. It shows a status badge in the player's head colour and a tick
 * with a sound while that player is in the ReadyUpper zone. Start must run before Enable and
 * Update, because those use the child objects it finds and the tween config it sets up.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
    public Player player;
    public Color storedColor;

    private SVGImporter.SVGRenderer _renderer;

    private Transform status, checkMark;

    private ReadyUpper readyUpper;

    private AudioSource _source;

    // Start is called before the first frame update
    void Start()
    {
        status = transform.Find("Status");
        // Kept hidden at scale 0 until Enable grows it to 0.2 over 1.3 seconds.
        status.localScale = Vector3.zero;

        _renderer = status.GetComponent<SVGImporter.SVGRenderer>();

        checkMark = transform.Find("Tick");
        checkMark.gameObject.SetActive(false);

        readyUpper = FindObjectOfType<ReadyUpper>();

        // checkConfig is built by its field initializer before Start runs, so this only adds the
        // ease and the 0.85 target scale.
        checkConfig.setEaseType(GoEaseType.ElasticOut).scale(0.85f, false);

        _source = GetComponent<AudioSource>();
    }

    public void Enable()
    {
        Go.to(status.transform, 1.3f, new GoTweenConfig().setEaseType(GoEaseType.ExpoInOut).scale(0.2f, false));
    }

    GoTweenConfig checkConfig = new GoTweenConfig();

    // Update is called once per frame
    void Update()
    {
        if (player != null && player.headColor != storedColor)
        {
            _renderer.color = player.headColor;
        }

        // The activeSelf checks make the tick and sound fire once per entry into the zone rather
        // than every frame.
        if (!checkMark.gameObject.activeSelf && readyUpper.readyPlayers.Contains(player))
        {
            checkMark.gameObject.SetActive(true);
            Go.killAllTweensWithTarget(checkMark);
            // Restarts the pop from zero each time, after any previous tween on the tick is
            // killed.
            checkMark.localScale = Vector3.zero;
            Go.to(checkMark, 1.2f, checkConfig);

            // For example, an sfxVol of 0.1 gives a volume of 0.6.
            _source.volume = AudioManager.sfxVol * 6;
            _source.Play();
        }
        else if (checkMark.gameObject.activeSelf && !readyUpper.readyPlayers.Contains(player))
        {
            checkMark.gameObject.SetActive(false);
        }
    }
}

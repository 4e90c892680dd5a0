using UnityEngine;

public class SplashAudio : MonoBehaviour
{
    private SVGImporter.SVGFrameAnimator ac;
    private AudioSource clip_player;
    public int frame_to_play_from;
    // Start is called before the first frame update
    void Start()
    {
        ac = GetComponent<SVGImporter.SVGFrameAnimator>();
        clip_player = GetComponent<AudioSource>();
        // Uses the saved music volume, or 1 if none is saved.
        clip_player.volume = SaveManager.GetFloat("MUSIC_VOLUME", 1f);
    }

    // Update is called once per frame
    void Update()
    {
        if (!gameObject.activeInHierarchy)
            return;
        // The check needs this exact frame to be seen in some Update. Enabling the source starts
        // the clip only if Play On Awake is set.
        if (!clip_player.enabled && ac.frameIndex == frame_to_play_from)
        {
            clip_player.enabled = true;
        }
    }

}

using UnityEngine;

public class ScrollingCredits : MonoBehaviour
{
    public Transform roller;
    public int scroll_speed;
    float h;
    Vector3 reel_in = new Vector3(0, 0, 0);
    // Start is called before the first frame update
    void Start()
    {
        // The loop point is the text's preferred height plus fixed margins of 117.5 and 250.
        h = roller.GetComponent<TMPro.TextMeshProUGUI>().textInfo.textComponent.GetPreferredValues().y + 117.5f + 250f;
    }

    // Update is called once per frame
    void Update()
    {
        roller.localPosition += Vector3.up * scroll_speed * Time.deltaTime;
        // reel_in is zero, so a negative scroll_speed keeps the roll at the start.
        if (roller.localPosition.y < reel_in.y)
        {
            roller.localPosition = reel_in;
        }

        if (roller.localPosition.y > h)
        {
            roller.localPosition = Vector3.zero;
        }
    }
}

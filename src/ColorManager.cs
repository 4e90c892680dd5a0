/*
 * Builds a random colour palette for each level in Awake and pushes it into shared materials and
 * static colours that other code reads. Hues come from a golden-ratio sequence with a random seed,
 * so successive picks land far apart on the colour wheel. A 40% dark-or-light background roll sets
 * most saturation and value choices. The foreground hue feeds the walls and decals, the background
 * hues feed GradientBackground, and one booster hue tints the boosters, seeds, grass, slam
 * platforms and gift. LogDecal keeps drawing from the same sequence and tints the big plants
 * material once per palette.
 */
using UnityEngine;

public class ColorManager : MonoBehaviour
{
    [Header("Materials")]
    public Material level_Material;
    public Material sidewall_Material;
    public Material slipperyMaterial;
    public Material boosterMaterial;
    public Material seedParticleMaterial;
    public Material inkBubbleMaterial;
    public Material slamPlatformMaterial;
    public Material giftMat;

    public static Color flatGrassColor;
    public static Color seedSwitchColor;
    public static Color seedColor;

    public static Color slamSwitchColor;

    /// <summary>
    /// Static copies of the serialized level materials, so static code can reach them.
    /// </summary>
    public static Material levelMaterial;
    public static Material sidewallMaterial;

    public static bool darkBG;

    private static float hueFG;
    private static float hueBG;
    public static Color colorBG;
    public static Color colorFG;

    [SerializeField]
    private Color colorFGOverride;

    [SerializeField]
    private Material bigPlantsMaterial;
    /// <summary>
    /// Static handle used by LogDecal. It is assigned each time a palette is picked.
    /// </summary>
    private static Material BigPlantsMaterial;

    [SerializeField]
    private Material boosterParticleMaterial;

    /// <summary>
    /// Current position in the hue sequence. Awake seeds it at random, and each NextHue call
    /// advances it.
    /// </summary>
    private static float initialHue;

    // whether the big plants material has been colored yet.
    static bool set = false;

    void Awake()
    {
        initialHue = UnityEngine.Random.Range(0f, 1f);

        levelMaterial = this.level_Material;
        sidewallMaterial = this.sidewall_Material;

        PickRandomLevelColor();
    }

    private void PickRandomLevelColor()
    {
        BigPlantsMaterial = this.bigPlantsMaterial;

        // percent chance for dark BG
        darkBG = UnityEngine.Random.Range(0f, 1f) < 0.4f;

        // so saturation -> 0 = light, mostly white-colored foregrounds, 
        // so saturation -> 1 = deep, but still vibrant foregrounds, 
        // so value -> 1 = flashy colored foregrounds
        // so value -> 0 = darker foregrounds
        float saturationFG = darkBG ? UnityEngine.Random.Range(0.5f, 0.675f) : UnityEngine.Random.Range(0.5f, 0.625f);
        float valueFG = UnityEngine.Random.Range(0.7f, 1f);

        // keep the foreground hue out of the 0.1 - 0.4 range
        do
        {
            hueFG = NextHue();
        } while (hueFG > 0.1f && hueFG < 0.4f);

        colorFG = Color.HSVToRGB(hueFG, saturationFG, valueFG);

        // Color.clear means no override. The override replaces only colorFG, so the decals below
        // still use the random hueFG.
        if (colorFGOverride != Color.clear)
        {
            colorFG = colorFGOverride;
        }

        levelMaterial.SetColor("_BaseColor", colorFG);
        sidewallMaterial.SetColor("_BaseColor", colorFG);

        // On a light background the hue sits a quarter turn away, so 0.8 becomes 0.05. A dark
        // background instead draws a fresh hue outside 0–0.4.
        hueBG = (hueFG + 0.25f) % 1;


        if (darkBG)
        {
            do
            {
                hueBG = NextHue();
            } while (hueBG > 0f && hueBG < 0.4f);
        }
        

        // Dark backgrounds are saturated and dim, with value 0.15–0.25. Light ones are pale at
        // full value.
        float saturationBG = darkBG ? UnityEngine.Random.Range(0.9f, 1f) : UnityEngine.Random.Range(0.25f, 0.35f);
        float valueBG = darkBG ? UnityEngine.Random.Range(0.15f, 0.25f) : 1f;

        colorBG = Color.HSVToRGB(hueBG, saturationBG, valueBG);

        float hueBG2 = hueBG;

        if (darkBG)
        {
            // shift the second hue away from the first one
            hueBG2 = (hueBG + 0.25f) % 1;
            // The hue starts a quarter turn away and creeps forward by 0.05–0.15 until it leaves
            // 0–0.4. For example, 0.5 becomes 0.75, then 0.85 after a slope of 0.1.
            do
            {
                float slope = UnityEngine.Random.Range(0.05f, 0.15f);

                hueBG2 = (hueBG2 + slope) % 1;
            } while (hueBG2 > 0f && hueBG2 < 0.4f);
        } else
        {
            // shift between roughly a third and a half away from the BG
            hueBG2 = (hueBG + 1.0f / UnityEngine.Random.Range(2f, 3.5f)) % 1;
        }




        Color colorBG2 = Color.HSVToRGB(hueBG2, saturationBG, valueBG);

        // The background colour becomes the bottom and colorBG2 the top. GradientBackground reads
        // these only in its Start when it builds its mesh, so setting them here in Awake lands
        // beforehand.
        GradientBackground gb = GameObject.FindObjectOfType<GradientBackground>();
        if (gb != null)
        {
            gb.SetColors(colorBG, colorBG2);
        }

        // set the decals so they fit into the form
        // so in other words make them the wall color, except darker
        float hueDecal = hueFG;
        float valueDecal = 0.5f;

        // The decal keeps the foreground's hue and saturation with value fixed at 0.5.
        Color decalColor = Color.HSVToRGB(hueDecal, saturationFG, valueDecal);
        slipperyMaterial.SetColor("_BaseColor", decalColor);




        // don't want BG and booster or seedSwitch to be too close together
        float hueBooster;

        // The inner loop always rejects 0.25–0.4. The outer loop also rejects 0.1–0.25, but only
        // on light backgrounds.
        do
        {
            do
            {
                hueBooster = NextHue();
            } while (hueBooster > 0.25f && hueBooster < 0.4f);
        } while ((hueBooster > 0.1f && hueBooster < 0.4f) && !darkBG);


        float saturationBooster = darkBG ? 0.75f : 0.7f;
        float valueBooster = darkBG ? 0.9f : 0.8f;

        float saturationParticle = darkBG ? saturationBooster - 0.15f : saturationBooster;
        float valueParticle = darkBG ? 1f : 0.55f;

        Color colorBooster = Color.HSVToRGB(hueBooster, saturationBooster, valueBooster);
        Color colorParticle = Color.HSVToRGB(hueBooster, saturationParticle, valueParticle);

        // On dark backgrounds the particles match the booster. On light ones they use the dimmer
        // colour with value 0.55.
        Color boosterParticleColor = darkBG ? colorBooster : colorParticle;

        boosterMaterial.SetColor("_BaseColor", colorBooster);

        if (boosterParticleMaterial != null)
        {
            boosterParticleMaterial.SetColor("_BaseColor", boosterParticleColor);


        }

        // The seed switch, seeds, flat grass, slam switch and gift all reuse the booster hue and
        // differ only in saturation and value.
        float hueSeedSwitch = hueBooster;
        float saturationSeedSwitch = UnityEngine.Random.Range(0.4f, 0.6f);
        float valueSeedSwitch = darkBG ? 1f : 0.4f;
        seedSwitchColor = Color.HSVToRGB(hueSeedSwitch, saturationSeedSwitch, valueSeedSwitch);


        float hueSeedSwitch2 = hueSeedSwitch;
        float saturationSeed = 0.7f;
        float valueSeed = darkBG ? 0.9f : 0.65f;
        seedColor = Color.HSVToRGB(hueSeedSwitch2, saturationSeed, valueSeed);

        // transparent, seeds are not fully opaque
        seedColor.a = 0.7058824f;

        seedParticleMaterial.SetColor("_EmisColor", seedColor);
        inkBubbleMaterial.SetColor("_BaseColor", seedColor);

        float hueGradientWall = hueBooster;
        float saturationGradientWall = darkBG ? 0.75f : 0.65f;
        float valueGradientWall = darkBG ? 1f : 0.75f;

        flatGrassColor = Color.HSVToRGB(hueGradientWall, saturationGradientWall, valueGradientWall);

        float hueSlamSwitch = hueBooster;
        float saturationSlamSwitch = saturationFG;
        // This is the foreground's saturation at 0.05 lower value, so slam platforms read as
        // slightly darker walls.
        float valueSlamSwitch = valueFG - 0.05f;

        slamSwitchColor = Color.HSVToRGB(hueSlamSwitch, saturationSlamSwitch, valueSlamSwitch);
        slamPlatformMaterial.SetColor("_BaseColor", slamSwitchColor);


        float hueGift = hueBooster;
        float saturationGift = darkBG ? 0.85f : 1f;
        float valueGift = darkBG ? 1f : 0.9f;

        float hueGiftLid = hueGift;
        float saturationGiftLid = 0.8f;
        float valueGiftLid = valueGift - 0.25f;

        // The bow takes the opposite hue on the wheel, so 0.6 becomes 0.1.
        float hueGiftBow = (hueGift + 0.5f) % 1f;
        float saturationGiftBow = darkBG ? 0.85f : 1f;
        float valueGiftBow = darkBG ? 1f : 0.75f;

        Color giftColor = Color.HSVToRGB(hueGift, saturationGift, valueGift);
        Color giftLid = Color.HSVToRGB(hueGiftLid, saturationGiftLid, valueGiftLid);
        Color giftBow = Color.HSVToRGB(hueGiftBow, saturationGiftBow, valueGiftBow);

        this.giftMat.SetColor("_BaseColor", giftColor);
        this.giftMat.SetColor("_LidColor", giftLid);
        this.giftMat.SetColor("_BowColor", giftBow);

        // Clearing this lets the next LogDecal call retint the big plants for this palette.
        set = false;

    }

    // we want the hue to always be random, but never close together
    private static float goldenRatioConjugate = 0.618034f;

    /// <summary>
    /// Returns the current hue, then advances it. Starting from 0, the sequence runs 0, 0.618,
    /// 0.236, 0.854.
    /// </summary>
    private static float NextHue()
    {
        float res = ColorManager.initialHue;
        ColorManager.initialHue += goldenRatioConjugate;
        ColorManager.initialHue %= 1f;
        return res;
    }

    /// <summary>
    /// Returns a decal colour built from the next hue. The first successful call after a palette
    /// pick also paints the big plants with colorFG as base and this colour as tip. While the
    /// material is null, set stays false and later calls keep trying.
    /// </summary>
    public static Color LogDecal()
    {
        float hue = NextHue();
        float saturation = UnityEngine.Random.Range(0.5f, 0.6f);
        float value = !darkBG ? UnityEngine.Random.Range(0.6f, 0.9f) : UnityEngine.Random.Range(0.7f, 1f);

        Color c = Color.HSVToRGB(hue, saturation, value);
               
        if (!set)
        {

            if (BigPlantsMaterial != null)
            {
                BigPlantsMaterial.SetColor("_BaseColor", colorFG);
                BigPlantsMaterial.SetColor("_TipColor", c);
                set = true;
            }
        }
        
        return c;
    }
}

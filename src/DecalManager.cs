/*
 * Prepares the shared decal resources for a level. Awake publishes the serialized plant assets,
 * material and layer mask through static fields. It pools Slippy and Flatgrass prefabs at 150 and
 * 300 instances and picks two other prefabs at random as the level's foliage, each pooled at 150
 * with its own colour from ColorManager. Start waits for the end of the frame, batches the
 * registered big plant meshes, then tints every pooled flatgrass and foliage instance.
 */
using System.Collections.Generic;
using SVGImporter;
using UnityEngine;
using System.Collections;

public class DecalManager : MonoBehaviour {

    private List<Transform> allFoliageTypes;
    public static List<Transform> plants;

    [SerializeField]
    private SVGAsset[] small, medium, large, extraLarge;
    [SerializeField]
    private Material bigPlantMaterial;

    [SerializeField]
    private LayerMask canSpawnOn;


    [Header("Decal prefabs")]
    [SerializeField]
    private Transform[] decals;
    /// <summary>
    /// These sizes equal the counts passed to ObjectPool.Add below. Start reads every slot.
    /// </summary>
    private Transform[] flatties = new Transform[300];
    private Transform[] foliage0 = new Transform[150];
    private Transform[] foliage1 = new Transform[150];
    private Color color0, color1;
    
    public static List<GameObject> big_plant_meshes = new List<GameObject>();

    public static bool existent = false;

    WaitForEndOfFrame endOfFrame = new WaitForEndOfFrame();

	void Awake()
    {
        smalls = small;
        mediums = medium;
        larges = large;
        extraLarges = extraLarge;
        BigPlantMaterial = bigPlantMaterial;
        CanSpawnOn = canSpawnOn;

        allFoliageTypes = new List<Transform>();

        foreach (Transform decal in decals)
        {
            if (decal.gameObject.CompareTag("Slippy"))
            {
                ObjectPool.Add(decal, 150);
            }
            else if (decal.gameObject.CompareTag("Flatgrass"))
            {
                ObjectPool.Add(decal, 300, flatties);
            }
            else
            {
                allFoliageTypes.Add(decal);
            }
        }

        plants = new List<Transform>();
        // At least two non-Slippy, non-Flatgrass prefabs are needed. Removing the first pick keeps
        // the second distinct: with 5 types, one is drawn from 5 and the next from the remaining
        // 4.
        int r = Random.Range(0, allFoliageTypes.Count);
        Transform t = allFoliageTypes[r];
        plants.Add(t);
        allFoliageTypes.Remove(t);
        ObjectPool.Add(t, 150, foliage0);
        r = Random.Range(0, allFoliageTypes.Count);
        t = allFoliageTypes[r];
        plants.Add(t);
        allFoliageTypes.Remove(t);
        ObjectPool.Add(t, 150, foliage1);

        color0 = ColorManager.LogDecal();
        color1 = ColorManager.LogDecal();

        // USE_CACHE stays false from here until Start has tinted the pools.
        SVGRenderer.USE_CACHE = false;
        existent = true;
    }

    IEnumerator Start()
    {
        // Waiting for the end of the frame lets BigPlant objects created in the scene add their
        // meshes before the batch is combined.
        yield return endOfFrame;

        GameObject[] plant_grafix = big_plant_meshes.ToArray();
        StaticBatchingUtility.Combine(plant_grafix, this.transform.gameObject);
        // The list is static, so clearing it keeps this level's meshes out of any later combine.
        big_plant_meshes.Clear();

        for (int i = 0; i < flatties.Length; i++)
        {
            // Flatgrass passes true, so only its brightness varies. Foliage keeps each pool's
            // colour with its mean brightness jittered.
            flatties[i].GetComponent<Pushable>().SetColor(ColorManager.flatGrassColor, true);
        }
        for (int i = 0; i < foliage0.Length; i++)
        {
            foliage0[i].GetComponent<Pushable>().SetColor(color0);
        }
        for (int i = 0; i < foliage1.Length; i++)
        {
            foliage1[i].GetComponent<Pushable>().SetColor(color1);
        }
        SVGRenderer.USE_CACHE = true;
    }

    public static SVGAsset[] smalls, mediums, larges, extraLarges;
    public static Material BigPlantMaterial;
    public static LayerMask CanSpawnOn;
}

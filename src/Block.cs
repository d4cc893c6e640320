using System.Collections.Generic;
using UnityEngine;

/**
 * <summary>
 * Add this script to an object that should be blocking RouteFinder, then give it a unique name including nothing
 * about its block status.
 * When using the builders, place a Block in TrackBuilder->Blocks to prevent a RouteFinder form finding a path
 * along this track, or generally to this Block (if it's not a TrackBlock)
 * </summary>
 */
[RequireComponent(typeof(SplineAligned))]
public class Block : MonoBehaviour
{
    /**
     * <summary>
     * Setting this tag will make this block only affect RouteFinders with the exact same filterTag
     * </summary>
     */
    [Tooltip("Only block RouteFinders with this tag, all if not set")]
    public string filterTag = string.Empty;
    /// <summary>
    /// RouteFinders are collected once in Awake, so ones created later are never blocked by this
    /// Block.
    /// </summary>
    private List<RouteFinder> toBlock = new List<RouteFinder>();
    private ISplinePosition splinePosition;


    void Awake()
    {
        splinePosition = GetComponent<SplineAligned>();
        var allRouteFinders = FindObjectsOfType<RouteFinder>();
        // An empty filterTag blocks every RouteFinder in the scene.
        if (filterTag == string.Empty)
        {
            toBlock.AddRange(allRouteFinders);
        }
        else
        {
            foreach (var t in allRouteFinders)
            {
                // CompareTag expects a tag that is defined in the project.
                if (t.CompareTag(filterTag))
                {
                    toBlock.Add(t);
                }
            }
        }
    }

    /// <summary>
    /// Enabling and disabling the Block adds or removes its spline position in each collected
    /// RouteFinder, so turning the component off lifts the block.
    /// </summary>
    void OnEnable()
    {
        foreach (RouteFinder t in toBlock)
        {
            t.AddBlock(splinePosition);
        }
    }

    void OnDisable()
    {
        foreach (RouteFinder t in toBlock)
        {
            t.RemoveBlock(splinePosition);
        }
    }
}

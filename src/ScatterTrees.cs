using UnityEngine;

/// <summary>
/// Placement settings for trees in a ring between innerRadius and outerRadius. Scatter runs once on
/// Start.
/// </summary>
public class ScatterTrees : MonoBehaviour
{
    public GameObject[] treePrefabs; // Array of tree prefabs to scatter
    public float innerRadius = 75;  // Inner radius of the annulus
    public float outerRadius = 250; // Outer radius of the annulus
    public int treeCount = 250;     // Number of trees to scatter

    void Start(){
        Scatter();
    }

    public void Scatter()
    {
    }
}

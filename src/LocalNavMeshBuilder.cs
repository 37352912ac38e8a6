using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Builds the level's NavMesh from the colliders of the map it sits on, and rebuilds it every
/// updateTimeDuration seconds while disableDymicNavMesh is false, so the walkable area follows the
/// shrinking map. CarsController switches the rebuild on and off.
/// </summary>
public class LocalNavMeshBuilder : MonoBehaviour
{
    [HideInInspector]
    public bool disableDymicNavMesh;
    [HideInInspector]
    public float updateTimeDuration = 1.5f;

    [Header("构建范围")]
    public Vector3 size = new Vector3(200, 40, 200);

    private NavMeshData navMesh;
    private NavMeshDataInstance instance;
    private List<NavMeshBuildSource> sources = new List<NavMeshBuildSource>();
    private float timeOff;

    void OnEnable()
    {
        navMesh = new NavMeshData();
        instance = NavMesh.AddNavMeshData(navMesh);
        UpdateNavMesh();
    }

    void OnDisable()
    {
        instance.Remove();
    }

    void Update()
    {
        if (disableDymicNavMesh)
        {
            return;
        }
        timeOff += Time.deltaTime;
        if (timeOff >= updateTimeDuration)
        {
            timeOff = 0;
            UpdateNavMesh();
        }
    }

    void UpdateNavMesh()
    {
        NavMeshBuilder.CollectSources(transform, ~0, NavMeshCollectGeometry.PhysicsColliders, 0, new List<NavMeshBuildMarkup>(), sources);
        NavMeshBuilder.UpdateNavMeshData(navMesh, NavMesh.GetSettingsByID(0), sources, new Bounds(transform.position, size));
    }
}

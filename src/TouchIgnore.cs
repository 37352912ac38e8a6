/*
 * Makes its UI element reject every raycast, so touches pass through it.
 */
using UnityEngine;

public class TouchIgnore : MonoBehaviour, ICanvasRaycastFilter
{
    public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
    {
        return false;
        
    }
}

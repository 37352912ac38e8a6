/*
 * Moves the object along an ellipse at a fixed height, with a tail prefab spawned as its child.
 * Each frame it eases toward the point on the ellipse and yaws to follow its own motion.
 */
using UnityEngine;

public class SharkController : MonoBehaviour {
    [Header("z轴半径")]
    public float a=15;
    [Header("x轴半径")]
    public float b = 15;
    [Header("速度")]
    public float angleSpeed=0.5f;
    public GameObject tailPrefab;
    private GameObject tailObj;
    private float angle;

    //圆上的点
    private float z;
    private float x;

    //圆上的点
    private Vector3 _pos;
    void Start () {
        tailObj = Instantiate(tailPrefab, transform);
        tailObj.transform.localRotation = Quaternion.identity;
        tailObj.transform.localPosition = Vector3.zero;
        angle = 0;
        // Angle 0 gives x = 0 and z = a, so the object starts at (0, -1.8, a).
        transform.position = new Vector3(b * Mathf.Sin(angle), -1.8f, a * Mathf.Cos(angle));
    }

    void Update () {
        angle += Time.deltaTime*angleSpeed;
        Vector3 oldPos = transform.position;
        z =a * Mathf.Cos(angle);
        x = b* Mathf.Sin(angle);
        _pos = new Vector3(x, transform.position.y, z);
        // Lerp with t = deltaTime closes only part of the gap each frame, for example about 1/60
        // at 60 fps, so the object trails the point.
        transform.position = Vector3.Lerp(transform.position, _pos, Time.deltaTime);
        Quaternion q = Quaternion.LookRotation(transform.position - oldPos);
        // Yaw is the travel heading minus 90 degrees, with pitch and roll held at zero.
        transform.localRotation = Quaternion.Euler(0f, q.eulerAngles.y - 90, 0);
    }
    
}

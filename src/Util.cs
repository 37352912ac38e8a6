/*
 * Angle helpers on the ground plane: turning a heading into a force vector, and finding the
 * smaller gap between two headings.
 */
using UnityEngine;

public class Util
{
    public static Vector3 GetForceByAngles(float angles = 0, float force = 0)
    {
        float angle = angles * Mathf.Deg2Rad;
        // A heading of 0° points along +z and 90° along +x; for example, 90° with force 2 gives
        // (2, 0, 0).
        float x = force * Mathf.Sin(angle);
        float z = force * Mathf.Cos(angle);

        Vector3 direction = new Vector3(x, 0, z);
        return direction;
    }

    public static float GetMinAngleByAngles(float angleA, float angleB)
    {
        float angleDelta = Mathf.Abs(angleA - angleB);

        // Takes the shorter way round; for example, 350 and 10 give a delta of 340, which becomes
        // 20.
        if (angleDelta > 180)
        {
            return 360 - angleDelta;
        }
        return angleDelta;
    }
}

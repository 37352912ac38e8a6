/*
 * Sets the application's target frame rate to 60 when the component wakes.
 */
using UnityEngine;

public class FrameController : MonoBehaviour
{
    float m_LastUpdateShowTime = 0f; // 上一次更新帧率的时间; 
    float m_UpdateShowDeltaTime = 0.01f;// 更新帧率的时间间隔;

    private int m_FrameUpdate = 0;// 帧数;
    private float m_FPS = 0;

    void Awake()
    {
        Application.targetFrameRate = (60);
    }
}

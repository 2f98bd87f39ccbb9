/*
 * Plays a TankAnimation asset on a Transform by applying only the change in curve position and
 * rotation between steps, so the target moves relative to wherever it already is. Init loads the
 * asset, Play records the time-0 pose and builds a rotation facing the given direction on the XZ
 * plane, and each Update call adds elapsed time and applies the deltas. When time passes AnimTime,
 * or on Stop, time resets to 0 and the deltas back to the start pose return the target to where it
 * began.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PosRotAnimation
{
    /// <summary>
    /// 想动画哪部分
    /// </summary>
    public Transform m_Target;

    public TankAnimation m_AnimData;

    /// <summary>
    /// 是否循环播放
    /// </summary>
    public bool m_IsLoop;

    /// <summary>
    /// 是否正在播放
    /// </summary>
    private bool m_IsPlay;

    /// <summary>
    /// 0~Animation长度
    /// </summary>
    private float m_UseTime;

    private Vector3 m_LastPos;

    private Quaternion m_LastRot;

    /// <summary>
    /// 初始化目标和动画数据
    /// </summary>
    public void Init(Transform target, string animDataPath)
    {
        // Once both target and asset are set, Init changes nothing.
        if (!IsReady())
        {
            m_Target = target;
            m_AnimData = Resources.LoadAssetAtPath(animDataPath, typeof(TankAnimation)) as TankAnimation;
        }
    }

    /// <summary>
    /// 加载完动画，会进入是否准备就绪
    /// </summary>
    public bool IsReady()
    {
        return null != m_Target && null != m_AnimData;
    }

    public Vector3 GetTargetForward()
    {
        return m_Target.forward ;
    }

    //动画根据方向旋转为一个矩阵
    private Quaternion m_Rot = Quaternion.identity;

    //旋转后的右、上、前方向
    private Vector3[] m_RotAxis=new Vector3[3];
    
    /// <summary>
    /// 也可以根据自己在绑定方向
    /// 参数，动画方向
    /// </summary>
    public void Play(Vector3 forwardDir)
    {
        // A second Play while already playing is ignored, so the direction from the first call
        // stays in effect until Stop or a non-looping end.
        if (!m_IsPlay && IsReady())
        {
            m_IsPlay = true;

            //重置 正在使用时间
            m_UseTime = 0;
            {
                //如果方向为0
                if (Vector3.zero == forwardDir)
                {
                    // A zero direction keeps the animation in its authored axes; any other
                    // direction has its Y dropped, so (1, 5, 0) plays the animation facing world
                    // +X.
                    m_Rot = Quaternion.identity;
                }
                else
                {
                    //动画方向的，为y轴的XZ平面指向动画方向的矩阵
                    m_Rot = Quaternion.LookRotation(new Vector3(forwardDir.x, 0, forwardDir.z));
                }

                //动画方向rotate后的右方向
                m_RotAxis[0] = m_Rot * Vector3.right;
                //动画方向rotate后的up方向
                m_RotAxis[1] = m_Rot * Vector3.up;
                //动画方向rotate后的前方向
                m_RotAxis[2] = m_Rot * Vector3.forward;
            }

            {
                //记录0时间下的位置和旋转
                m_LastPos = m_AnimData.GetAnimPosition(0);
                m_LastRot = m_AnimData.GetAnimRotation(0);
            }
        }
    }
    
    public void Stop()
    {
        if (m_IsPlay)
        {
            m_IsPlay = false;
            RestAnimation();
        }
    }

    public bool IsStop()
    {
        return !m_IsPlay;
    }

    public void Update(float deltaTime)
    {
        //启动动画后，需要调用Update方法来驱动
        if (m_IsPlay)
        {
            // With AnimTime 1 and 0.3 steps, time goes 0.3, 0.6, 0.9, 1.2; the 1.2 pose is
            // applied, then the reset brings time and pose back to 0.
            m_UseTime+=deltaTime;

            UpdateRot();
            UpdatePos();

            //当结束的时候，开始进行是否循环的判断
            if (m_AnimData.AnimTime < m_UseTime)
            {
                //不允许循环，即只播发一次，但是目标transfrom实际的位置会回到起始处（由RestAnimation）
                if (!m_IsLoop)
                {
                    m_IsPlay = false;
                }

                RestAnimation();
            }
        }
    }

    //将动画的时间轴，rot、position，transform复位
    private void RestAnimation()
    {
        m_UseTime = 0;

        UpdatePos();
        UpdateRot();
    }

    private void UpdateRot()
    {
        if (m_AnimData.IsHaveRotation())
        {
            //按照动画数据来的Quaternion
            Quaternion nextRot = m_AnimData.GetAnimRotation(m_UseTime);

            //欧拉角的差值
            Vector3 delta = nextRot.eulerAngles - m_LastRot.eulerAngles;

            // Euler deltas are applied in world space about the rotated forward, right and up axes
            // in Z, X, Y order, so a non-zero direction turns the animation's rotation as well as
            // its motion.
            m_Target.Rotate(m_RotAxis[2], delta.z, Space.World);
            m_Target.Rotate(m_RotAxis[0], delta.x, Space.World);
            m_Target.Rotate(m_RotAxis[1], delta.y, Space.World);

            m_LastRot = nextRot;
        }
    }

    private void UpdatePos()
    {
        if (m_AnimData.IsHaveTranslate())
        {
            Vector3 nextPos = m_AnimData.GetAnimPosition(m_UseTime);
            Vector3 delta = nextPos - m_LastPos;
            //位移差值按动画方向旋转到世界空间后再Translate
            m_Target.Translate(m_Rot * delta, Space.World);
            m_LastPos = nextPos;
        }
    }
}

/*
 * ScriptableObject holding keyframe curves, each tagged with the position or rotation component it
 * drives, plus a length AnimTime that PosRotAnimation compares against its play time. The Get
 * methods evaluate every curve at one time and write each value into its component, and the IsHave
 * checks tell the player whether to apply translation or rotation at all.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class TankAnimation : ScriptableObject 
{
    [Serializable]
    public class AnimationData
    {
        public enum AnimType
	    {
		    None,
		    PosX,
            PosY,
            PosZ,
            RotX,
            RotY,
            RotZ,
            RotW
        }
        public AnimType Type;

        public AnimationCurve Curve = new AnimationCurve();
    }
    public List<AnimationData> AnimData = new List<AnimationData>();
    /// <summary>
    /// Compared by PosRotAnimation with its accumulated deltaTime to decide when a pass ends.
    /// </summary>
    public float AnimTime;

    public bool IsHaveTranslate()
    {
        foreach (AnimationData data in AnimData)
        {
            if (AnimationData.AnimType.PosX == data.Type ||
                AnimationData.AnimType.PosY == data.Type ||
                AnimationData.AnimType.PosZ == data.Type)
            {
                return true;
            }
        }
        return false;
    }
    public Vector3 GetAnimPosition(float time)
    {
        // Components with no curve stay 0; if two curves share a type, the later one in the list
        // wins.
        Vector3 result = Vector3.zero;
        foreach (AnimationData data in AnimData)
        {
            float curveValue = data.Curve.Evaluate(time);
            if (AnimationData.AnimType.PosX == data.Type)
            {
                result.x = curveValue;
            }
            else if (AnimationData.AnimType.PosY == data.Type)
            {
                result.y = curveValue;
            }
            else if (AnimationData.AnimType.PosZ == data.Type)
            {
                result.z = curveValue;
            }
        }
        return result;
    }
    public bool IsHaveRotation()
    {
        foreach (AnimationData data in AnimData)
        {
            if ((AnimationData.AnimType.RotX == data.Type) ||
               (AnimationData.AnimType.RotY == data.Type) ||
               (AnimationData.AnimType.RotZ == data.Type) ||
               (AnimationData.AnimType.RotW == data.Type))
            {
                return true;
            }
        }
        return false;
    }
    public Quaternion GetAnimRotation(float time)
    {
        // Starting from identity, components without a curve keep x, y, z at 0 and w at 1, so a
        // list with only a RotY curve reading 0.5 gives (0, 0.5, 0, 1).
        Quaternion result = Quaternion.identity;
        foreach (AnimationData data in AnimData)
        {
            float curveValue = data.Curve.Evaluate(time);
            if (AnimationData.AnimType.RotX == data.Type)
            {
                result.x = curveValue;
            }
            else if (AnimationData.AnimType.RotY == data.Type)
            {
                result.y = curveValue;
            }
            else if (AnimationData.AnimType.RotZ == data.Type)
            {
                result.z = curveValue;
            }
            else if (AnimationData.AnimType.RotW == data.Type)
            {
                result.w = curveValue;
            }
        }
        return result;
    }
}

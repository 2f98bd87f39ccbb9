/*
 * Groups the pinch camera's tuning values: a look-at height, a SlideTrackTarget with slide and
 * zoom timings, track zoom and rotation smoothing, and a PinchCameraZoom with zoom limits and two
 * step values, all serializable so Unity stores them as nested groups.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PinchCameraZoom
{
    public float zoomMin = -20; //! 缩放值
    public float zoomMax = 10;  //! 缩放值
    public float zoomStep1 = 5;        //! 缩放值
    public float zoomStep2 = -10;      //! 缩放值
}

[System.Serializable]
public class SlideTrackTarget
{
    //目标点
    public float slideTargetPositionTime = 1.0f;
    //缩放 点击单个战场
    public float slideTargetZoomTime1 = 1.0f;

    //缩放 点击单个战场向上滑动
    public float slideTargetZoomTime2 = 1.0f;
    public float trackZoom = 12.0f;
    public float rotationSmoothTime = 0.3f;
}

[System.Serializable]
public class PinchCameraConfig
{
    public float lookAtHeight = 12;

    [SerializeField]
    public SlideTrackTarget slideTrackTarget;

    //缩放范围
    [SerializeField]
    public PinchCameraZoom zoom;
}

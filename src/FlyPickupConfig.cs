using System;
using UnityEngine;

/// <summary>
/// 飞行拾取物品出现的参数
/// </summary>
[System.Serializable]
public class FlyPickupConfig
{
    //平滑放大时间
    public float presentTime = 0.2f;
    //放大动画播放时间百分比
    public float zoomInTimePercent = 0.25f;

    /// <summary>
    /// The three time percentages are meant to cover the present time; with the defaults 0.25 + 0.5
    /// + 0.25 = 1.
    /// </summary>
    public float zoomMaxTimePercent = 0.5f;
    //缩小动画播放时间百分比
    public float zoomOutTimePercent = 0.25f;
    //图片最大时候的缩放系数
    public float zoomMaxScale = 3;
    
    //用来设置图标是停靠，还是飞起来
    public float showTime = 2;   //飞行的时间，当小于0是不飞的。
    //飞行的速度
    public float speed = 120f;  //飞行的速度
    //延迟多久开始飞行
    public float startDelay = 2; //延迟多久开始飞行
    //过渡距离
    public float blendTime = 1; //过渡距离
}

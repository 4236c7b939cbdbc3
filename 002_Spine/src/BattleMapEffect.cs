using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

/// <summary>
/// 用于碰撞检测的物体控制
/// </summary>
public class BattleMapEffect : CollisionModel
{
}

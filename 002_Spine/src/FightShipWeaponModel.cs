using UnityEngine;
/// <summary>
/// 武器数据模型
/// </summary>
public class FightShipWeaponModel
{
    public int index; //序号

    public float brokenStartTime; //故障开始时间
    public float brokenEndTime; //故障结束时间
    public float drunkenStartTime; //醉酒开始时间
    public float drunkenEndTime; //醉酒结束时间
    public float lastFireTime; //最后一次射击时间
    public float fireCd; //射速
    public int nextBallId; //下一发火炮id
    public int ballNum; //火炮数量
    public float reloadStartTime; //冲弹开始时间
    public float reloadEndTime; //冲弹结束时间

    public FightShipWeaponModel(int index)
    {
        this.index = index;
    }

    public bool isRepairing
    {
        get
        {
            return Fight3D.instance.fc.GetTime() < brokenEndTime;
        }
    }
}

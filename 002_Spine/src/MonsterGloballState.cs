using UnityEngine;

/// <summary>
/// 全局状态: runs beside every state. A Timid NPC takes fright when the player ship comes within
/// minAlertDis; messages mark a meeting, stop or resume the NPC.
/// </summary>
public class MonsterGloballState : State<SeaNpc>
{
    public override void Execute(SeaNpc owner)
    {
        PlayerShip ship = BattleMap.instance.playerShip;
        if (owner.aiType == AITypeEnum.Timid && !owner.frighting && !owner.moveOnPath.pause && !ship.hidePlayerShip
            && Vector3.Distance(owner.transform.position, ship.transform.position) < owner.minAlertDis)
        {
            owner.frightTar = ship.gameObject;
            owner.SetFSM("EscapeStage");
        }
    }

    public override bool OnMessage(SeaNpc owner, Telegram telegram)
    {
        switch (telegram.msg)
        {
            case message_type.msg_meetEnemy:
                owner.meetEnemy = true;
                return true;
            case message_type.msg_Pause:
                owner.Stop();
                return true;
            case message_type.msg_Resume:
                owner.Resume();
                return true;
        }
        return false;
    }
}

using UnityEngine;

/// <summary>
/// Runs beside every state. A Timid NPC takes fright when the player ship comes within
/// minAlertDis.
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
}

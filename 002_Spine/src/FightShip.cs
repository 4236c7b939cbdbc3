/*
 * Base ship with default behaviour: positions fall back to the ship's own position, the hook
 * methods do nothing, and subclasses override what they can locate on their own model.
 */
using Fight;
using UnityEngine;

public class FightShip : MonoBehaviour {

    protected virtual Vector3 GetWeaponPosition(int index)
    {
        return this.transform.position;
    }

    public virtual Vector3 GetBallPosition(int index) { 
        return this.transform.position;
    }

    public virtual Vector3 GetRandomMissPosition(){
        float offset = Random.Range(-2f, 2f);
        // Pushes the offset away from the centre while keeping its sign: 1.5 gives 11.5 and -0.5
        // gives -10.5, so x lies 10 to 12 units to either side and z 5 to 7.
        float missPositionX = offset + offset / Mathf.Abs(offset) * 10;

        offset = Random.Range(-2f, 2f);
        float missPositionZ = offset + offset / Mathf.Abs(offset) * 5;
        return this.transform.position + new Vector3(missPositionX, 0, missPositionZ);
    }

    public virtual GameObject GetHitPrefab(){
        return LoadTools.LoadPrefab("FightItems", "EnemyFire");
    }

    public virtual GameObject GetMissPrefab()
    {
        return LoadTools.LoadPrefab("FightItems", "Enemy_Miss0Hit");
    }

    protected virtual void WeaponFire(int index) { }

    public virtual void DisasterShow(FightReportDisaster report) { 
    }

    public virtual void DisasterRemove(string disaster, int pos){ 
    }

    public virtual void Fail() { 
    }

    public virtual void Win() {
    }

    public virtual Vector3 GetDangerPos(FightReportDisasterHurt fightReportDisasterHurt){
        // Zero vector when no danger anchor is known.
        return new Vector3();
    }

    public virtual void ShowReport(FightReportAttack report, Vector3 endPosition, GameObject prefabHit, Transform rootHit) { 
    }

    public virtual void ShowReport(FightReportSkillCast report){
    }

    /// <summary>
    /// The default composite is a monster role built from the given values.
    /// </summary>
    public virtual FightCompositeRole CreateComposite(string id, FightAttributionShip attribute, string targetId, float hpBound) { 
        return new FightCompositeMonster(id, attribute, targetId, hpBound);
    }
}

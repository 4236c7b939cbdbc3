/*
 * Base for battle event reports: each construction takes the next id from a static counter shared
 * by every subclass and stamps the current fight clock time.
 */
using UnityEngine;
using SLua;

[CustomLuaClass]
public class FightReport
{
    public int id;
    public string type;
    public string playerId;
    public float time;
    private static int _index;

    public FightReport(string playerId, string type)
    {
        this.playerId = playerId;
        this.type = type;
        id = GetIndex();
        time = Fight3D.instance.fc.GetTime();
    }

    static int GetIndex()
    {
        return _index++;
    }
}

/*
 * Holds a static wave count shared by every instance, and a per-instance maximum.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleMapWaveMgr : MonoBehaviour
{
	public static int waveNum = 0;
	public int maxWaveNum = 10;
    public void CreatWave()
    {
        if (waveNum < maxWaveNum)
        {
        }
    }
}

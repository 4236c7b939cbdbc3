using UnityEngine;

/// <summary>
///     这是任务指标图标
/// </summary>
public class TaskIndicate : MonoBehaviour
{
	public int type;

	// Use this for initialization
	void Start() {
		BattleMap.instance.playerShip.SetTaskIndicate(type - 1, this.gameObject);
	}

	// Update is called once per frame
	void Update() {

	}
}

using UnityEngine;

/// <summary>
///     这是船只指示图标脚本
/// </summary>
public class PlayerShipInfo : MonoBehaviour
{
	GameObject ship;
	public Transform circle;
	public int fllowNum = 0;

	public float RotateSpeed = 50f;


	// Use this for initialization
	void Start() {
		transform.localScale = Vector3.one;
	}

	// Update is called once per frame
	void Update() {
		transform.position = ship.transform.position;
		transform.localEulerAngles = new Vector3(BattleMap.instance.cameraSea.transform.localEulerAngles.x, 0, 0);
	}

	public void SetData(GameObject ship) {
		this.ship = ship;
	}

	public void SetStage(bool stage) {
		gameObject.SetActive(stage);
	}
}

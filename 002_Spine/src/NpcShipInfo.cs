/*
 * Keeps an alert marker floating over a tracked monster. Each frame it matches the sea camera's
 * pitch and is placed by Tools.CalculatePosOffest at the given height. Every fifth frame it shows
 * or hides itself through the CanvasGroup alpha, based on FOWSystem visibility. SetData must be
 * called first to set the monster. The trigger methods show the alert and then hide it again, and
 * TriggerStay drives its fill in between.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
///     这是船只指示图标脚本
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class NpcShipInfo : MonoBehaviour
{
	public Text texName, texAtteck;
	public Image imgAlertBG, imgAlert, imgCircle, imgStar;
	public GameObject monster;
	public GameObject obgAlert;
	public int attitude = 0;
	public bool lockAlertValue = false;
	public bool lockHide = false;
	[SerializeField]
	public Animator animator;
	public float height = 0.1f;
	public float zDepth = 0.7f;
	private CanvasGroup _canvasGroup;

	// Use this for initialization
	void Start() {
		obgAlert.SetActive(false);
		_canvasGroup = GetComponent<CanvasGroup>();
	}

	// Update is called once per frame
	void Update() {
		transform.localEulerAngles = new Vector3(BattleMap.instance.cameraSea.transform.localEulerAngles.x, 0, 0);
		transform.position = Tools.CalculatePosOffest(monster.transform.position, BattleMap.instance.cameraSea.transform.position,height);

		// The fog check runs only every fifth frame, so between checks the alpha keeps its last
		// value.
		if (Time.frameCount % 5 == 0) {
			var pos = transform.position;
			// The marker's y becomes z and y becomes zero for the visibility test, so (3, 8, 5) is
			// tested as (3, 0, 8).
			pos.z = pos.y;
			pos.y = 0;
			_canvasGroup.alpha = FOWSystem.instance.IsVisible(pos) ? 1 : 0;
		}
	}
	public void SetData(GameObject monster, int attitude) {
		this.monster = monster;
		transform.position = Tools.CalculatePosOffest(monster.transform.position, BattleMap.instance.cameraSea.transform.position, height);
		Refresh(attitude);
	}

	/// <summary>
	///     刷新态度
	/// </summary>
	public void Refresh(int attitude) {
		this.attitude = attitude;
	}

	/// <summary>
	///     警戒状态
	/// </summary>
	public void TriggerEnter() {
		animator.Play("NpcInformation_warn");
		obgAlert.SetActive(true);
	}
	public void TriggerStay(float fillAmount) {
		// While lockAlertValue is set, the fill stays frozen at its last value.
		if (!lockAlertValue) {
			imgAlert.fillAmount = fillAmount;
		}
	}
	public void TriggerExit() {
		animator.Play("NpcInformation_warn1");
		obgAlert.SetActive(false);
	}
	/// <summary>
	///     改变损坏等级颜色
	/// </summary>
	public void ChangeFlagColor(int r, int g, int b, int a, bool changeAlpha = true) {
		// Alpha keeps the circle's current value unless changeAlpha is set; a = 128 gives about
		// 0.502.
		float alpha = imgCircle.color.a;
		if(changeAlpha) {
			alpha = a / 255f;
		}
		imgCircle.color = new Color(r / 255f, g / 255f, b / 255f, alpha);
		// The star keeps its own RGB and only takes the shared alpha.
		imgStar.color = new Color(imgStar.color.r, imgStar.color.g, imgStar.color.b, alpha);
	}

	public void Hide(bool hide) {
		if (!lockHide) {
			gameObject.SetActive(!hide);
		}
	}
}

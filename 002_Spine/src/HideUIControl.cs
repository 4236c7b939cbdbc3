using UnityEngine;

public class HideUIControl : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	private float _time = 0.0f;
	void Update () {
		if (Input.anyKey) {
			// Zero means no hold in progress; -1 means this hold has already called UIHide.
			if (_time == 0.0f) {
				_time = Time.time;
				return;
			}

			if (_time < 0)
				return;
			
			if ((Time.time - _time) > 5.0f) {
				Debug.Log("######################### c# UIHide");
				AppBoot.instance.slua.UIHide();
				_time = -1;
			}
			return;			
		}

		_time = 0.0f;
	}
}

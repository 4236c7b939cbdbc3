/*
 * Disables the first AudioListener found on another GameObject so this object's listener is the
 * active one, and re-enables that same listener when this component is destroyed.
 */
using UnityEngine;

[RequireComponent(typeof(AudioListener))]
public class AudioListenerChange : MonoBehaviour {
    AudioListener _al;
    void Start () {
        AudioListener[] all = GameObject.FindObjectsOfType<AudioListener>();
        for (int i = 0; i < all.Length; i++) {
            if(all[i].gameObject != gameObject) {
                _al = all[i];
                _al.enabled = false;
                break;
            }
        } 
    }

    void OnDestroy() {
        if(_al != null) {
            _al.enabled = true;
            _al = null;
        }
    }

    void Update () {
	
	}
}

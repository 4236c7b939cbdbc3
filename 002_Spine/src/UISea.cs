/*
 * Each frame, while the player ship exists, spins two wind indicators, places a beacon arrow
 * pointing toward the ship when it is off screen, and shows each edge marker only while the ship's
 * matching point is off screen in cameraSea. All positions come from BattleMap.instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISea : MonoBehaviour {
    public Transform objWindSpeed;
    public Transform objWindSpeedShdow;

    public GameObject beacon;
    public GameObject beaconDir;
    public Transform objTop;
    public Transform objButtom;
    public Transform objRight;
    public Transform objLeft;

    public float windSpeed = 1;
    public LayerMask beaconMask = 0;
    private Vector3 arrowVelocity = Vector3.zero;

    void Start() {
    }

    void Update() {
        if (BattleMap.instance.playerShip == null || BattleMap.instance.playerShip.transform == null) {
            return;
        }

        objWindSpeed.Rotate(Vector3.forward * windSpeed * Time.deltaTime * 50);
        // Speed is windSpeed*50 degrees per second, snapped to whole degrees; the shadow is then
        // set to the main indicator's rounded angle.
        objWindSpeed.localEulerAngles = new Vector3(0, 0, Mathf.RoundToInt(objWindSpeed.localEulerAngles.z));

        objWindSpeedShdow.Rotate(Vector3.forward * windSpeed * Time.deltaTime * 50);
        objWindSpeedShdow.localEulerAngles = new Vector3(0, 0, Mathf.RoundToInt(objWindSpeed.localEulerAngles.z));

        CalculateArrowPos(beacon, BattleMap.instance.playerShip.transform.position, beaconDir, 0, 0.015f);

        Vector2 pos = BattleMap.instance.cameraSea.WorldToScreenPoint(BattleMap.instance.playerShip.objTop.transform.position);
        // Off screen means outside 0..Screen.width or 0..Screen.height in screen coordinates.
        bool active = pos.x < 0 || pos.y < 0 || pos.x > Screen.width || pos.y > Screen.height;
        objTop.gameObject.SetActive(active);

        pos = BattleMap.instance.cameraSea.WorldToScreenPoint(BattleMap.instance.playerShip.objButtom.transform.position);
        active = pos.x < 0 || pos.y < 0 || pos.x > Screen.width || pos.y > Screen.height;
        objButtom.gameObject.SetActive(active);

        pos = BattleMap.instance.cameraSea.WorldToScreenPoint(BattleMap.instance.playerShip.objRight.transform.position);
        active = pos.x < 0 || pos.y < 0 || pos.x > Screen.width || pos.y > Screen.height;
        objRight.gameObject.SetActive(active);

        pos = BattleMap.instance.cameraSea.WorldToScreenPoint(BattleMap.instance.playerShip.objLeft.transform.position);
        active = pos.x < 0 || pos.y < 0 || pos.x > Screen.width || pos.y > Screen.height;
        objLeft.gameObject.SetActive(active);
    }

    /// <summary>
    /// When tarPos is off screen, casts a 2D line against beaconMask from far along the
    /// camera-to-ship direction back to this object, places arrow at the hit minus offset along
    /// that direction and turns roateObj to face it; arrow is shown only while off screen.
    /// </summary>
    public void CalculateArrowPos(GameObject arrow, Vector3 tarPos, GameObject roateObj, float offset, float smoothTime = 0.015f) {
        Vector2 pos = BattleMap.instance.cameraSea.WorldToScreenPoint(tarPos);
        bool active = pos.x < 0 || pos.y < 0 || pos.x > Screen.width || pos.y > Screen.height;
        if (active) {
            Vector3 _dir = BattleMap.instance.playerShip.transform.position - BattleMap.instance.cameraSea.transform.position;
            // The 10000 multiplier starts the line far outside, so the hit is the first beaconMask
            // collider met coming inward from that side.
            Vector2 lineStart = new Vector2(transform.position.x + _dir.x * 10000, transform.position.y + _dir.y * 10000);
            var hit = Physics2D.Linecast(lineStart, new Vector2(transform.position.x, transform.position.y), beaconMask);
            if (hit.transform != null) {
                Vector3 target = transform.InverseTransformPoint(hit.point) - _dir.normalized * offset;

                // A visible arrow eases toward the rounded target with SmoothDamp; a newly shown
                // one jumps there instead of sliding from a stale spot.
                if (arrow.activeSelf) {
                    arrow.transform.localPosition = Vector3.SmoothDamp(arrow.transform.localPosition,
                        new Vector3(Mathf.RoundToInt(target.x), Mathf.RoundToInt(target.y), 0), ref arrowVelocity, smoothTime);
                } else {
                    arrow.transform.localPosition = new Vector3(Mathf.RoundToInt(target.x), Mathf.RoundToInt(target.y), 0);
                }

                roateObj.transform.up = _dir.normalized;
                // Only the z rotation is kept, so the arrow stays flat in the UI plane.
                roateObj.transform.localEulerAngles = new Vector3(0, 0, roateObj.transform.localEulerAngles.z);
            }
        }

        arrow.SetActive(active);
    }
}

using UnityEngine;
using UnityEngine.UI;

public class PortNpcTalk : MonoBehaviour
{
    public Text txt;
    public float rate;

    private GameObject _target;
    private Vector3 _offset;

    // Use this for initialization
    void Start()
    {
        // The bubble is scaled by its depth distance to the camera so its screen size stays
        // similar. At distance 50 the scale equals rate.
        Vector3 v = new Vector3(transform.position.x, transform.position.y, PortSpace.instance.cameraPort.transform.position.z);
        float distance = Vector3.Distance(transform.position, v);
        this.transform.localScale = Vector3.one * rate * distance / 50.0f;
    }

    void Update()
    {
        if (_target != null) transform.position = _target.transform.position + _offset;

        // The bubble is removed early once its NPC is hidden or gone. CancelInvoke drops the pending
        // timed destroy.
        if (_target == null || !_target.activeSelf)
        {
            CancelInvoke();
            DestrySelf();
        }
    }

    public void SetData(GameObject npc, string msg, float time, Vector3 offset)
    {
        Invoke("DestrySelf", time);
        _target = npc;
        _offset = offset;
        txt.text = msg;
        // Runs after _target is set, so the bubble is positioned before its first frame.
        Update();
    }

    void DestrySelf()
    {
        GameObject.Destroy(this.gameObject);
    }
}

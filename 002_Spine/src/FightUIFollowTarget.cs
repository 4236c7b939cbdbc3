/*
 * Pins a UI RectTransform to a target object's world position plus an offset each frame. Follow
 * sets both, and a null target leaves the element where it is.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class FightUIFollowTarget : MonoBehaviour{

    private RectTransform _tf;

    private Vector3 _offset;

    private Vector3 _p;

    public GameObject _target;

    void Start()
    {
        _tf = GetComponent<RectTransform>();
    }

    public void Follow(GameObject target,Vector3 offset)
    {
        _target = target;
        _offset = offset;
    }

    void Update()
    {
        if (_target != null)
        {
            _tf.position = _target.transform.position + this._offset;
        }
    }
}

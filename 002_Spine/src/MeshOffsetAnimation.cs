using UnityEngine;

public class MeshOffsetAnimation : MonoBehaviour {
    Material material;
    public float speed = 1.0f;

	// Use this for initialization
	void Start () {
        material = GetComponent<MeshRenderer>().material;
	}
	
	// Update is called once per frame
	void Update () {
        // The modulo keeps the offset within one texture width.
        material.mainTextureOffset = new Vector2((Time.time * speed) % 1.0f, 0);
	}
}

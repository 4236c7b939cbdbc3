/*
 * Cycles its Image through the sources sprites, one step every frame Update calls. SetIndex sets
 * the current position, so the next step shows the sprite after it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ImageClip : MonoBehaviour {

    public int frame;
    public List<Sprite> sources;

    Image _image;
    int _lastFrame;
    int _curFrame;
    int _index;

    void Awake()
    {
        _image = GetComponent<Image>();
    }

	// Use this for initialization
	void Start () {
        _image.sprite = sources[0];
	}

    public void SetIndex(int v)
    {
        _index = v % sources.Count;
    }
	
	// Update is called once per frame
	void Update () {
        _curFrame ++;

        // Counts Update calls: with frame = 3 the sprite changes on calls 3, 6, 9 and so on,
        // wrapping to index 0 after the last sprite.
        if (_curFrame - _lastFrame >= frame)
        {
            _lastFrame = _curFrame;
            _index++;
            _index %= sources.Count;

            _image.sprite = sources[_index];
        }
	}
}

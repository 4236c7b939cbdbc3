using UnityEngine;
using UnityEngine.UI;

public class PuzzlePicture : MonoBehaviour
{
    public int index;
    public int stage;

    public Image img1;

    public Image img2;

    public int x;
    public int y;
    // Use this for initialization
    void Start ()
    {

    }
	
	// Update is called once per frame
	void Update () {
	
	}
    /// <summary>
    /// 0 shows img1 and 1 shows img2. Any other value hides both.
    /// </summary>
    public void SetStage(int stage)
    {
        this.stage = stage;
        img1.gameObject.SetActive(stage== 0);
        img2.gameObject.SetActive(stage == 1);
    }
}

/*
 * Runs one quick-time prompt for a shipboard disaster. SetData picks the icon by type and sets the
 * time window, and Update fills the timer image and destroys the prompt once the fight clock
 * passes endTime. Pressing shows the target zone at a random tilt and starts the finger swinging.
 * Releasing with the finger within 7 degrees of the zone plays a success sound, calls
 * Fight3D.instance.DisasterRelief with the stored type and pos, and destroys the prompt; otherwise
 * the player can press again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIFightDanger : MonoBehaviour,IPointerDownHandler,IPointerUpHandler  {

    public GameObject objZone;

    public Transform tfArea;
    public Transform tfFinger;

    public Image img;
    public Image icon;

    public float speed;

    private bool _run;

    private string type;
    private int pos;
    private float startTime;
    private float endTime;

    private float startOffset;

    private void Awake()
    {
        objZone.SetActive(false);
    }

    public void SetData(string type,int pos,float startTime,float endTime)
    {
        this.type = type;
        this.pos = pos;
        this.startTime = startTime;
        this.endTime = endTime;
        // Types not listed keep the current icon; "drunk" and "drunken" share one sprite.
        if (type == "drunk")
        {
            icon.sprite = LoadTools.LoadAtlasSprite("AtlasCombat", "New_sign_drunk");
        }else if (type == "sailor")
        {
            icon.sprite = LoadTools.LoadAtlasSprite("AtlasCombat", "New_sign_injure");
        }
        else if (type == "leaking")
        {
            icon.sprite = LoadTools.LoadAtlasSprite("AtlasCombat", "New_sign_leaking");
        }
        else if (type == "fire")
        {
            icon.sprite = LoadTools.LoadAtlasSprite("AtlasCombat", "New_sign_fire");
        }
        else if (type == "weapon")
        {
            icon.sprite = LoadTools.LoadAtlasSprite("AtlasCombat", "New_sign_ArtilleryFault");
        }
        else if(type == "weaponReload")
        {
            icon.sprite = LoadTools.LoadAtlasSprite("AtlasCombat", "New_sign_loss");
        }
        else if (type == "drunken")
        {
            icon.sprite = LoadTools.LoadAtlasSprite("AtlasCombat", "New_sign_drunk");
        }
        else if (type == "specialBallFall")
        {
            icon.sprite = LoadTools.LoadAtlasSprite("AtlasCombat", "New_sign_fall");
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        float time = Fight3D.instance.fc.GetTime();
        if (time > endTime)
        {
            DestroyObject(gameObject);
            return;
        }

        // Fills from 0 to 1 across the window: start 10, end 20 and time 15 give 1 - 5/10 = 0.5.
        img.fillAmount = 1- (endTime - time) / (endTime - startTime);

        if (_run)
        {
            // Swings between -22 and 22 degrees, with speed scaling a sine in radians.
            tfFinger.localEulerAngles = new Vector3(0, 0, Mathf.Sin(startOffset + Time.time * speed) * 22);
        }
	}

    public void OnPointerDown(PointerEventData eventData)
    {
        _run = true;
        tfArea.localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(-15f, 15f));

        startOffset = UnityEngine.Random.Range(0, Mathf.PI);

        objZone.SetActive(true);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        _run = false;
        objZone.SetActive(false);

        // localEulerAngles reports 0 to 360, so DeltaAngle handles the wrap: a finger at 350 (-10)
        // and a zone at 355 (-5) differ by 5, which counts as a success.
        if (Mathf.Abs(Mathf.DeltaAngle(tfFinger.localEulerAngles.z, tfArea.localEulerAngles.z)) < 7)
        {
            AppBoot.instance.sound.PlaySound("SE_qtesuccess");

            Fight3D.instance.DisasterRelief(type, pos);

            DestroyObject(gameObject);
        }
    }
}

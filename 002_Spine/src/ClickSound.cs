/*
 * Plays the assigned clip as a sound effect on each pointer click; with no clip it does nothing.
 */
using SLua;
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickSound : MonoBehaviour,IPointerClickHandler
{
    public AudioClip play;

    public void OnPointerClick(PointerEventData eventData)
    {
        if(play != null) {
            AppBoot.instance.sound.PlaySoundEffect(play);
        }
    }
}

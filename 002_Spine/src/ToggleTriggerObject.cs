/*
 * Sets the object active to the opposite of the flag it receives.
 */
using UnityEngine;

public class ToggleTriggerObject : MonoBehaviour
{
    public void SetActiveN(bool v)
    {
        this.gameObject.SetActive (!v);
    }
}

/*
 * Keeps its GameObject alive across scene loads, starting from Start.
 */
using UnityEngine;

public class DontDestroyComponent : MonoBehaviour
{

	void Start ()
    {
        DontDestroyOnLoad(gameObject);
	}

}

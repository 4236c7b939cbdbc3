/*
 * Temporary ghost effect. Start appends a material using "Custom/GhostShader" to the child mesh
 * renderer. Update fades its _Brightness from 3 down to 1 between seconds 1 and 3 of the effect.
 * After 3 seconds it restores the original materials and destroys both the material and this
 * component.
 */
using UnityEngine;

public class GuideShip : MonoBehaviour {
    MeshRenderer meshRenderer;
    Material material;
    Material[] oldMaterial;
    float _time;
    void Awake () {
        meshRenderer = GetComponentInChildren<MeshRenderer>();
    }

    void Start () {
        oldMaterial = meshRenderer.materials;
        

        // The array is copied into a larger one and assigned back, because changes to the array
        // returned by materials do not apply on their own.
        Material[] newMat = new Material[oldMaterial.Length + 1];
        System.Array.Copy (oldMaterial, newMat, oldMaterial.Length);
        material = new Material(Shader.Find("Custom/GhostShader"));
        newMat[oldMaterial.Length] = material;
        meshRenderer.materials = newMat;
        _time = Time.time;
    }

    void Update () {
        float t = Time.time - _time;
        if (t > 1f && t < 3) {
            // At t=2 the brightness is 2; in this range it never drops below 1.
            material.SetFloat ("_Brightness",Mathf.Max(0f, 3f - (t - 1f)));
        }
        if(t > 3f){
            meshRenderer.materials = oldMaterial;
            Destroy(material);
            Destroy(this);
        }
    }
}

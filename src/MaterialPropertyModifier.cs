/*
 * Writes value into the material's named float property every frame, after Update.
 */
using UnityEngine;

public class MaterialPropertyModifier : MonoBehaviour
{
    public Material material;
    public string propertyName;
    public float value;

    void LateUpdate()
    {
        material.SetFloat(propertyName, value);
    }
}

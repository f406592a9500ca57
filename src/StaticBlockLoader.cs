/*
 * On Awake, gives a static block below the local origin a decal chosen by the current scene's
 * Chapter property, randomly scaled, offset and rotated, and applies it through a
 * MaterialPropertyBlock so the shared material stays untouched. Blocks at or above the origin, and
 * chapters with no entry in bottomDecalTextures, keep their plain sprite.
 */
using Zenrovan.SceneUtility;
using UnityEngine;

public class StaticBlockLoader : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public SceneControls sceneControls;

    public Texture[] bottomDecalTextures;
    public Color[] bottomDecalTint;

    private void Awake() {
        if (transform.localPosition.y > 0)
            return;

        // get chapter number
        int chapter = sceneControls.GetSceneProperty<int>(sceneControls.CurrentScene, "Chapter");


        // get bottoms decal texture
        Texture bottomDecalTexture = null;
        if (bottomDecalTextures.Length > chapter) {
            if (transform.localPosition.y < 0) {
                // set decal texture for bottom static block
                bottomDecalTexture = bottomDecalTextures[chapter];
            }
        }

        if (bottomDecalTexture != null) {

            MaterialPropertyBlock propertyBlock = new MaterialPropertyBlock();
            var scale = Random.Range(0.5f, 1f);
            var rotation = Random.Range(0f, Mathf.PI);
            propertyBlock.SetTexture("_DecalTex", bottomDecalTexture);
            // Scale goes into xy and a random 0 to 1 offset into zw, e.g. a scale of 0.75 gives
            // (0.75, 0.75, u, v).
            propertyBlock.SetVector("_DecalOffset", new Vector4(scale, scale, Random.Range(0f, 1f), Random.Range(0f, 1f)));
            // The random angle, between 0 and pi radians, is passed as its sine and cosine.
            propertyBlock.SetFloat("_DecalRotationSin", Mathf.Sin(rotation));
            propertyBlock.SetFloat("_DecalRotationCos", Mathf.Cos(rotation));

            // fetch sprite texture to preserve the transparency
            propertyBlock.SetTexture("_MainTex", spriteRenderer.sprite.texture);
            propertyBlock.SetColor("_DecalColor", bottomDecalTint[chapter]);
            spriteRenderer.SetPropertyBlock(propertyBlock);
        }
    }
}

/*
 * Drives a UFO's Spine skeleton and the goodZee character shown during the abduction. Start uses
 * the scene's Chapter and LevelNumber properties to decide whether the abduction is shown. While
 * it is, the bone is shrunk to near zero each frame; after Interrupt, the bone is also held at
 * local y 0. goodZee is hidden once it rises above world height 38. DisableInterrupt hides the tap
 * trigger and stops the first child AudioSource whose clip is beamAudio.
 */
using Zenrovan;
using Spine.Unity;
using UnityEngine;

public class UFOController : MonoBehaviour {
    private const string boneName = "caw";

    public SkeletonRenderer skeletonRenderer;
    public GameObject tapTrigger;
    public AudioClip beamAudio;
    public GameObject particle;
    public Zenrovan.SceneUtility.SceneControls sceneControls;
    public Transform goodZee;

    private Spine.Bone bone;
    private bool interrupted;
    private bool abductZee;

    private void Start() {
        int sceneNum = sceneControls.GetSceneProperty<int>(sceneControls.CurrentScene, "LevelNumber");
        // True only in chapter 5 outside level 48, e.g. chapter 5 level 47 shows goodZee, while
        // level 48 or chapter 4 hides it.
        abductZee = sceneControls.GetSceneProperty<int>(sceneControls.CurrentScene, "Chapter") == 5 && sceneNum != 48;

        if (abductZee) {
            goodZee.gameObject.SetActive(true);
        }
        else {
            goodZee.gameObject.SetActive(false);
        }
    }

    private void Update() {
        if (abductZee) {
            // A missing bone makes Update return early, which also skips the interrupt and height
            // checks below.
            if (bone == null) {
                if (string.IsNullOrEmpty(boneName))
                    return;
                bone = skeletonRenderer.skeleton.FindBone(boneName);
                if (bone == null)
                    return;
            }

            // just to make it like going in
            bone.ScaleX = 0.0001f;
            bone.ScaleY = 0.0001f;
        }

        if (interrupted) {
            if (bone == null) {
                if (string.IsNullOrEmpty(boneName))
                    return;
                bone = skeletonRenderer.skeleton.FindBone(boneName);
                if (bone == null)
                    return;
            }
            // always face up
            bone.SetPosition(new Vector2(bone.X, 0.0f));
            bone.Update();
        }

        if (goodZee.position.y > 38) {
            goodZee.gameObject.SetActive(false);
        }
    }

    private void LateUpdate() {
        // Update runs a second time here, so the bone overrides and the height check are applied
        // twice per frame, the second time after other objects' Update calls.
        Update();
    }

    public void Interrupt() {
        interrupted = true;
        particle.SetActive(true);
    }

    public void EnableInterrupt() {
        tapTrigger.SetActive(true);
    }

    public void DisableInterrupt() {
        tapTrigger.SetActive(false);

        var audios = GetComponentsInChildren<AudioSource>();
        for (int i = 0; i < audios.Length; i++) {
            if(audios[i].clip != beamAudio) continue;

            audios[i].Stop();
            break;
        }
    }
}

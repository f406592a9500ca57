/*
 * Animator sub-state-machine behaviour that, on entry at runtime, reads the current scene's
 * Chapter property: chapter 0 hides every renderer under the animator, and any other chapter sets
 * the animator's Level integer from the scene's LevelNumber.
 */
using UnityEngine;
using Zenrovan.SceneUtility;

[SharedBetweenAnimators]
public class EvilVineStateMachine : StateMachineBehaviour
{
    public SceneControls sceneControls;

    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        if (!Application.isPlaying)
        {
            return;
        }

        int chapter = sceneControls.GetSceneProperty<int>(sceneControls.CurrentScene, "Chapter");

        if (chapter == 0)
        {
            //If this is the intro scene, we don't wanna show the evil vines...
            Renderer[] atackosInsideTheVines = animator.GetComponentsInChildren<Renderer>();

            for (int i = 0; i < atackosInsideTheVines.Length; ++i)
            {
                atackosInsideTheVines[i].enabled = false;
            }

        }
        else
        {
            // Example: LevelNumber 30 gives (21 % 16) * 0.5 = 2.5, floored to 2; LevelNumber 25
            // gives 0.
            int level = Mathf.FloorToInt(((sceneControls.GetSceneProperty<int>(sceneControls.CurrentScene, "LevelNumber") - 9) % 16) * 0.5f);
            animator.SetInteger("Level", level);
        }
         
    }
}

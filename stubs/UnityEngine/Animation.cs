// Stand-in for UnityEngine.Animation and AnimationClip (legacy animation; playback is not rebuilt):
// the component keeps the names of its clips and which one plays, until another plays or it is stopped.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
    }

    public sealed class Animation : Behaviour
    {
        // Playback is not rebuilt, so only the clips' names are kept (a list, so Instantiate copies it).
        private List<string> names = new List<string>();
        private string playing;

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null)
            {
                Debug.LogError("Can't add a null clip.");
                return;
            }
            if (!names.Contains(newName))
            {
                names.Add(newName);
            }
        }

        public bool Play(string animation)
        {
            if (!names.Contains(animation))
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            playing = animation;
            return true;
        }

        public void Stop()
        {
            playing = null;
        }

        public bool IsPlaying(string name)
        {
            return playing != null && playing == name;
        }
    }
}

// Stand-in for UnityEngine.Animation and AnimationClip (legacy animation; playback is not rebuilt):
// the component keeps its clips by name and which one plays, until another plays or it is stopped.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
    }

    public sealed class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        private string playing;

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null)
            {
                Debug.LogError("Can't add a null clip.");
                return;
            }
            clips[newName] = clip;
        }

        public bool Play(string animation)
        {
            if (!clips.ContainsKey(animation))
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

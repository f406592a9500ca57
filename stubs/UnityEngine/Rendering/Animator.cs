// Stand-in for UnityEngine.Animator, AnimatorStateInfo and StateMachineBehaviour (Unity engine,
// not rebuilt): the animator keeps its parameters by name hash; no states are played, so the
// host's part calls the state machine behaviours' callbacks.
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly PropertySheet<int> parameters = new PropertySheet<int>();

        /// <summary>CRC-32 of the name: the same value in every run.</summary>
        public static int StringToHash(string name)
        {
            return (int)(Crc32.Compute(Encoding.UTF8.GetBytes(name), 0, 0xFFFFFFFFu) ^ 0xFFFFFFFFu);
        }

        public void SetInteger(string name, int value) => parameters.Set(StringToHash(name), value);
        public int GetInteger(string name) => parameters.Get<int>(StringToHash(name));
        public void SetBool(string name, bool value) => parameters.Set(StringToHash(name), value);
        public bool GetBool(string name) => parameters.Get<bool>(StringToHash(name));
        public void SetFloat(int id, float value) => parameters.Set(id, value);
        public float GetFloat(int id) => parameters.Get<float>(id);
        public void SetTrigger(string name) => parameters.Set(StringToHash(name), true);
    }

    public struct AnimatorStateInfo
    {
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
        {
        }
    }
}

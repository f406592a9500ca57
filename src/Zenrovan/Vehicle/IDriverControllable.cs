namespace Zenrovan.Vehicle
{
    /// <summary>
    /// The driving calls a vehicle offers to its driver's input.
    /// </summary>
    public interface IDriverControllable
    {
        void AutoInput(float input);
        void Accelerate(float input);
        void Brake(float input);
        void Handbrake(float input);
        void Steer(float input);
    }
}

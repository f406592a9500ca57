/*
 * Three options naming a grounded condition: only grounded, only not grounded, or always.
 */
namespace Zenrovan.General
{
    public enum GroundedMode
    {
        GROUNDED,
        NOT_GROUNDED,
        ALWAYS
    }
}

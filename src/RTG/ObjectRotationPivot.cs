/*
 * Three rotation pivot choices: each object's pivot, each object's center, or the group center.
 */
namespace RTG
{
    public enum ObjectRotationPivot
    {
        IndividualPivot,
        IndividualCenter,
        GroupCenter
    }
}

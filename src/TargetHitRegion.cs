/*
 * Five hit areas; Right stays last, since TrainingStats sizes arrays by it.
 */
namespace AimTraining
{
    public enum TargetHitRegion
    {
        Center,
        Upper,
        Lower,
        Left,
        Right
    }
}

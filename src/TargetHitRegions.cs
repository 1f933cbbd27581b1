/*
 * Sorts a point in target-local coordinates into one of five regions. Points within radius 0.35
 * are the center; any other point goes to the side of whichever axis dominates.
 */
using System;

namespace AimTraining
{
    public static class TargetHitRegions
    {
        public const int Count = 5;
        public const float CenterRadius = 0.35f;

        public static TargetHitRegion Classify(float x, float y)
        {
            // Comparing squared distances avoids a square root.
            double radiusSquared = (double)x * x + (double)y * y;
            const double centerRadiusSquared = (double)CenterRadius * CenterRadius;
            if (radiusSquared <= centerRadiusSquared)
                return TargetHitRegion.Center;

            // Ties go to the vertical regions. For example, (0.3, 0.3) has a squared radius of
            // 0.18, which is more than 0.1225, so it is classed as Upper.
            if (Math.Abs(y) >= Math.Abs(x))
                return y >= 0f ? TargetHitRegion.Upper : TargetHitRegion.Lower;

            return x < 0f ? TargetHitRegion.Left : TargetHitRegion.Right;
        }
    }
}

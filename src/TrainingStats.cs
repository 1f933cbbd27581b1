/*
 * Accumulates hits, misses, total reaction time and per-region hit counts. Accuracy, averages and
 * percentages are computed on each read, and Reset clears all of it.
 */
using System;

namespace AimTraining
{
    public sealed class TrainingStats
    {
        /// <summary>
        /// Holds one counter per TargetHitRegion, indexed by enum value, which assumes Right is the
        /// highest value.
        /// </summary>
        readonly int[] regionHits = new int[(int)TargetHitRegion.Right + 1];

        float totalReactionTime;
        public int Hits { get; private set; }
        public int Misses { get; private set; }
        public int Shots => Hits + Misses;
        public int Score => Hits * 100;

        /// <summary>
        /// For example, 3 hits and 1 miss give 75; zero shots return 0 instead of dividing by zero.
        /// </summary>
        public float Accuracy => Shots == 0 ? 0f : 100f * Hits / Shots;
        public float AverageReactionTime => Hits == 0 ? 0f : totalReactionTime / Hits;

        public int GetRegionHits(TargetHitRegion region)
        {
            return regionHits[(int)region];
        }

        public float GetRegionHitPercentage(TargetHitRegion region)
        {
            // This is a share of hits, not of shots: 2 of 8 hits gives 25.
            return Hits == 0 ? 0f : 100f * GetRegionHits(region) / Hits;
        }

        public void RecordHit(float seconds, TargetHitRegion region)
        {
            regionHits[(int)region]++;
            Hits++;
            totalReactionTime += seconds;
        }

        public void RecordMiss() => Misses++;

        public void Reset()
        {
            Hits = Misses = 0;
            totalReactionTime = 0f;
            Array.Clear(regionHits, 0, regionHits.Length);
        }
    }
}

/*
 * Splits a rectangle into a 6×4 grid of slots. Each slot's position is its cell center moved by a
 * bounded random offset, and the offset limit keeps balls in neighboring cells at least 0.08
 * apart. The constructor checks that the grid fits. GetPosition maps a slot index to a column and
 * row, and maps two values from 0 to 1 to the offsets.
 */
using System;

namespace AimTraining
{
    public sealed class TargetSpawnLayout
    {
        public const int Columns = 6;
        public const int Rows = 4;
        public const int SlotCount = Columns * Rows;

        private readonly float minX;
        private readonly float minY;
        private readonly float cellWidth;
        private readonly float cellHeight;
        private readonly float jitterX;
        private readonly float jitterY;

        public TargetSpawnLayout(float minX, float maxX, float minY, float maxY, float diameter)
        {
            this.minX = minX;
            this.minY = minY;
            cellWidth = (maxX - minX) / Columns;
            cellHeight = (maxY - minY) / Rows;
            // With the spawner defaults, cells are 8 / 6 ≈ 1.333 wide and 3.8 / 4 = 0.95 high. A
            // 0.7 diameter needs 0.78, so the grid fits.
            if (diameter <= 0f || cellWidth < diameter + 0.08f || cellHeight < diameter + 0.08f)
                throw new ArgumentException("The target area must fit a 6 by 4 grid of balls with 0.08m spacing.");

            // The jitter is half the spare room in a cell: with the defaults, about 0.277
            // horizontally and 0.085 vertically.
            jitterX = (cellWidth - diameter - 0.08f) / 2f;
            jitterY = (cellHeight - diameter - 0.08f) / 2f;
        }

        public Position GetPosition(int slot, float randomX, float randomY)
        {
            if (slot < 0 || slot >= SlotCount)
                throw new ArgumentOutOfRangeException(nameof(slot));

            randomX = Math.Max(0f, Math.Min(1f, randomX));
            randomY = Math.Max(0f, Math.Min(1f, randomY));
            // Slots fill row by row from minY upward. Slot 7 is column 1, row 1.
            int column = slot % Columns;
            int row = slot / Columns;
            // A random value of 0 shifts by minus the jitter, 0.5 stays at the center, and 1
            // shifts by plus the jitter.
            return new Position(
                minX + (column + .5f) * cellWidth + (randomX * 2f - 1f) * jitterX,
                minY + (row + .5f) * cellHeight + (randomY * 2f - 1f) * jitterY);
        }

        public struct Position
        {
            public float X;
            public float Y;

            public Position(float x, float y)
            {
                X = x;
                Y = y;
            }
        }
    }
}

/*
 * Tracks a training round through ready, countdown, running, paused and finished phases using
 * timestamps passed in by the caller rather than reading a clock. Begin starts a fixed
 * three-second countdown, and Tick must be called repeatedly to move from countdown to running and
 * from running to finished. One deadline field is reused for whichever phase is being timed.
 * Pausing stores the time left so that Resume can set a fresh deadline from it.
 */
using System;

namespace AimTraining
{
    public enum TrainingPhase
    {
        Ready,
        Countdown,
        Running,
        Paused,
        Finished
    }

    public sealed class TrainingTimer
    {
        public const double MinDuration = 15d;
        public const double MaxDuration = 300d;
        public const double DefaultDuration = 60d;
        public const double PreparationDuration = 3d;

        double selectedDuration;
        double deadline;
        double pausedRemaining;

        public TrainingPhase Phase { get; private set; } = TrainingPhase.Ready;
        public bool HasStarted { get; private set; }

        public static double ValidateDuration(double value)
        {
            // Non-finite input falls back to the default; anything else is clamped to 15–300 and
            // rounded to two decimals, so 7 becomes 15 and 400 becomes 300.
            if (double.IsNaN(value) || double.IsInfinity(value)) return DefaultDuration;
            return Math.Round(Math.Max(MinDuration, Math.Min(MaxDuration, value)), 2,
                              MidpointRounding.AwayFromZero);
        }

        public void Begin(double duration, double now)
        {
            selectedDuration = ValidateDuration(duration);
            deadline = now + PreparationDuration;
            Phase = TrainingPhase.Countdown;
        }

        public void Tick(double now)
        {
            if (Phase == TrainingPhase.Countdown && now >= deadline)
            {
                // The round is timed from this tick's time, so a late tick after the countdown
                // does not shorten the round.
                deadline = now + selectedDuration;
                HasStarted = true;
                Phase = TrainingPhase.Running;
            }
            else if (Phase == TrainingPhase.Running && now >= deadline)
            {
                Phase = TrainingPhase.Finished;
            }
        }

        public double Remaining(double now)
        {
            if (Phase == TrainingPhase.Paused) return pausedRemaining;
            return Phase == TrainingPhase.Running ? Math.Max(0, deadline - now) : 0;
        }

        public double CountdownRemaining(double now)
        {
            return Phase == TrainingPhase.Countdown
                ? Math.Max(0, Math.Min(PreparationDuration, deadline - now))
                : 0;
        }

        public void Pause(double now)
        {
            // Ticking first lets an expired countdown or round settle before deciding whether a
            // pause applies.
            Tick(now);
            if (Phase != TrainingPhase.Running) return;
            pausedRemaining = Remaining(now);
            Phase = TrainingPhase.Paused;
        }

        public void Resume(double now)
        {
            if (Phase != TrainingPhase.Paused) return;
            // Shifts the deadline by the time spent paused, so the remaining time is kept exactly.
            deadline = now + pausedRemaining;
            Phase = TrainingPhase.Running;
        }

        public void CancelCountdown()
        {
            if (Phase != TrainingPhase.Countdown) return;
            // HasStarted is never cleared here, so cancelling a countdown after any earlier round
            // has started leads to Finished rather than Ready.
            Phase = HasStarted ? TrainingPhase.Finished : TrainingPhase.Ready;
        }
    }
}

using UnityEngine;

namespace AimTraining
{
    /// <summary>
    /// Runs one round at a time: the timer's countdown and phases on the engine's clock, the stats,
    /// and the spawner's balls. The cursor is locked while playing and freed while the menu shows.
    /// The engine's clock stands still while paused, so reaction times leave the pause out.
    /// </summary>
    public sealed class TrainingSession : MonoBehaviour
    {
        readonly TrainingTimer timer = new TrainingTimer();
        TrainingSettings settings;

        public TrainingStats Stats { get; } = new TrainingStats();
        public TargetSpawner Spawner { get; private set; }
        public bool IsCountingDown => timer.Phase == TrainingPhase.Countdown;
        /// <summary>Also true while paused, so that Esc can still resume the round.</summary>
        public bool IsRunning => timer.Phase == TrainingPhase.Running || IsPaused;
        public bool IsPaused => timer.Phase == TrainingPhase.Paused;
        public bool HasStarted => timer.HasStarted;
        public double Remaining => timer.Remaining(Time.time);
        public double CountdownRemaining => timer.CountdownRemaining(Time.time);

        public void Initialize(TargetSpawner spawner, TrainingSettings roundSettings)
        {
            Spawner = spawner;
            settings = roundSettings;
        }

        /// <summary>
        /// Starts the countdown. The stats and balls of an earlier round stay until it ends, so a
        /// cancelled countdown still shows that round's results.
        /// </summary>
        public void StartTraining()
        {
            timer.Begin(settings.TrainingDuration, Time.time);
            ApplyCursor();
        }

        public void CancelCountdown()
        {
            timer.CancelCountdown();
            ApplyCursor();
        }

        public void Pause()
        {
            // Ticking first lets a round whose time is up end as usual, clearing its balls.
            Tick();
            timer.Pause(Time.time);
            Time.timeScale = IsPaused ? 0f : 1f;
            ApplyCursor();
        }

        public void Resume()
        {
            timer.Resume(Time.time);
            Time.timeScale = 1f;
            ApplyCursor();
        }

        public bool CanShoot() => timer.Phase == TrainingPhase.Running;

        /// <summary>A live ball of the spawner counts a hit and is replaced; anything else is a miss.</summary>
        public void RecordShot(TrainingTarget target, Vector3 point)
        {
            if (Spawner.Contains(target))
            {
                Stats.RecordHit(Time.time - target.SpawnTime, target.GetHitRegion(point));
                Spawner.Replace(target);
            }
            else
            {
                Stats.RecordMiss();
            }
        }

        void Update() => Tick();

        void OnDestroy() => Time.timeScale = 1f;

        void Tick()
        {
            TrainingPhase before = timer.Phase;
            timer.Tick(Time.time);
            if (before == timer.Phase) return;
            if (timer.Phase == TrainingPhase.Running)
            {
                Stats.Reset();
                Spawner.Spawn();
            }
            else
            {
                Spawner.Clear();
                ApplyCursor();
            }
        }

        /// <summary>Locks the cursor during the countdown and the round, and frees it otherwise.</summary>
        void ApplyCursor()
        {
            bool playing = timer.Phase == TrainingPhase.Countdown || timer.Phase == TrainingPhase.Running;
            Cursor.lockState = playing ? CursorLockMode.Locked : CursorLockMode.None;
            Cursor.visible = !playing;
        }
    }
}

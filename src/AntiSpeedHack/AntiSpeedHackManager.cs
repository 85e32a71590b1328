/*
 * Persistent singleton that compares three clocks each frame: UTC wall-clock ticks, audio DSP time
 * and the system tick count. When their ratio over a short window leaves 0.7..1.3, it corrects
 * Unity's timeScale and maximumDeltaTime. When accumulated reference time and tick count differ by
 * more than one second, it flags a speed hack, copies Unity's Time values and from then on
 * advances its own clocks, which TimeProtection returns. If UTC runs ahead of audio time, audio
 * time becomes the reference.
 */
using UnityEngine;
using System;

namespace AntiSpeedHack
{
	public class AntiSpeedHackManager : MonoBehaviour
	{
		/// <summary>
		/// All constants are in 100-nanosecond TimeSpan ticks: 1 s, 600 s, 0.3 s, 2 s and 0.1 s
		/// respectively.
		/// </summary>
		private const long DETECT_SPEEDHACK_TICK = 10000000;
		private const long DETECT_SPEEDHACK_INTERVAL = 6000000000;
		private const long DISCARD_PAUSE_TIME = 3000000;
        private const long DISCARD_PAUSE_TIME_SLOW = 20000000;
        private const long RESCALE_INTERVAL = 1000000;

		private long prevUtcTime = 0;
		private long prevAudioTime = 0;
		private long prevTick = 0;

		// managed time and tick of this class
		private long accumTime = 0;
		private long accumInterval = 0;
		private long accumTick = 0;

		// absolute time and tick for reference update
		private long accumUtcTime = 0;
		private long accumAudioTime = 0;
		private long rescaleTime = 0;
		private long rescaleTick = 0;

		private AntiSpeedHackManager()
		{
		}

		public static AntiSpeedHackManager instance{ get; private set; }

        // the property of emulation
		public bool isSpeedHackDetected { get; private set; }
		public bool isUtcHackDetected { get; private set; }
		public float time { get; private set; }
		public float deltaTime { get; private set; }
		public float unscaledTime { get; private set; }
		public float unscaledDeltaTime { get; private set; }
        public float realtimeSinceStartup { get; private set; }
        public float timeSinceLevelLoad { get; private set; }

        /// <summary>
        /// The requested scale; the value written to Unity is this multiplied by modifyScale (see
        /// RealTimeScale).
        /// </summary>
        public float timeScale { get; set; }
        public float maximumDeltaTime { get; set; }

        [Tooltip ("Use time of the audio system")]
		public bool useDSPTime = true;

		/// <summary>
		/// Correction factor found by rescaling; 1 means no correction.
		/// </summary>
		float modifyScale;

        void Start()
		{
			prevUtcTime = System.DateTime.UtcNow.Ticks;
			prevAudioTime = SecToTick(AudioSettings.dspTime);
			prevTick = Environment.TickCount * TimeSpan.TicksPerMillisecond;

			accumTime = 0;
			accumInterval = 0;
			accumTick = 0;
			accumUtcTime = 0;
			accumAudioTime = 0;
			rescaleTime = 0;
			rescaleTick = 0;

            timeScale = Time.timeScale;
            maximumDeltaTime = Time.maximumDeltaTime;

            modifyScale = 1.0f;
            isSpeedHackDetected = false;
            isUtcHackDetected = false;
        }

        void Update()
        {
			long utcTime = DateTime.UtcNow.Ticks;
			long audioTime = SecToTick(AudioSettings.dspTime);
			// TickCount is in milliseconds and is converted to ticks; it wraps after about 24.9
			// days, which the per-day jump check below absorbs.
			long tick = Environment.TickCount * TimeSpan.TicksPerMillisecond;

			long deltaUtcTime = utcTime - prevUtcTime;
			long deltaTick = tick - prevTick;
			long deltaAudioTime = audioTime - prevAudioTime;

			prevUtcTime = utcTime;
			prevAudioTime = audioTime;
			prevTick = tick;

			deltaTime = 0;
			unscaledDeltaTime = 0;

            // checking to pausing of this game
            if (deltaUtcTime <= 0 || timeScale == 0.0f || Math.Abs(deltaTick) > TimeSpan.TicksPerDay)
            {
				// Frames where UTC did not advance, the game is paused, or the tick count jumped
				// more than a day are skipped with zero deltas.
				return;
			}

			// Gaps over 2 s of UTC, or over 0.3 s on both UTC and tick, count as pauses: they are
			// added only to realtimeSinceStartup and never accumulated, so they cannot trigger
			// detection.
			if (deltaUtcTime > DISCARD_PAUSE_TIME_SLOW || (deltaUtcTime > DISCARD_PAUSE_TIME && deltaTick > DISCARD_PAUSE_TIME))
            {
                // emulation detection prevent: adjust time if pausing
                realtimeSinceStartup += TickToSec((long)Math.Min(deltaUtcTime, deltaTick));
				return;
			}

			accumUtcTime += deltaUtcTime;
			accumAudioTime += deltaAudioTime;
			accumTick += deltaTick;

			// for scaling of reference time value
			long deltaRescaleTime;

			// switch to the UTC or the audio system time
			if (isUtcHackDetected == false)
			{
				deltaRescaleTime = deltaUtcTime;

                // For example, with accumUtcTime 25,000,000 and accumAudioTime 12,000,000, UTC
                // leads by more than 10,000,000 ticks, so audio time becomes the reference.
                if (useDSPTime && accumAudioTime > 0 && accumUtcTime > accumAudioTime + DETECT_SPEEDHACK_TICK)
                    isUtcHackDetected = true;
            }
			else
				deltaRescaleTime = deltaAudioTime;

			rescaleTime += deltaRescaleTime;
			rescaleTick += deltaTick;

            // scaling of reference value at regular intervals
            if (rescaleTime > RESCALE_INTERVAL || rescaleTick > RESCALE_INTERVAL)
			{
				// Clamping to at least 1 prevents division by zero and non-positive ratios.
				rescaleTime = Math.Max(rescaleTime, 1);
				rescaleTick = Math.Max(rescaleTick, 1);

				// For example, 2,000,000 reference ticks against 1,000,000 system ticks gives 2.0,
				// which is outside the band, so SetScale(2) is applied.
				float scale = (float)rescaleTime / (float)rescaleTick;

				// check when the time scale exceeds the scale ratio
				if (scale < 0.7f || scale > 1.3f)
				{
					// set new time scale
					SetScale(scale);
					rescaleTick = 0;
				}
				else if (modifyScale != 1.0f)
				{
					// reset time scale
					SetScale(1.0f);
					rescaleTick = 0;
				}
				else rescaleTick -= rescaleTime;

				// In the in-range case, rescaleTick keeps the leftover difference, so small drift
				// carries into the next window.
				rescaleTime = 0;
			}

			accumTime += deltaRescaleTime;

            // detect speedhack
            if (isSpeedHackDetected == false)
            {
                // For example, 31 s of reference time against 29.5 s of ticks differs by 1.5 s,
                // which exceeds 1 s and flags the hack.
                if (Math.Abs(accumTime - accumTick) > DETECT_SPEEDHACK_TICK)
                {
                    // synchronize managed time value with built-in property
                    SynchronizationWithTime();

					// emulation available
					isSpeedHackDetected = true;

                    // call a callback if it exists
                    if (TimeProtection.onSpeedHackDetect != null)
                        TimeProtection.onSpeedHackDetect();
                }
			}
			else
			{
				// scaling in second
				unscaledDeltaTime = TickToSec(deltaRescaleTime);

				// property if emulation available
				unscaledTime += unscaledDeltaTime;
				realtimeSinceStartup += unscaledDeltaTime;

				// Scaled by the requested timeScale only, since the correction is already
				// contained in the reference delta.
				deltaTime = unscaledDeltaTime * timeScale;
				time += deltaTime;
				timeSinceLevelLoad += deltaTime;
			}

			accumInterval += deltaRescaleTime;

			// reference value reset
			if (accumInterval > DETECT_SPEEDHACK_INTERVAL)
			{
				// Every 600 s of reference time the comparison baselines are realigned, so older
				// drift no longer counts.
				accumAudioTime = accumUtcTime;
				accumTick = accumTime;
				accumInterval = 0;
			}
		}

		void OnLevelWasLoaded (int level) {
			timeSinceLevelLoad = 0.0f;
		}

		void SynchronizationWithTime()
		{
			time = UnityEngine.Time.time;
			deltaTime = UnityEngine.Time.deltaTime;
			unscaledTime = UnityEngine.Time.unscaledTime;
			unscaledDeltaTime = UnityEngine.Time.unscaledDeltaTime;
			realtimeSinceStartup = UnityEngine.Time.realtimeSinceStartup;
			timeSinceLevelLoad = UnityEngine.Time.timeSinceLevelLoad;
		}

		public float RealTimeScale() {
			return Mathf.Clamp(modifyScale * timeScale, 0f, 100f);
		}

		public float RealMaximumDeltaTime() {
			float d;
			// For example, maximumDeltaTime 0.3333 gives 0.1333 when modifyScale is 0.5, and
			// 0.6667 when modifyScale is 2.
			if(modifyScale < 1.0){
				d = (maximumDeltaTime) * (1/(modifyScale*5f));
			}else{
				d = maximumDeltaTime * modifyScale;
			}

			return d;
		}

		long SecToTick(float time) {
			return Convert.ToInt64(time * TimeSpan.TicksPerSecond);
		}

		long SecToTick(double time) {
			return Convert.ToInt64(time * TimeSpan.TicksPerSecond);
		}

		float TickToSec(long tick) {
			return Convert.ToSingle(tick) / TimeSpan.TicksPerSecond;
		}

		void SetScale(float scale) {
			// Non-positive scales are ignored.
			if (scale <= 0) return;

			modifyScale = scale;

            UnityEngine.Time.timeScale = RealTimeScale();
            UnityEngine.Time.maximumDeltaTime = RealMaximumDeltaTime();
        }

        void Awake () {
			// The first instance survives scene loads; any later duplicate is destroyed at once.
			if (instance != null) {
				DestroyImmediate (gameObject);
				return;
			}
			instance = this;
			DontDestroyOnLoad (gameObject);
		}
	}
}

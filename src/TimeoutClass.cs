/*
 * Wraps a Stopwatch with a millisecond limit for polling timeouts. Set stores the limit and
 * restarts timing. TimeOver is polled until it returns true, and Disable stops timing.
 */
using System.Diagnostics;

namespace CYBERA
{
    public class TimeoutClass
    {
        private Stopwatch Timer = new Stopwatch();
        private int Timeout;
        public const bool NO_RESET = false;

        public void Disable()
        {
            Timer.Reset();
            Timeout = 0;
        }

        public void Set(int Timeout_ms)
        {
            Timeout = Timeout_ms;
            Timer.Reset();
            Timer.Start();
        }
        public int Get()
        {
            return (Timeout);
        }

        /// <summary>
        /// Returns true only while running and once strictly more than Timeout ms have passed. By
        /// default, the first true result resets the stopwatch, so later calls return false until
        /// Set is called again; NO_RESET keeps it running.
        /// </summary>
        public bool TimeOver(bool reset = true)
        {
            if ((Timer.IsRunning) && (Timer.ElapsedMilliseconds > Timeout))
            {
                if (reset)
                {
                    Timer.Reset();
                }
                return true;
            }
            else
                return false;
        }

        public bool IsRunning()
        {
            return Timer.IsRunning;
        }

        public int GetTime()
        {
            return (int)Timer.ElapsedMilliseconds;
        }

        /// <summary>
        /// This goes negative after the limit passes when TimeOver was called with NO_RESET or not
        /// polled. It returns 0 when stopped.
        /// </summary>
        public int GetRemainingTime()
        {
            if (Timer.IsRunning == true)
            {
                return Timeout - (int)Timer.ElapsedMilliseconds;
            }
            else
                return 0;
        }
    }
}

/*
 * Counts reads of Count within a time window: the first read after a reset starts a timer of
 * Timeout seconds, each read adds Increment, and the timer's tick calls Reset, which zeroes the
 * sum and drops the timer.
 */
using System;
using System.Windows.Threading;

namespace WelbeVia
{
    public class Counter
    {

        private int currentCount = 0;
        private DispatcherTimer timer;

     
        public int Increment { set; get; }

     
        public int Timeout { set; get; }

      
        public int Count
        {
            get
            {
                if (timer == null)
                {
                    timer = new DispatcherTimer();
                    timer.Interval = new TimeSpan(0, 0, 0, Timeout);

                    timer.Tick += (o, e) =>
                     {
                         Reset();
                     };
                    timer.Start();
                }

                // With Increment 1, successive reads give 1, 2, 3 until the tick, and the next
                // read starts again at 1.
                currentCount += Increment;
                return currentCount;
            }
        }

        /// <summary>
        /// ½«¼ÆÊýÆ÷¸´Î»£¬ÒÔ±ãÖØ¸´¼ÆÊý¡£
        /// </summary>
        public void Reset()
        {
            currentCount = 0;

            if (timer != null)
            {
                timer.Stop();
                timer = null;
            }
        }
    }
}

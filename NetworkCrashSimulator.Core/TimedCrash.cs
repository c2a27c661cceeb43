using System;
using System.Timers;

namespace NetworkCrashSimulator.Core
{
    class TimedCrash
    {
        string AdapterName { get; set; }

        public Timer CrashTimer { get; private set; }
        public Timer RepairTimer { get; private set; }

        DateTime EndDateTime { get; set; }
        int Crashes { get; set; }
        int TimeToRecover { get; set; }
        int CrashEvery { get; set; }

        public TimedCrash()
        {
            CrashTimer = new Timer();
            CrashTimer.AutoReset = true;
            CrashTimer.Elapsed += new ElapsedEventHandler(CrashTick);

            RepairTimer = new Timer();
            RepairTimer.AutoReset = true;
            RepairTimer.Elapsed += new ElapsedEventHandler(RepairTick);
        }

        void CrashTick(object sender, EventArgs e)
        {
            if(DateTime.Now <= this.EndDateTime)
            {
                Actions.CrashAdapter(AdapterName);
                RepairTimer.Start();
                // The crash timer waits while the adapter recovers, and starts again on repair.
                CrashTimer.Stop();
            }
            else
            {
                Actions.GenerateConsoleLine(string.Empty, false);
                Actions.GenerateConsoleLine("The crashes has stopped.");

                CrashTimer.Stop();
            }
        }

        void RepairTick(object sender, EventArgs e)
        {
            Actions.RepairAdapter(AdapterName);
            CrashTimer.Start();
            // Stops after one repair so that each crash is followed by exactly one repair.
            RepairTimer.Stop();
        }

        public void Execute(string adapterName, int totalTime, int crashes, int timeToRecover, Func<bool> stopRequested)
        {
            AdapterName = adapterName;
            totalTime = totalTime * 60 * 1000;
            EndDateTime = DateTime.Now.AddMilliseconds(totalTime);
            Crashes = crashes;
            TimeToRecover = timeToRecover * 1000;
            // Spreads the outages evenly: 10 minutes and 5 crashes give 600000 / 5 = 120000 ms per
            // cycle. A crashes value of 0 throws DivideByZeroException.
            CrashEvery = totalTime / Crashes;

            // Subtracts the recovery delay so that crash plus recovery fills one cycle: 120000 -
            // 30000 = 90000 ms. The result must stay above zero, or setting the interval throws.
            CrashTimer.Interval = CrashEvery - TimeToRecover;
            RepairTimer.Interval = TimeToRecover;

            Actions.GenerateConsoleLine(string.Empty, false);
            Actions.GenerateConsoleLine("Starting timed crashes...");

            CrashTimer.Start();

            // Returns only after the crash timer has stopped itself past EndDateTime and any
            // pending repair has run, so the adapter is restored before Execute returns; or at
            // once when a stop is requested, leaving the adapter as it is.
            while (CrashTimer.Enabled || RepairTimer.Enabled)
            {
                if (stopRequested != null && stopRequested())
                {
                    EndDateTime = DateTime.MinValue;
                    CrashTimer.Stop();
                    RepairTimer.Stop();
                }
            }
        }
    }
}

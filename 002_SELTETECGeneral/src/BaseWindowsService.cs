/*
 * Base for timer-driven Windows services: the constructor sets up the execution log writer and a
 * timer whose period comes from the ServiceIntervalMinutes setting. Subclasses put periodic work
 * in Timer_Elapsed and start and stop work in DoStart and DoStop. OnStart and OnStop wrap those
 * hooks with log lines and error logging, and Test runs a single pass from a console.
 */
using System;
using System.ServiceProcess;
using System.Timers;
using System.IO;

namespace SELTETEC.General
{
    public class BaseWindowsService : ServiceBase
    {
        Timer _Timer;
        protected TextWriter LogWriter;

        public bool EnableTimer
        {
            get
            {
                return _Timer.Enabled;
            }
            set
            {
                _Timer.Enabled = value;
            }
        }

        public BaseWindowsService()
        {
            InitializeLogWriter();
            //Initialize the Timer
            _Timer = new Timer();
            // Minutes become milliseconds; with the default of 10 the interval is 10 * 60 * 1000 =
            // 600000 ms.
            _Timer.Interval = ReadConfig.GetAppSettingDouble("ServiceIntervalMinutes", 10) * 60 * 1000;
            _Timer.Elapsed += Timer_Elapsed;
            // The timer runs only when the setting exists, even though the interval above falls
            // back to 10 minutes.
            _Timer.Enabled = ReadConfig.ExistsAppSetting("ServiceIntervalMinutes");
        }

        protected void InitializeLogWriter()
        {
            //Initialize the execution log writer
            if (string.IsNullOrEmpty(ServiceName))
            {
                ServiceName = "Windows Service";
            }

            LogWriter = Log.GetLogWriter("Execution Log");
        }

        public void Test()
        {
            if (_Timer.Enabled)
            {
                _Timer.Enabled = false;
                Console.WriteLine("Testing (timer disabled, only one execution!)...");
                Console.WriteLine("Calling to Timer_Elapsed...");
                // Sender and event args are null here, so overrides of Timer_Elapsed must not
                // depend on them.
                Timer_Elapsed(null, null);
            }
        }

        protected virtual void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
        }

        public virtual void DoStart()
        {
        }

        public virtual void DoStop()
        {
        }

        protected override void OnStart(string[] args)
        {
            try
            {
                LogWriter.WriteLine("Service start at {0}", DateTime.Now);

                ProcessHelper.SetProcessorCoreLimit();

                DoStart();
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so the service still reports a successful
                // start.
                Log.Error(ex);
            }
        }

        protected override void OnStop()
        {
            try
            {
                // Stopping first keeps new ticks from firing while DoStop does its cleanup.
                _Timer.Stop();

                DoStop();

                LogWriter.WriteLine("Service stop at {0}", DateTime.Now);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

    }
}

/*
 * Runs a delegate once on a control's UI thread after a delay. The constructor checks its
 * arguments and starts a one-shot System.Timers.Timer; when it fires on a pool thread, Elapsed
 * hands the delegate to the control's message loop and disposes the timer.
 */
using System.Timers;
using System.Windows.Forms;
using System;

namespace Telbetec.FCU_Production
{
    internal sealed class CrossThreadInvoker
    {
        private System.Timers.Timer timer;
        private Delegate method;
        private Control control;

        /// <summary>
        /// The TimeSpan is passed on as its fractional TotalMilliseconds, so 1.5 seconds becomes a
        /// 1500 ms interval.
        /// </summary>
        public CrossThreadInvoker(TimeSpan time, Control control, Delegate method)
            : this(time.TotalMilliseconds, control, method)
        {
        }

        public CrossThreadInvoker(double time, Control control, Delegate method)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            if (method == null)
            {
                throw new ArgumentNullException("method");
            }

            timer = new System.Timers.Timer(time);
            timer.AutoReset = false;
            timer.Elapsed += Elapsed;
            this.method = method;
            this.control = control;

            timer.Start();
        }

        private void Elapsed(object sender, ElapsedEventArgs e)
        {
            // BeginInvoke queues the delegate with no arguments and returns without waiting, so
            // the timer thread never blocks on the UI thread.
            control.BeginInvoke(method);
            // AutoReset is off, so the timer ticks once even when BeginInvoke throws.
            timer.Dispose();
        }
    }
}

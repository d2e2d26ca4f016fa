/*
 * Test helpers that open Main the way Program does and use reflection to reach its private
 * instance fields and methods by name. Parallel runs are turned off for the whole assembly because
 * every test writes the shared Settings.Default and pumps the same UI message loop.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using WindowsFormsApplication.Properties;
using WindowsFormsApplication1;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Opens Main as Program does and reaches its private controls and members by name.
    static class Ui
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// Writes the settings before constructing the form, because the constructor reads them.
        /// Pumping for 100 ms lets the form lay out and its timer start.
        /// </summary>
        public static Main Open(string language = "English", string port = "/nonexistent")
        {
            Settings.Default.language = language;
            Settings.Default.altitude = "Meters";
            Settings.Default.distance = "Meters";
            // The default path does not exist, so every connection attempt fails and both links
            // show as disconnected.
            Settings.Default.com_port = port;
            var form = new Main();
            form.Show();
            Pump(100);
            return form;
        }

        public static T Get<T>(Main form, string name)
        {
            // An unknown name makes GetField return null, and the call then fails with a
            // NullReferenceException.
            return (T)typeof(Main).GetField(name, Private).GetValue(form);
        }

        // Calls a private method and throws what it throws.
        static object Invoke(object target, string method, object[] args)
        {
            try
            {
                return target.GetType().GetMethod(method, Private).Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                // Rethrowing the inner exception lets Assert.Throws see the method's own exception
                // type.
                throw e.InnerException;
            }
        }

        public static object Call(Main form, string name, params object[] args)
        {
            return Invoke(form, name, args);
        }

        // Raises a control's own event, as a user's click does.
        public static void Raise(object control, string method, EventArgs args)
        {
            Invoke(control, method, new object[] { args });
        }

        public static void Click(Main form, string name)
        {
            // OnClick is the protected method that raises the control's Click handlers.
            Raise(typeof(Main).GetField(name, Private).GetValue(form), "OnClick", EventArgs.Empty);
        }

        public static void Pump(int ms)
        {
            // Application.DoEvents keeps timers and events running while the test waits.
            var end = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < end) Application.DoEvents();
        }

        public static bool WaitFor(Func<bool> condition, int ms)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
            while (!condition() && DateTime.Now < end) Application.DoEvents();
            // Checks once more after the deadline, so a condition that became true at the last
            // moment still counts.
            return condition();
        }
    }
}

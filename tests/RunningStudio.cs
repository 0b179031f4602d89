using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Devart.SytaTor.Studio;
using ShellHost;

namespace Documenter.Tests
{
    /// <summary>
    /// The studio started behind the licence check, as Main starts it after the check, on a UI
    /// thread of its own, with its settings in a folder of the test's and its service on a free port.
    /// </summary>
    internal sealed class RunningStudio : IDisposable
    {
        private readonly Thread thread;
        private readonly ManualResetEventSlim shown = new ManualResetEventSlim();
        private Exception failure;

        public RunningStudio(Action<StudioShell> beforeStart = null)
        {
            SettingsRoot = Path.Combine(Path.GetTempPath(), "studio-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", SettingsRoot);
            // A port of its own: the port of an earlier studio stays taken for a while after use.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Environment.SetEnvironmentVariable("DOCUMENTER_SERVICE_PORT", ((IPEndPoint)probe.LocalEndpoint).Port.ToString());
            probe.Stop();
            thread = new Thread(() =>
            {
                try
                {
                    // Mono's WinForms context posts every continuation to one control, made on the
                    // first UI thread that used it and gone with that studio: this thread takes it.
                    Control marshal = new Control();
                    marshal.CreateControl();
                    typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, marshal);
                    using (Shell = new StudioShell(Startup.CreateStudioParameters()))
                    {
                        beforeStart?.Invoke(Shell);
                        Application.Idle += OnIdle;
                        Shell.Start();
                    }
                }
                catch (Exception exc)
                {
                    failure = exc;
                    shown.Set();
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            if (!shown.Wait(TimeSpan.FromSeconds(60)) || failure != null)
                throw new InvalidOperationException("The studio did not start.", failure);
        }

        public StudioShell Shell { get; private set; }
        public string SettingsRoot { get; private set; }

        private void OnIdle(object sender, EventArgs e)
        {
            if (Shell.MainForm != null && Shell.MainForm.Visible)
            {
                Application.Idle -= OnIdle;
                shown.Set();
            }
        }

        public T Invoke<T>(Func<T> action)
        {
            return (T)Shell.MainForm.Invoke(action);
        }

        public void Dispose()
        {
            Shell.MainForm.BeginInvoke(new Action(() => Shell.MainForm.Close()));
            thread.Join(TimeSpan.FromSeconds(30));
            if (Directory.Exists(SettingsRoot))
                Directory.Delete(SettingsRoot, true);
        }
    }
}

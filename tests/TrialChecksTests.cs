using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace Documenter.Tests
{
    /// <summary>
    /// The studio's trial check, started as a fresh program starts it: in an application domain
    /// of its own, so no earlier start of the studio in this run has set its guard.
    /// </summary>
    public class TrialChecksTests
    {
        private const string Caller = "trial caller";

        [Fact]
        public void TheCheckThreadStartsOnceWhenStartedTwice()
        {
            AppDomain domain = AppDomain.CreateDomain("trial", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                Thread caller = new Thread(() => domain.DoCallBack(StartCheckTwice)) { Name = Caller };
                caller.Start();
                caller.Join();

                // The caller itself and the one check thread it started, which took its name.
                Assert.Equal(2, domain.GetData("threads"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void StartCheckTwice()
        {
            TrialChecks_DF1DD2B106791A4C8C800EDB758FA271.Check();
            TrialChecks_DF1DD2B106791A4C8C800EDB758FA271.Check();
            int threads = Directory.GetDirectories("/proc/self/task").Count(task => File.ReadAllText(Path.Combine(task, "comm")).Trim() == Caller);
            AppDomain.CurrentDomain.SetData("threads", threads);
        }
    }
}

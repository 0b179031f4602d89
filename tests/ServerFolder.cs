using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Devart.Shell;
using Devart.SytaTor;
using Devart.SytaTor.Repository;
using DocumenterRepository;

namespace Documenter.Tests
{
    /// <summary>
    /// A server folder the test writes (server.sql and one script per database) under a root of
    /// its own, which is DOCUMENTER_SQLSERVER_ROOT while the folder lives; hosts repositories on
    /// it as the documenter does.
    /// </summary>
    internal sealed class ServerFolder : IDisposable
    {
        private const string Setting = "DOCUMENTER_SQLSERVER_ROOT";

        // Login reader, password Books.2024 (SQL Server's hash form: 0x0200, salt, SHA-512).
        public const string ReaderLogin = @"INSERT INTO sys.sql_logins (name, principal_id, sid, default_database_name, password_hash) VALUES ('reader', 300, X'01', 'Books',
  X'020011223344BC360CF6C3B4D3A99C3139BE6E5135645A1B7A3268D15D52164F37055AE50CA25B9FFBFA2C381A74D52AC3247A75F6354B60237488A6CD01F4F632B2989F24CF');";

        private readonly string root = Path.Combine(Path.GetTempPath(), "server-folder-" + Guid.NewGuid().ToString("N"));
        private readonly string previousRoot = Environment.GetEnvironmentVariable(Setting);

        public ServerFolder(string version, int engineEdition, string serverScript, params string[] databaseScripts)
        {
            Directory.CreateDirectory(Path.Combine(root, "TEST"));
            File.WriteAllText(Path.Combine(root, "TEST", "server.sql"), string.Format(
                "INSERT INTO server.properties (name, value) VALUES ('ProductVersion', '{0}'), ('EngineEdition', {1}), ('ServerName', 'TEST');\n{2}\n{3}",
                version, engineEdition, ReaderLogin, serverScript));
            // Scripts come as name, script pairs.
            for (int i = 0; i + 1 < databaseScripts.Length; i += 2)
                File.WriteAllText(Path.Combine(root, "TEST", databaseScripts[i] + ".sql"), databaseScripts[i + 1]);
            Environment.SetEnvironmentVariable(Setting, root);
        }

        public List<Exception> Errors { get; } = new List<Exception>();

        /// <summary>
        /// A repository host on a connection to the folder's server, with the repository and the
        /// reader provider registered as the documenter's module registers them.
        /// </summary>
        public RepositoryHost Connect(string connectionString = "Data Source=TEST;User ID=reader;Password=Books.2024")
        {
            IIocContainer container = ServiceManager.Container.CreateChild();
            new RepositoryRegistration().Register(container);
            container.Register<App.ServerReaders.ServerReaderProvider, IServerReaderProvider>("DocumenterReaderProvider");
            return new RepositoryHost(container, new DataConnection(Constants.SqlProviderId, connectionString));
        }

        public IProgress Progress()
        {
            return new TestProgress(Errors);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(Setting, previousRoot);
            Directory.Delete(root, true);
        }

        private sealed class TestProgress : IProgress
        {
            private readonly List<Exception> errors;

            public TestProgress(List<Exception> errors)
            {
                this.errors = errors;
            }

            public CancellationToken CancellationToken { get; set; }
            public int CurrentValue { get; set; }
            public int MaxValue { get; set; }
            public int StartValue { get; set; }
            public void StartProgress(string message) { }
            public void FinishProgress() { }
            public void SetMessage(string message) { }
            public void SetMessage(Exception exception) { errors.Add(exception); }
        }
    }
}

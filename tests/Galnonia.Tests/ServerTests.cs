using System;
using System.Configuration;
using System.IO;
using Xunit;

// The program's state is static (User, ArbSync, ServerProxy, the ApplicationData files):
// test collections run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Galnonia.Tests
{
    /// <summary>
    /// The stand-in server started in-process on the ports of the tests' App.config, with a copy of its
    /// data file (tests may change the copy; the server reads it again). Share it with [Collection("Server")].
    /// A test may stop Server and Start it again (sessions survive, as in the stand-in's own restarts).
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        public readonly string DataFile;
        public Stubs.Server.StandInServer Server;

        public ServerFixture()
        {
            DataFile = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N") + ".xml");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.xml"), DataFile);
            Start();
        }

        public void Start()
        {
            Server = Stubs.Server.StandInServer.Start(DataFile,
                int.Parse(ConfigurationManager.AppSettings["StandInWcfPort"]),
                int.Parse(ConfigurationManager.AppSettings["StandInHttpPort"]));
        }

        public void Dispose()
        {
            Server.Stop();
            File.Delete(DataFile);
            File.Delete(DataFile + ".sessions");
        }
    }

    [CollectionDefinition("Server")]
    public class ServerCollection : ICollectionFixture<ServerFixture> { }

    [Collection("Server")]
    public class ServerTests
    {
        [Fact]
        public void LoginThroughTheProgramAnswersUnpaid()
        {
            Assert.Equal(1, DorreVia.User.Login("demo", "demo"));
            try
            {
                Assert.False(DorreVia.User.FullAccess);
                Assert.Equal(1, DorreVia.User.MaxProfitLimit);
            }
            finally
            {
                DorreVia.User.Logout();
            }
        }
    }
}

using System;
using System.Configuration;
using System.IO;
using Xunit;

namespace Galnonia.Tests
{
    /// <summary>
    /// The stand-in server started in-process on the ports of the tests' App.config, with a copy of its
    /// data file (tests may change the copy; the server reads it again). Share it with [Collection("Server")].
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        public readonly string DataFile;
        public readonly Stubs.Server.StandInServer Server;

        public ServerFixture()
        {
            DataFile = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N") + ".xml");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.xml"), DataFile);
            Server = Stubs.Server.StandInServer.Start(DataFile,
                int.Parse(ConfigurationManager.AppSettings["StandInWcfPort"]),
                int.Parse(ConfigurationManager.AppSettings["StandInHttpPort"]));
        }

        public void Dispose()
        {
            Server.Stop();
            File.Delete(DataFile);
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

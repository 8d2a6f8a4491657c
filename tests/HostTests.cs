/*
 * End-to-end check that the built service executable, run under mono beside the test assembly,
 * serves GetContentByKey over SOAP from the app.db SQLite file that the test seeds.
 */
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using Micro.Common.Model;
using Micro.SOAP.Contract;
using Micro.SOAP.Model.Request;
using Xunit;

namespace Micro.Tests
{
    public class HostTests
    {
        [Fact]
        public void TheProgramServesTheContractOverSoap()
        {
            var directory = Path.GetDirectoryName(typeof(HostTests).Assembly.Location);
            var database = Path.Combine(directory, "app.db");
            // Create runs before the insert so that the Miscellaneous table exists for it.
            TestDatabase.Create(database);
            using (var connection = new SQLiteConnection("Data Source=" + database))
            using (var command = new SQLiteCommand("INSERT INTO Miscellaneous (key, value) VALUES (@key, @value)", connection))
            {
                connection.Open();
                command.Parameters.AddWithValue("@key", "SLOGAN");
                command.Parameters.AddWithValue("@value", "Art for all");
                command.ExecuteNonQuery();
            }
            // Once open, the host prints each endpoint address, so the first line of its output is
            // the address to call; ReadLine waits until that line arrives.
            var host = Process.Start(new ProcessStartInfo("mono", "Micro.SOAP.Service.exe")
            {
                WorkingDirectory = directory, UseShellExecute = false, RedirectStandardOutput = true,
            });
            try
            {
                var address = host.StandardOutput.ReadLine();
                var service = new ChannelFactory<IAppService>(new BasicHttpBinding(), address).CreateChannel();

                var response = service.GetContentByKey(new ContentRequest { Key = "SLOGAN" });

                Assert.Equal((int)Status.Success, response.Status);
                Assert.Equal("Art for all", response.Data.Value);
            }
            finally
            {
                // Kill is needed because the host sleeps forever and never exits on its own.
                host.Kill();
            }
        }
    }
}

using System;
using System.IO;
using System.Linq;
using Sydanix.Device;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sydanix.Tests
{
    /// <summary>The phone stand-in, with a personal folder and a copy of the web service's sample data of its own.</summary>
    public sealed class TestPhone : IDisposable
    {
        public readonly string Folder = Directory.CreateTempSubdirectory("sydanix-").FullName;
        public Phone Phone { get; private set; }

        public string Data { get { return Path.Combine(Folder, "ws"); } }
        public string Personal { get { return Path.Combine(Folder, "phone", "Documents"); } }

        public TestPhone()
        {
            Directory.CreateDirectory(Data);
            foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "data")))
                File.Copy(file, Path.Combine(Data, Path.GetFileName(file)));
            Environment.SetEnvironmentVariable("WSSYDANIX_DATA", Data);
            Phone = new Phone(Path.Combine(Folder, "phone"));
        }

        /// <summary>Runs the commands and answers with what the last one shows.</summary>
        public string Run(params string[] commands)
        {
            string screen = null;
            foreach (string command in commands)
                screen = Phone.Run(command);
            return screen;
        }

        /// <summary>Closes the app and starts it anew on the same phone.</summary>
        public string Restart()
        {
            Phone.Dispose();
            Phone = new Phone(Path.Combine(Folder, "phone"));
            return Phone.Start();
        }

        /// <summary>Starts the app, syncs and signs in as the sample user: the page in front is Lecturas.</summary>
        public string SignIn()
        {
            Phone.Start();
            return Run("tap 4", "type 1 lector", "type 2 sydanix", "tap 3");
        }

        /// <summary>From Lecturas, captures 812.5 for apartment A-2 of Residencial Los Pinos.</summary>
        public string Capture()
        {
            return Run("type 1 pinos", "tap 2", "type 2 A-2", "tap 3", "type 3 812.5", "tap 4");
        }

        public static ClsDepto Depto(int id)
        {
            return new ClsDepto().GetFullList<ClsDepto>().Single(d => d.ID_Depto == id);
        }

        public void Dispose()
        {
            Phone.Dispose();
            Directory.Delete(Folder, true);
        }
    }
}

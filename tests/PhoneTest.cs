using System;
using System.IO;
using System.Threading;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using ZentaVia.Example;
using ZentaVia.Resources;
using ZentaVia.Server;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZentaVia.Tests
{
    // Each test starts the app as the example does, on a new stand-in phone (a new working folder), against
    // the server stand-in at the address that AppResources names.
    public abstract class PhoneTest : IDisposable
    {
        protected readonly string folder = Directory.CreateTempSubdirectory("zentavia").FullName;
        protected readonly FieldServer server;

        // The test threads block, as the phone's never do: keep pool threads free for the app's Task.Run.
        static PhoneTest() => ThreadPool.SetMinThreads(16, 16);

        protected PhoneTest()
        {
            // The current directory is process-wide, which is why the assembly attribute runs
            // tests one at a time.
            Directory.SetCurrentDirectory(folder);
            // The stored huts file sits in MyDocuments, outside the per-test folder, so it has to
            // be deleted here.
            File.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "demoLocalStoredHuts.json"));
            // Open alerts and the GPS position are static and would otherwise carry over from the
            // previous test.
            Alert.Open.Clear();
            Geolocation.Position = null;
            server = new FieldServer(AppResources.Server, "1.0.0", folder);
        }

        protected static Phone Start()
        {
            var phone = new Phone();
            // Lets startup settle so the first screen read is the one after start.
            phone.Do("wait 5");
            return phone;
        }

        protected static Phone LoggedIn()
        {
            var phone = Start();
            phone.Do("type userCode demo");
            phone.Do("type password zentavia");
            Assert.StartsWith("== Home ==", phone.Do("tap Connexion"));
            return phone;
        }

        protected static string AddHut(Phone phone, string address)
        {
            phone.Do("tap add_hut.png");
            return SaveHut(phone, address);
        }

        protected static string SaveHut(Phone phone, string address)
        {
            phone.Do("type address " + address);
            phone.Do("type hutNumberId 7");
            phone.Do("type actualNetNumbers 2");
            phone.Do("type malariaDeaths 0");
            return phone.Do("tap Enregistrer");
        }

        public void Dispose() => server.Dispose();
    }
}

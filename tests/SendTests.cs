/*
 * Checks sending huts to the local server, what happens when that server is down, exporting the
 * hut file, and the update prompt when the server reports a newer version. WithTwoHuts gives each
 * test a logged-in phone with two unsent huts, A and B.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Xunit;
using ZentaVia.Resources;
using ZentaVia.Server;

namespace ZentaVia.Tests
{
    public class SendTests : PhoneTest
    {
        Example.Phone WithTwoHuts()
        {
            var phone = LoggedIn();
            phone.Do("gps 1 2");
            AddHut(phone, "A");
            AddHut(phone, "B");
            return phone;
        }

        [Fact]
        public void SendPostsEachUnsentHutAndMarksItSent()
        {
            var phone = WithTwoHuts();
            // The confirmation counts the unsent huts, two here.
            Assert.Contains("! Envoi: Envoyer 2 huttes ?", phone.Do("tap upload_huts.png"));
            var screen = phone.Do("answer Oui");
            Assert.Contains("Envoi terminé\nprogress: 1", screen);
            // The server appends one JSON line per received hut, so both addresses are found in
            // its file.
            Assert.Equal(new[] { "A", "B" }, File.ReadAllLines(Path.Combine(folder, "received-huts.json"))
                .Select(line => JsonConvert.DeserializeObject<HutStructure>(line).hut.address).OrderBy(a => a));
            Assert.All(Utils.RetriveStoredListHuts(), h => Assert.Equal("False", h.IsVisible));
            // Back on Home the unsent counter is 0, and a second tap finds nothing to send, so no
            // confirmation appears.
            Assert.Contains("(upload_huts.png)\n0\n", phone.Do("back"));
            Assert.DoesNotContain("! Envoi", phone.Do("tap upload_huts.png"));
        }

        [Fact]
        public void ServerDownShowsLoadingErrorAndHutsStayUnsent()
        {
            var phone = WithTwoHuts();
            // Closing the listener before sending makes the posts fail; progress still reaches 1
            // and both huts stay unsent.
            server.Dispose();
            phone.Do("tap upload_huts.png");
            Assert.Contains("Une erreur est survenue\nprogress: 1", phone.Do("answer Oui"));
            Assert.All(Utils.RetriveStoredListHuts(), h => Assert.Equal("True", h.IsVisible));
        }

        [Fact]
        public void ExportSharesTheHutsFileAsZenberenJson()
        {
            WithTwoHuts().Do("tap export.png");
            // Export writes every stored hut to ZENBEREN.json in the shared folder under the test
            // folder.
            var shared = JsonConvert.DeserializeObject<HutStructure[]>(File.ReadAllText(Path.Combine(folder, "shared", "ZENBEREN.json")));
            Assert.Equal(new[] { "A", "B" }, shared.Select(h => h.hut.address).OrderBy(a => a));
        }

        [Fact]
        public void NewerServerVersionAsksToUpdateAndOpensTheApk()
        {
            // A server on the same version prompts nothing; it is then replaced by one that
            // answers 1.0.1.
            Assert.DoesNotContain("! Mise à jour", LoggedIn().Screen());
            server.Dispose();
            var said = new StringWriter();
            var stderr = Console.Error;
            // The app's log goes to standard error, so it is captured here to see which address
            // the update opens in the browser; the finally block restores it even if an assertion
            // fails.
            Console.SetError(said);
            try
            {
                using var newer = new FieldServer(AppResources.Server, "1.0.1", folder);
                var phone = Start();
                Assert.Contains("! Mise à jour: ", phone.Screen());
                phone.Do("answer Oui");
            }
            finally
            {
                Console.SetError(stderr);
            }
            Assert.Contains("[browser] " + AppResources.ApkUri + "/org.example.fieldapp.apk", said.ToString());
        }
    }
}

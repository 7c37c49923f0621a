/*
 * Drives a logged-in phone through text commands to check how huts are added, validated, given
 * residents, listed, edited in place or copied, and deleted, reading back the stored hut list
 * after each step. Each test begins in the new working folder, with the empty hut file and the
 * server that PhoneTest sets up.
 */
using System.Linq;
using Xunit;

namespace ZentaVia.Tests
{
    public class HutTests : PhoneTest
    {
        [Fact]
        public void NewHutIsSavedWithItsPositionAndCounted()
        {
            var phone = LoggedIn();
            phone.Do("gps 12.5 -1.25");
            var home = AddHut(phone, "Rue 1");
            Assert.StartsWith("== Home ==", home);
            // The number after the upload button counts unsent huts, here the single new one.
            Assert.Contains("(upload_huts.png)\n1\n", home);
            var hut = Utils.RetriveStoredListHuts().Single().hut;
            // The fix set by the gps command is stored as its two numbers joined by a comma, 12.5
            // and -1.25 giving "12.5,-1.25"; 7, 2 and 0 come from SaveHut.
            Assert.Equal(("demo", "Rue 1", 7, 2, 0, "12.5,-1.25"), (hut.userCode, hut.address, hut.hutNumberId, hut.actualNetNumbers, hut.malariaDeaths, hut.coordinates));
        }

        [Fact]
        public void WithoutPositionItAlertsAndEmptyOrNonNumericMandatoryFieldsSaveNothing()
        {
            var phone = LoggedIn();
            // With no GPS fix the add button raises an alert, yet once it is dismissed the hut
            // page still opens.
            Assert.Contains("! Une erreur est survenue: Impossible d'obtenir la position GPS", phone.Do("tap add_hut.png"));
            phone.Do("answer OK");
            phone.Do("type address");
            phone.Do("type description note");
            var screen = phone.Do("tap Enregistrer");
            Assert.StartsWith("== Hutte ==", screen);
            foreach (var field in new[] { "address", "hutNumberId", "actualNetNumbers", "malariaDeaths" })
                Assert.Contains(field + ": \"\" #7FFF0000", screen);
            phone.Do("type hutNumberId 7a");
            // 99999999999 is marked like the non-numeric 7a, while 0 is accepted and left
            // unmarked; since two fields still fail, nothing is stored.
            phone.Do("type actualNetNumbers 99999999999");
            phone.Do("type malariaDeaths 0");
            screen = phone.Do("tap Enregistrer");
            Assert.Contains("malariaDeaths: \"0\"\n", screen);
            Assert.Contains("hutNumberId: \"7a\" #7FFF0000", screen);
            Assert.Contains("actualNetNumbers: \"99999999999\" #7FFF0000", screen);
            Assert.Empty(Utils.RetriveStoredListHuts());
        }

        [Fact]
        public void ResidentsAreListedEditedInPlaceDeletedAndSavedWithTheHut()
        {
            var phone = LoggedIn();
            phone.Do("gps 1 2");
            phone.Do("tap add_hut.png");
            // Gender is toggled only for the two males, so the default is female, as the F and M
            // rows show.
            foreach (var (age, male) in new[] { ("30", false), ("9", true), ("50", true) })
            {
                phone.Do("tap add_user.png");
                if (male)
                    phone.Do("toggle gender");
                phone.Do("type age " + age);
                phone.Do("tap Enregistrer");
            }
            // Row 0 is edited in place: a non-numeric age is marked and keeps the page open, then
            // 31 replaces 30 without adding a row.
            phone.Do("select 0");
            phone.Do("type age x");
            Assert.Contains("age: \"x\" #7FFF0000", phone.Do("tap Enregistrer"));
            phone.Do("type age 31");
            var screen = phone.Do("tap Enregistrer");
            Assert.Contains("  0: #FFE4E4E4 Sexe : | Âge : | Description : | F | 31 | <icon_woman.png>", screen);
            Assert.Contains("  1: #FFE4E4E4 Sexe : | Âge : | Description : | M | 9 | <icon_son.png>", screen);
            // Deleting row 1 drops the 9-year-old, leaving F31 and M50 in order to be stored with
            // the hut.
            phone.Do("tap icon_delete.png 1");
            SaveHut(phone, "Rue 1");
            var residents = Utils.RetriveStoredListHuts().Single().residents;
            Assert.Equal(new[] { "F31", "M50" }, residents.Select(r => r.gender + r.age));
        }

        [Fact]
        public void HutListEditsUnsentHutsInPlaceCopiesSentOnesAndDeletesUnsent()
        {
            var phone = LoggedIn();
            phone.Do("gps 1 2");
            AddHut(phone, "Old");
            AddHut(phone, "New");
            var huts = Utils.RetriveStoredListHuts();
            // Giving Old a sentDate marks it as already sent; the list is saved back before the
            // hut list is opened.
            huts.Single(h => h.hut.address == "Old").sentDate = System.DateTime.Now;
            Utils.StorageListHutsAsync(huts).Wait();

            var list = phone.Do("tap edit_hut.png");
            // An unsent hut has the lighter row and a delete icon; a sent one is greyer and has
            // none.
            Assert.Contains("  0: #FFE4E4E4 Adresse : | N° : | Description : | New | 7 | <hut.png> | (icon_delete.png)", list);
            Assert.Contains("  1: #FFCCCCCC Adresse : | N° : | Description : | Old | 7 | <hut.png>\n", list + "\n");
            phone.Do("select 0");
            phone.Do("type description edited");
            phone.Do("tap Enregistrer");
            // Saving a sent hut stores a new unsent copy and leaves the original sent, so three
            // huts remain; IsVisible is "True" only for the unsent ones.
            phone.Do("select 1");
            phone.Do("type description copy");
            phone.Do("tap Enregistrer");
            Assert.Equal(new[] { "New edited True", "Old  False", "Old copy True" },
                Utils.RetriveStoredListHuts().Select(h => $"{h.hut.address} {h.hut.description} {h.IsVisible}").OrderBy(s => s));

            // Deleting row 0, the unsent New, leaves the sent original and its copy.
            phone.Do("tap icon_delete.png 0");
            Assert.Equal(new[] { "Old  False", "Old copy True" },
                Utils.RetriveStoredListHuts().Select(h => $"{h.hut.address} {h.hut.description} {h.IsVisible}").OrderBy(s => s));
        }
    }
}

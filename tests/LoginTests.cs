/*
 * Checks the start-up choice between the login and home pages, the user stored after logging in,
 * the marking of empty fields, a refused password, and logging out.
 */
using Xunit;

namespace ZentaVia.Tests
{
    public class LoginTests : PhoneTest
    {
        [Fact]
        public void StartShowsLoginUntilAUserIsStoredThenHome()
        {
            Assert.StartsWith("== Login ==", Start().Screen());
            // A user saved directly, without the server, is enough for the next start to open
            // Home.
            Utils.StorageUserAsync(new Utils.User { userCode = "demo", password = "hash", sessionKey = "key" }).Wait();
            Assert.StartsWith("== Home ==", Start().Screen());
        }

        [Fact]
        public void LogInStoresTheUserWithItsSession()
        {
            LoggedIn();
            var user = Utils.RetrieveUserAsync().Result;
            Assert.Equal("demo", user.userCode);
            Assert.NotNull(user.sessionKey);
        }

        [Fact]
        public void EmptyFieldIsMarkedAndWrongPasswordIsRefused()
        {
            var phone = Start();
            phone.Do("type password zentavia");
            var screen = phone.Do("tap Connexion");
            Assert.Contains("userCode: \"\" #7FFF0000", screen);
            // The filled password keeps no red mark, and the page stays on Login because the user
            // code is empty.
            Assert.Contains("password: \"zentavia\"\n", screen);
            Assert.StartsWith("== Login ==", screen);

            phone.Do("type userCode demo");
            phone.Do("type password wrong");
            screen = phone.Do("tap Connexion");
            Assert.StartsWith("== Login ==", screen);
            Assert.Contains("! Connexion: Une erreur est survenue [OK]", screen);
            // The refused login stores no user and shows only the generic alert.
            Assert.Null(Utils.RetrieveUserAsync().Result);
        }

        [Fact]
        public void LogOutClearsTheStoredUser()
        {
            var phone = LoggedIn();
            // The user icon asks for confirmation; Oui returns to Login, and a later start lands
            // there too, so the stored user is gone.
            Assert.Contains("[Oui] [Non]", phone.Do("tap icon_man.png"));
            Assert.StartsWith("== Login ==", phone.Do("answer Oui"));
            Assert.StartsWith("== Login ==", Start().Screen());
        }
    }
}

/*
 * Handles the login button. It first checks that both entries are filled, then posts the user code
 * and the password hashed by MainPage.sha256 to the server's /login path. It stores the user that
 * comes back, and on success puts the home page in its own place. Any failure ends in one generic
 * alert.
 */
using System;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZentaVia.Resources;

namespace ZentaVia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : ContentPage
    {
        public Login()
        {
            InitializeComponent();
        }

        async void LogIn(object sender, EventArgs e)
        {
            // Check the mandatory fields
            bool mandatoryFields = true;
            foreach (Entry field in new[] { userCode, password })
            {
                if (!string.IsNullOrEmpty(field.Text))
                {
                    // A fully transparent background clears the red mark left by an earlier failed
                    // attempt.
                    field.BackgroundColor = Color.FromHex("#00000000");
                }
                else
                {
                    mandatoryFields = false;
                    // Half-transparent red marks the empty entry; the loop checks both entries
                    // before returning, so every empty one is marked at once.
                    field.BackgroundColor = Color.FromHex("#7FFF0000");
                }
            }
            if (!mandatoryFields)
            {
                return;
            }

            // Log in with the hashed password and store the user with its session
            String response;
            try
            {
                var user = new Utils.User { userCode = userCode.Text, password = MainPage.sha256(password.Text) };
                // The server's answer replaces the local user, so what gets stored is what the
                // server sent back. Any exception from the call, the JSON or storing becomes "KO"
                // below.
                user = JsonConvert.DeserializeObject<Utils.User>(await RestService.CallApiPostAsync("/login", JsonConvert.SerializeObject(user)));
                response = await Utils.StorageUserAsync(user);
            }
            catch (Exception)
            {
                response = "KO";
            }

            if (response.Equals("OK"))
            {
                // Inserting Home beneath this page and then popping leaves Home in its place, with
                // no back step to the login.
                Navigation.InsertPageBefore(new Home(), this);
                await Navigation.PopAsync();
            }
            else
            {
                await DisplayAlert(AppResources.LogIn, AppResources.LoadingError, "OK");
            }
        }
    }
}

/*
 * Startup page that waits five seconds and then checks whether a user was saved on the device. It
 * then replaces itself in the navigation stack with Home when a session key exists, or with Login
 * otherwise. LoginAsync posts a request body to the "/login" endpoint through RestService. The
 * static sha256 helper turns a string into a lowercase hex SHA-256 digest.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Net.Http.Headers;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Essentials;
using System.Runtime.Serialization.Json;


namespace ZentaVia
{
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {

            InitializeComponent();

            // The wait runs on a background task so the constructor can return and the page can
            // appear; the check is then marshalled back to the main thread, because navigation has
            // to run on the UI thread.
            Task.Run(async () =>
            {

                await Task.Delay(5000);

                Device.BeginInvokeOnMainThread(() =>
                {
                    LoginCheck();
                });
                    
            });

        }

        private async Task<String> LoginAsync(string body)
        {
            return await RestService.CallApiPostAsync("/login", body);

        }

        private async Task RedirectAsync()
        { 
            Console.WriteLine("Logged");
            try
            {

                // Inserting the next page before this one and then popping replaces this page, so
                // going back does not land on it again.
                Navigation.InsertPageBefore(new Home(), this);
                await Navigation.PopAsync();

            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                // If showing Home throws, the same swap is tried with Login instead.
                Navigation.InsertPageBefore(new Login(), this);
                await Navigation.PopAsync();

            }
            
        }

        private async Task LoginCheck()
        {
            Utils.User user = await Utils.RetrieveUserAsync();
            // A saved user counts as logged in only when its sessionKey is set.
            if (user != null && user.sessionKey != null)
            { 

                Console.WriteLine("user:" + user);
                RedirectAsync();

            }
            else
            {
                Console.WriteLine("user not saved");
                Navigation.InsertPageBefore(new Login(), this);
                await Navigation.PopAsync();


            }    

        }
       

        internal static string sha256(string randomString)
        {
            var crypt = new SHA256Managed();
            string hash = String.Empty;
            // Encoding.ASCII turns any non-ASCII character into '?' before hashing, so different
            // non-ASCII inputs can produce the same hash.
            byte[] crypto = crypt.ComputeHash(Encoding.ASCII.GetBytes(randomString));
            foreach (byte theByte in crypto)
            {
                // Each byte becomes two lowercase hex digits, so the 32-byte digest gives a
                // 64-character string; for example, byte 10 becomes "0a".
                hash += theByte.ToString("x2");
            }
            return hash;
        }
    }
}

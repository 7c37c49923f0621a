/*
 * Acts as the app's home screen. On construction it styles the navigation bar and starts a version
 * check that may offer an APK download, and each time it appears it refreshes the count of stored
 * huts whose IsVisible is "True". Its button handlers push the Hut, HutsList and Sending pages,
 * share the stored file, or log the user out. Utils supplies the stored hut list that both the
 * counter and the sender read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;

using ZentaVia.Resources;

namespace ZentaVia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Home : ContentPage
    {

        public Home()
        {
            InitializeComponent();
            SetNavigator();
            // CheckUpdate is async void, so the constructor returns at its first await without
            // waiting for the check to finish.
            CheckUpdate();
        }

        async private void CheckUpdate()
        {
            try
            {
                // With a 300 ms timeout an unreachable server throws quickly, and the empty catch
                // then skips the prompt, as it also does for parse errors.
                HttpClient client = new HttpClient { Timeout = TimeSpan.FromMilliseconds(300)};
                HttpResponseMessage response = await client.GetAsync(AppResources.ApkUri + "/version");
                String remoteVersion = await response.Content.ReadAsStringAsync();

                String localVersion = Android.App.Application.Context.ApplicationContext.PackageManager.GetPackageInfo(Android.App.Application.Context.ApplicationContext.PackageName, default(Android.Content.PM.PackageInfoFlags)).VersionName;

                Console.WriteLine("Remote App: " + remoteVersion + " #Local App: " + localVersion);
                

                // Versions are compared as integers with the dots removed, so "1.2.4" becomes 124
                // and beats a local "1.2.3", which becomes 123.
                if(remoteVersion != null && Int32.Parse(remoteVersion.Replace(".", "")) > Int32.Parse(localVersion.Replace(".", "")))
                {
                    if (await DisplayAlert(AppResources.TitleUpdate, AppResources.MessageUpdate, AppResources.Yes, AppResources.No))
                    {
                        await Browser.OpenAsync(AppResources.ApkUri + "/org.example.fieldapp.apk");
                    }
                }
            }
            catch (Exception e)
            { 
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This is recomputed on every appearance, so the count reflects changes made on the
            // pushed pages once they are popped.
            CountHutsToSend.Text = Utils.RetriveStoredListHuts().Where(x => x.IsVisible == "True").Count().ToString();
        }

        private void SetNavigator()
        {
            NavigationPage.SetHasBackButton(this, false);
            NavigationPage navigationPage = Application.Current.MainPage as NavigationPage;
            navigationPage.BarBackgroundColor = Color.White;
            navigationPage.BarTextColor = Color.Black;
        }

        async private void AddHut(Object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Hut());

        }

        async private void EditHuts(Object sender, EventArgs e)
        {
            await Navigation.PushAsync(new HutsList());
        }

        async private void SendHuts(Object sender, EventArgs e)
        {
            List<HutStructure> storedHuts = Utils.RetriveStoredListHuts();
            if (storedHuts.Where(x => x.IsVisible == "True").Count() > 0)
            {
                Boolean res = await DisplayAlert(AppResources.TitleSending , AppResources.SendHuts1 + " " + storedHuts.Where(x => x.IsVisible == "True").Count().ToString() + " " + AppResources.SendHuts2 + "\n" + AppResources.SendHutsInternet, AppResources.Yes, AppResources.No);

                Console.WriteLine(String.Format("Response: {0}", res));

                if (res)
                {
                    // The whole stored list is passed, including huts that were not counted in the
                    // prompt.
                    await Navigation.PushAsync(new Sending(storedHuts));
                }
            }
        }

        async private void ShareHuts(Object sender, EventArgs e)
        {
            Utils.ShareFile();
        }
    

        async private void LogoutUser(Object sender, EventArgs e)
        {
            if (await DisplayAlert(AppResources.Logout, AppResources.LogoutMessage, AppResources.Yes, AppResources.No))
            {
                String response = await Utils.LogoutUserAsync();
                if (response.Equals("OK"))
                {
                    Console.WriteLine("Logout: " + response);
                    // Inserting Login beneath this page and then popping leaves Login on top with
                    // Home gone from the stack; any response other than "OK" keeps the user here.
                    Navigation.InsertPageBefore(new Login(), this);
                    await Navigation.PopAsync();
                }
            }

        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true swallows the hardware back button, so the user cannot leave Home that
            // way.
            return true;
        }
    }
}

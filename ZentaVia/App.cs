/*
 * Opens the app on MainPage, wrapped in a navigation stack for push and pop.
 */
using Xamarin.Forms;

namespace ZentaVia
{
    public class App : Application
    {
        public App()
        {
            MainPage = new NavigationPage(new MainPage());
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

using ZentaVia.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZentaVia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Sending : ContentPage
    {
        List<HutStructure> storedHuts;
        /// <summary>
        /// Sending starts from the constructor and is not awaited, so the page shows progress as it
        /// goes.
        /// </summary>
        public Sending(List<HutStructure> sh)
        {
            InitializeComponent();

            // Get the alla huts to send
            storedHuts = sh;

            progressBar.Progress = 0;

            SendingHuts(sh);

        }

        // Send the huts
        private async void SendingHuts(List<HutStructure> sh)
        {
            // Count the huts to send
            var total = sh.Count(x => x.IsVisible == "True");

            // To keep the index to compute the progress
            int index = 0;

            bool flgErr = false;
            
            // Foreach huts to send
            foreach (HutStructure hs in sh)
            {
                // Send only visible huts 
                if (hs.IsVisible == "True")
                {
                    
                    // Huts go one at a time in list order. A failure is logged and the rest are
                    // still sent.
                    try
                    {
                        // Send one by one hut to the API server
                        await RestService.CallApiPostAsync("/huts", JsonConvert.SerializeObject(hs), true);

                        // Set only when the call did not throw.
                        hs.sentDate = DateTime.Now;
                    }
                    catch
                    {
                        Console.WriteLine("HutStructure: " + JsonConvert.SerializeObject(hs));

                        // Stays true once any hut fails, so the end shows the error text.
                        flgErr = true;

                    }

                    // Increase index of the sent huts
                    index++;
                }

                // Update progressbar
                UpdateProgressbar((double)index / total, flgErr);
            }

            // Store the final list updated with the sent dates
            await Utils.StorageListHutsAsync(sh);
        }

     

        // Update the progress bar 
        async void UpdateProgressbar(double percent, bool flgErr)
        {
            // Update GUI need main thread call
            Device.BeginInvokeOnMainThread(() =>
            {
                progressBar.ProgressTo(percent, 250, Easing.Linear);

            });

            // If completed and no error close the running message and change title and buttons
            if (percent == 1 && !flgErr)
            {
                loadingCircle.IsRunning = false;

                progressLabel.Text = AppResources.LoadingCompleted;
            }
            // If completed with error close the running message and change title and buttons
            else if (percent == 1 & flgErr)
            {
                loadingCircle.IsRunning = false;

                progressLabel.Text = AppResources.LoadingError;
            }
        }
    }
}

/*
 * A page for entering or editing one hut record and its residents. The parameterless constructor
 * builds an empty record, stamps it with the date and user, and starts a location lookup. The
 * other constructor works on a copy of an existing record taken from a list. SaveHut checks the
 * input fields, writes the record into the stored list, persists it and returns. The resident and
 * photo pages receive the same hutStructure instance, so their changes land in the record this
 * page saves.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using ZentaVia.Resources;
using System.Collections.Generic;

namespace ZentaVia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Hut : ContentPage
    {
        /// <summary>
        /// Set only when a location fix arrives, as "latitude,longitude" formatted with the current
        /// culture.
        /// </summary>
        String coordinates;
        private CancellationTokenSource cts;
        HutStructure hutStructure;
        /// <summary>
        /// -1 means a new hut; otherwise this is the edited hut's position in storedHutsList, which
        /// SaveHut replaces in place.
        /// </summary>
        int oldHutListIndex;
        /// <summary>
        /// Stays null for a new hut, which is why SaveHut adds to it with a null-conditional call.
        /// </summary>
        ObservableCollection<HutStructure> storedHutsList;
        
        public ObservableCollection<ResidentModel> Residents
        {
            get  {return hutStructure.residents ; }
        }
        public Hut()
        {
            
            oldHutListIndex = -1;
            InitializeComponent();
            // Must run before the ItemsSource assignment, because it creates the residents
            // collection bound there.
            SetHutStructure();
            residentsList.ItemsSource = hutStructure.residents;

        }

        public Hut(HutStructure hs,ObservableCollection<HutStructure> hslist)
        {
            InitializeComponent();
            // The index is taken from the caller's object before the copy below is made.
            oldHutListIndex = hslist.IndexOf(hs);
            storedHutsList = hslist;
            // A JSON round trip gives a separate copy, so edits here leave the listed item
            // untouched until SaveHut swaps it in.
            hutStructure = JsonConvert.DeserializeObject<HutStructure>(JsonConvert.SerializeObject(hs));
            address.Text = hutStructure.hut.address;
            hutNumberId.Text = hutStructure.hut.hutNumberId.ToString()?? "";
            actualNetNumbers.Text = hutStructure.hut.actualNetNumbers.ToString()?? "";
            malariaDeaths.Text = hutStructure.hut.malariaDeaths.ToString()?? "";
            description.Text = hutStructure.hut.description;
            residentsList.ItemsSource = hutStructure.residents;

        }

        private void SetHutStructure() 
        {
            hutStructure = new HutStructure();
            hutStructure.hut = new HutModel();
            hutStructure.residents = new ObservableCollection<ResidentModel>();
            hutStructure.hutFiles = new ObservableCollection<FileModel>();
            hutStructure.hut.date = DateTime.Now;
            hutStructure.hut.userCode = Utils.loggedUser.userCode;
            // GetLocation is async void and not awaited, so coordinates arrive later, and are
            // absent if saving happens before the fix.
            GetLocation();
        }

        /// <summary>
        /// Every field is checked before deciding, so each invalid one is highlighted at once; the
        /// transparent background clears an earlier red mark.
        /// </summary>
        async void SaveHut(object sender, EventArgs e)
        {
            //Check campi obbligatori
            bool campiObbligatori = true;
            if (!string.IsNullOrEmpty(address.Text))
            {
                hutStructure.hut.address  = address.Text;
                
                address.BackgroundColor = Color.FromHex("#00000000");
            }
            else
            {
                campiObbligatori = false;
                address.BackgroundColor = Color.FromHex("#7FFF0000");
            }

            // For example, "12" parses and is stored, while "" or "12a" fails and turns the field
            // red.
            if (int.TryParse(hutNumberId.Text, out int parsedHutNumberId))
            {
                
                    hutStructure.hut.hutNumberId = parsedHutNumberId;
                hutNumberId.BackgroundColor = Color.FromHex("#00000000");
            }
            else
            {
                campiObbligatori = false;
                hutNumberId.BackgroundColor = Color.FromHex("#7FFF0000");
            }
            
            if (int.TryParse(actualNetNumbers.Text, out int parsedNetNumbers))
            {
                
                    hutStructure.hut.actualNetNumbers = parsedNetNumbers;
                actualNetNumbers.BackgroundColor = Color.FromHex("#00000000");
            }
            else
            {
                campiObbligatori = false;
                actualNetNumbers.BackgroundColor = Color.FromHex("#7FFF0000");

            }
            
            if (int.TryParse(malariaDeaths.Text, out int parsedMalariaDeaths))
            {
                
                    hutStructure.hut.malariaDeaths = parsedMalariaDeaths;
                malariaDeaths.BackgroundColor = Color.FromHex("#00000000");
            }
            else
            {
                campiObbligatori = false;
                malariaDeaths.BackgroundColor = Color.FromHex("#7FFF0000");
            }
            
            // The description is optional and is copied without checks.
            hutStructure.hut.description = description.Text;
            if (campiObbligatori)
            {
                List<HutStructure> loadedList = Utils.RetriveStoredListHuts();

                // The update branch replaces the edited entry and rebuilds the list to persist
                // from the in-memory list, so the freshly loaded list is discarded.
                if (oldHutListIndex >= 0 && hutStructure.IsVisible == "True")
                {
                    //aggiorniamo la vecchia abitazione
                    storedHutsList[oldHutListIndex] = hutStructure;
                    loadedList = new List<HutStructure>(storedHutsList);
                }
                else
                {
                    // A new entry gets DateTime.MinValue as sentDate before it is appended to both
                    // lists.
                    hutStructure.sentDate = DateTime.MinValue;
                    loadedList.Add(hutStructure);
                    storedHutsList?.Add(hutStructure);
                }
               
                // Persisting is awaited before popping, so the page closes only after the write
                // completes.
                await Utils.StorageListHutsAsync(loadedList);

                //Ritorna alla pagina da cui siamo venuti
                await Navigation.PopAsync();
            }
            
        }
        private void DeleteClicked(object sender, EventArgs e)
        {
            // The tap parameter is cast to ResidentModel; removing it from the observable
            // collection updates the list view.
            var r = ((TappedEventArgs)e).Parameter;
            Residents.Remove((ResidentModel)r);
        }


        async void AddResident(object sender, EventArgs e)
        {
               // The Resident page gets this record itself, not a copy, so residents it adds show
               // here.
               await Navigation.PushAsync(new Resident(hutStructure));
        }

        async void AddPhoto(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new LoadingPicture(hutStructure));
        }

        async void EditResident(object sender, SelectedItemChangedEventArgs e)
        {
            await Navigation.PushAsync(new Resident(hutStructure, (ResidentModel)e.SelectedItem));
        }
        async void GetLocation()
        {
            try
            {
                // Medium accuracy with a ten-second timeout.
                var request = new GeolocationRequest(GeolocationAccuracy.Medium, TimeSpan.FromSeconds(10));

                 cts = new CancellationTokenSource();

                var location = await Geolocation.GetLocationAsync(request, cts.Token);

                if (location != null)
                {
                    coordinates = String.Format("{0},{1}", location.Latitude, location.Longitude);
                    hutStructure.hut.coordinates = coordinates;
                    Console.WriteLine($"Latitude: {location.Latitude}, Longitude: {location.Longitude}, Altitude: {location.Altitude}");
                }
                else
                {
                    // A null result is raised as an exception so it shares the alert path with
                    // platform failures.
                    throw new Exception("Geolocalizzazione non abilitata");
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert(AppResources.LoadingError, AppResources.GeoLocationError, "OK");
            }
        }
    }
}

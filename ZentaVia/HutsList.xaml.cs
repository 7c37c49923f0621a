/*
 * Lists the stored huts, opens a hut page with the shared collection when one is selected, and
 * removes a hut on delete before saving the remaining list.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZentaVia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HutsList : ContentPage
    {
        private ObservableCollection<HutStructure> storedHuts { get; set; }

        public HutsList()
        {
            InitializeComponent();

            // The ObservableCollection makes the list view refresh itself on Remove.
            storedHuts = new ObservableCollection<HutStructure>(Utils.RetriveStoredListHuts());

            HutsListView.ItemsSource = storedHuts;
        }

        async void EditHut(object sender, SelectedItemChangedEventArgs e)
        {
            await Navigation.PushAsync(new Hut((HutStructure)e.SelectedItem, storedHuts));
        }

        void DeleteClicked(object sender, System.EventArgs e)
        {
            // The tap gesture's command parameter carries the hut of that row.
            var item = (HutStructure)((TappedEventArgs)e).Parameter;

            storedHuts.Remove(item);

            Utils.StorageListHutsAsync(storedHuts.ToList());
        }
    }
}

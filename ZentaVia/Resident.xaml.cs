/*
 * Page that creates a new resident or edits an existing one, then stores it in the residents list
 * of the hut it was given. The one-argument constructor leaves the form empty. The two-argument
 * constructor fills the controls from the model and keeps a reference to it. SaveResident uses
 * that reference to choose between adding and replacing, then closes the page once the age parses.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZentaVia
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Resident : ContentPage
	{
        private HutStructure hutStructure;
        private ResidentModel resident;

		public Resident(HutStructure hs)
        {
			InitializeComponent();
            hutStructure = hs;
        }

        public Resident(HutStructure hs, ResidentModel r)
        {
            InitializeComponent();
            hutStructure = hs;

            // The toggle being on means "F"; on save, off is written back as "M".
            gender.IsToggled = r.gender == "F";
            pregnant.IsToggled = r.pregnant;
            age.Text = r.age.ToString() ?? "";
            malariaLastYear.IsToggled = r.malariaLastYear;
            sleepMosquitoNet.IsToggled = r.sleepMosquitoNet;
            sick.IsToggled = r.sick;
            description.Text = r.description;
            this.resident = r;
        }

        async void SaveResident(object sender, EventArgs e)
        {
            bool checker = true;
            bool edited = false;
            ResidentModel r;
            if (this.resident == null)
            {
                r = new ResidentModel();
            }
            else
            {
                r = resident;
                edited = true;
            }
            r.gender = gender.IsToggled ? "F" : "M";
            r.pregnant = pregnant.IsToggled;
            // Empty or non-numeric age text fails here, tints the field translucent red and stops
            // the save, so the page stays open for correction.
            if (int.TryParse(age.Text, out int parsedAge))
            {
                r.age = parsedAge;
                // A fully transparent colour clears a red tint left by an earlier failed attempt.
                age.BackgroundColor = Color.FromHex("#00000000");
            }
            else
            {
                checker = false;
                age.BackgroundColor = Color.FromHex("#7FFF0000");
            }
            r.malariaLastYear = malariaLastYear.IsToggled;
            r.sleepMosquitoNet = sleepMosquitoNet.IsToggled;
            r.couple = false;
            r.sick = sick.IsToggled;
            r.description = description.Text;

            if (checker)
            {
                if (!edited)
                {
                    hutStructure.residents.Add(r);
                }
                else
                {
                    // Here r is the same instance as resident, so removing and re-adding it puts
                    // it at the end, and Move puts it back where it was. For example, at index 1
                    // of three items it lands at index 2, and Move(2, 1) restores it.
                    var i = hutStructure.residents.IndexOf(resident);
                    hutStructure.residents.Remove(resident);
                    hutStructure.residents.Add(r);
                    var j = hutStructure.residents.IndexOf(r);
                    hutStructure.residents.Move(j, i);
                }
                await Navigation.PopAsync();
            }
        }
	}
}

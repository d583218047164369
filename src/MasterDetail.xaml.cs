/*
 * Hosts the side menu and the content area after login, starting on Lecturas, and swaps the
 * content page when a menu entry is picked.
 */
using System;
using Xamarin.Forms;

namespace Sydanix
{
    public partial class MasterDetail : MasterDetailPage
    {
        public MasterDetail()
        {
            InitializeComponent();

            Master = new Master();
            Detail = new NavigationPage(new Lecturas());
            var activity = (Android.App.Activity)Xamarin.Forms.Forms.Context;
            activity.Window.AddFlags(Android.Views.WindowManagerFlags.Fullscreen);
            ((Master)Master).ListView.ItemSelected += OnItemSelected;
        }

        /// <summary>
        /// Builds the chosen page with Activator.CreateInstance, so each TargetType needs a
        /// parameterless constructor. Clearing SelectedItem afterwards raises this handler again
        /// with a null item, which the null check skips, and lets the same entry be picked again;
        /// IsPresented = false closes the menu.
        /// </summary>
        private void OnItemSelected(object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as MasterPageItem;
            if (item != null)
            {
                if(item.ItemId==0)
                {
                    ClsUsuarioFirmado oClsUsuarioFirmado = new ClsUsuarioFirmado();
                    oClsUsuarioFirmado.Delete();
                }
                Page page = (Page)Activator.CreateInstance(item.TargetType);
                Detail = new Xamarin.Forms.NavigationPage(page);
                ((Master)Master).ListView.SelectedItem = null;
                IsPresented = false;
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            NavigationPage.SetHasNavigationBar(this, false);   //Remove Navigation Bar,but not remain the space.
            NavigationPage.SetHasBackButton(this, false);
        }
    }
}

/*
 * Builds the side menu, a fixed list of four MasterPageItem entries that each name the page type
 * to open, and binds it to the XAML list view. The ListView property exposes that view so
 * MasterDetail can handle selections. The constructor also puts the Android window in full screen.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace Sydanix
{
    public partial class Master : ContentPage
    {




        public ListView ListView { get { return listView; } }

        public Master()
        {
            InitializeComponent();
            var activity = (Android.App.Activity)Xamarin.Forms.Forms.Context;
            activity.Window.AddFlags(Android.Views.WindowManagerFlags.Fullscreen);
            var masterPageItems = new List<MasterPageItem>();

            masterPageItems.Add(new MasterPageItem
            {
                Title = "Captura de Lecturas",
                IconSource = "camara.png",
                TargetType = typeof(Lecturas),
                ItemId = 1
            });


            masterPageItems.Add(new MasterPageItem
            {
                Title = "Edificio Consulta",
                IconSource = "edificio.png",
                TargetType = typeof(EdificioConsulta),
                ItemId = 2
            });
            masterPageItems.Add(new MasterPageItem
            {
                Title = "Enviar Lecturas",
                IconSource = "send.png",
                TargetType = typeof(Enviar),
                ItemId = 3
            });

            // ItemId 0 marks the log-out entry: MasterDetail deletes the signed-in record for it
            // before it shows a fresh MainPage.
            masterPageItems.Add(new MasterPageItem
            {
                Title = "Cerrar Sesión",
                IconSource = "edificio.png",
                TargetType = typeof(MainPage),
                ItemId = 0
            });


            listView.ItemsSource = masterPageItems;
        }
    }
}

/*
 * Shows the apartments of the building chosen in the autocomplete box. Each selection with a
 * positive ID_Edificio loads that building's list into lstDepto, whose rows are drawn with
 * Depto_CustomCell.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Sydanix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EdificioConsulta : ContentPage
    {
        public EdificioConsulta()
        {
            InitializeComponent();

            // Replaces the template declared in the XAML, so rows are built by Depto_CustomCell.
            lstDepto.ItemTemplate = new DataTemplate(typeof(Depto_CustomCell));


            txtEdificio.SelectedItemChanged += TxtEdificio_SelectedItemChanged;
        }

        void TxtEdificio_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            // A null selection or a non-positive ID leaves the previous list on screen unchanged.
            if (txtEdificio.SelectedItem != null && (txtEdificio.SelectedItem as ClsEdificio).ID_Edificio > 0)
            {
                using (ClsDepto Deptos = new ClsDepto())
                {
                    Deptos.ID_Edificio = (txtEdificio.SelectedItem as ClsEdificio).ID_Edificio;

                    lstDepto.HasUnevenRows = true;

                    lstDepto.ItemsSource = Deptos.GetAutocompleteList();

                }
            }
        }
    }
}

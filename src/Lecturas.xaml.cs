/*
 * Captures an apartment's reading. The building and the apartment are picked in the two autocomplete boxes (the
 * apartment box searches within the chosen building), the reading is typed, and the button takes the photo. When
 * the camera hands the photo over, the apartment keeps the reading, the photo's path and the time, and stays
 * pending until the Enviar page sends it.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Sydanix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Lecturas : ContentPage
    {
        public Lecturas()
        {
            InitializeComponent();

            txtDepto.AutoCompleteReferenciado = txtEdificio;
            txtEdificio.SelectedItemChanged += (s, e) => cargaConLectura();
            camara.OnFotoTomada += Camara_OnFotoTomada;
        }

        /// <summary>Shows how many apartments of the chosen building have a captured reading, such as "1 de 3".</summary>
        private void cargaConLectura()
        {
            using (ClsDepto d = new ClsDepto())
            {
                if (txtEdificio.SelectedItem != null)
                    d.ID_Edificio = (txtEdificio.SelectedItem as ClsEdificio).ID_Edificio;
                lblConLectura.Text = d.ConLectura();
            }
        }

        void BtnFoto_Clicked(object sender, EventArgs e)
        {
            if (txtDepto.SelectedItem == null)
            {
                DisplayAlert("Alerta", "Debe seleccionar un departamento.", "OK");
                return;
            }
            camara.TakePhoto(new Point[0]);
        }

        void Camara_OnFotoTomada(string fullPath)
        {
            ClsDepto depto = txtDepto.SelectedItem as ClsDepto;
            depto.Mle_Lectura_Actual = txtLectura.Text.toFloat();
            depto.Mle_Imagen_Ruta = fullPath;
            depto.Mle_Fecha_Lectura_Actual = DateTime.Now;
            using (ClsDbSupport o = new ClsDbSupport())
            {
                o.Depto_Update(depto);
                o.MsgBoxUltimoMensaje(this);
            }
            cargaConLectura();
        }
    }
}

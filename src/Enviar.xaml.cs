/*
 * Shows how many readings are pending and sends them in the background, covering the page with a
 * progress overlay until sending finishes. The controls are built once, on the first size change,
 * because their sizes come from the page layout. The button starts deptoEnvia.EnviaLecturas on a
 * worker task. That object's progress and completion events arrive on that thread and are passed
 * to the UI thread, which updates the label and, at the end, reloads the count, removes the
 * overlay and shows a summary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Sydanix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Enviar : ContentPage
    {
        /// <summary>
        /// These controls are built in setControls and fixActivityIndicator, and they stay null
        /// until the page first gets a size.
        /// </summary>
        public StackLayout myLayOut;
        public ricFormLabel lblTexto;
        public ricFormLabel lblConteo;
        public ricButton btnEnviar;
        public RelativeLayout relLayout;
        public ActivityIndicator activityIndicator;
        public Label activityLabel;


        /// <summary>
        /// The one sender, whose events are wired once in the constructor, so every send reports
        /// through the same handlers.
        /// </summary>
        ClsDepto deptoEnvia = new ClsDepto();
        public Enviar()
        {
            InitializeComponent();

            myRelativelayout.BackgroundColor = Color.White;
            BackgroundColor = Color.White;
            SizeChanged += Enviar_SizeChanged;

            deptoEnvia.OnDeptoEnviado += DeptoEnvia_OnDeptoEnviado;
            deptoEnvia.OnDeptoEnvioTerminado += DeptoEnvia_OnDeptoEnvioTerminado;
        }
         
        void Enviar_SizeChanged(object sender, EventArgs e)
        {
            // Unsubscribing first stops later resizes or rotations from building a second set of
            // controls. Before the first layout Width and Height are -1, so sizes cannot be
            // derived any earlier.
            SizeChanged -= Enviar_SizeChanged;
            setControls();
        }

        private void cargaRegistrosPendientes()
        {
            ClsDepto d = new ClsDepto();
            // This needs lblConteo to exist already. It uses a separate ClsDepto rather than
            // deptoEnvia and shows only how many records the list holds.
            List<ClsDepto> dList = (List<ClsDepto>)d.pendientesPorEnviar();

            lblConteo.Text = string.Format("{0} lecturas", dList.Count);
            lblConteo.HorizontalTextAlignment = TextAlignment.Center;
        }

        private void setControls()
        {
            myRelativelayout.Padding = new Thickness(0, 0, 0, 0);


            // The layout is half the page high and the full page wide, and the constraints below
            // centre it. For example, on a 400x800 page it sits at x 0, y 200.
            myLayOut = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand, 
                HeightRequest = myRelativelayout.Height/2, 
                WidthRequest = myRelativelayout.Width, 
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.Transparent,
                Padding = myRelativelayout.Padding,
                Margin = myRelativelayout.Padding, 
                Spacing = 10
            };

            lblTexto = new ricFormLabel
            {
                Text = "Registros pendientes por enviar:",
                TextColor = Color.Black,
                BackgroundColor = Color.Transparent,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.Center
            };

            myLayOut.Children.Add(lblTexto);


            lblConteo = new ricFormLabel
            {
                Text = "0 Registros",
                TextColor = Color.Black,
                BackgroundColor = Color.Transparent,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.Center
            };


            // Overwrites the placeholder text with the real count before the label is shown.
            cargaRegistrosPendientes();

            // Makes the count two points larger than the medium size used by the heading label.
            lblConteo.FontSize = lblConteo.FontSize + 2;

            myLayOut.Children.Add(lblConteo);

            btnEnviar = new ricButton
            {
                Text = "Enviar Lecturas...",
                Margin = new Thickness(10, 10, 10,10)
            };
            btnEnviar.Clicked += BtnEnviar_Clicked;

            myLayOut.Children.Add(btnEnviar);

            myRelativelayout.Children.Add(
                myLayOut,
                Constraint.RelativeToParent((parent) => { return parent.Width / 2 - myLayOut.WidthRequest / 2; }),
                Constraint.RelativeToParent((parent) => { return parent.Height / 2 - myLayOut.HeightRequest / 2; })
                );
        }

        void BtnEnviar_Clicked(object sender, EventArgs e)
        {
            fixActivityIndicator("Enviando lecturas...");
            // The overlay is added first, on the UI thread, so it is visible before sending
            // starts. Sending then runs off the UI thread so the screen keeps updating.
            Task.Run(() =>
            {
                deptoEnvia.EnviaLecturas();
            }
            );
        }

        void DeptoEnvia_OnDeptoEnviado(int enviados, int totales)
        {
            // This runs on the sending thread, so the label change is posted to the UI thread. For
            // example, 3 of 8 gives "Enviados 3 de 8 ( 37.50 % )."
            Device.BeginInvokeOnMainThread(() => {
                activityLabel.Text = string.Format("Enviados {0} de {1} ( {2} % ).", enviados, totales,((Double)enviados/totales *100).ToString("0.00"));
            });
        }

        void DeptoEnvia_OnDeptoEnvioTerminado(int enviados, int totales)
        {
            Device.BeginInvokeOnMainThread(() => {
                 // Reloads the count so it shows the records still pending after the send, then
                 // clears the overlay before the summary alert.
                 cargaRegistrosPendientes();
                removeActivityIndicator();
                DisplayAlert("Envío de Lecturas", string.Format("Finalizado. Enviados {0} de {1} ( {2} % ).", enviados, totales,((Double)enviados/totales *100).ToString("0.00")), "OK");
            });

        }

        private void removeActivityIndicator()
        {
            // Removes the three views added by fixActivityIndicator, through the fields that hold
            // the latest instances.
            myRelativelayout.Children.Remove(activityIndicator);
            myRelativelayout.Children.Remove(activityLabel);
            myRelativelayout.Children.Remove(relLayout);
        }

        private void fixActivityIndicator(string message)
        {

            var rWidthRequest = myRelativelayout.Width;
            var rHeightRequest = myRelativelayout.Height;


            // A full-size, semi-transparent black backdrop, added before the spinner and label so
            // it sits beneath them.
            relLayout = new RelativeLayout()
            {
                WidthRequest = rWidthRequest,
                HeightRequest = rHeightRequest,
                BackgroundColor = Color.FromHex("AA000000"),
                IsVisible = true,

            };
            myRelativelayout.Children.Add(relLayout,
                Constraint.RelativeToParent((parent) => { return parent.Width / 2 - rWidthRequest / 2; }),
                Constraint.RelativeToParent((parent) => { return parent.Height / 2 - rHeightRequest / 2; })
            );

            // The spinner takes a third of the page in each direction and is centred. On a 300x600
            // page it is 100x200 at x 100, y 200.
            var vWidthRequest = myRelativelayout.Width / 3;
            var vHeightRequest = myRelativelayout.Height / 3;
            activityIndicator = new ActivityIndicator
            {
                Color = Color.White,
                WidthRequest = vWidthRequest,
                HeightRequest = vHeightRequest,
                IsEnabled = true,
                IsVisible = true,
                IsRunning = true
            };

            myRelativelayout.Children.Add(activityIndicator,
                Constraint.RelativeToParent((parent) => { return parent.Width / 2 - vWidthRequest / 2; }),
                Constraint.RelativeToParent((parent) => { return parent.Height / 2 - vHeightRequest / 2; })
            );
            var lWidthRequest = myRelativelayout.Width;
            // The label spans the full width and half the height and is centred, so its top starts
            // a quarter of the way down the page.
            var lHeightRequest = myRelativelayout.Height / 2;
            activityLabel = new Label
            {
                Text = message,
                HorizontalTextAlignment = TextAlignment.Center,
                WidthRequest = lWidthRequest,
                HeightRequest = lHeightRequest,
                IsVisible = true,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                FontFamily = "Arial",
                TextColor = Color.White
            };
          


            myRelativelayout.Children.Add(activityLabel,
                Constraint.RelativeToParent((parent) => { return parent.Width / 2 - lWidthRequest / 2; }),
                Constraint.RelativeToParent((parent) => { return parent.Height / 2 - lHeightRequest / 2; })
            );
        }

    }
}

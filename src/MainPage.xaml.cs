/*
 * Drives the login screen: it signs a user in from typed credentials or from a stored signed-in
 * record, runs the database sync, and lays a busy overlay over the page while either runs. The
 * constructor wires the ClsDbSupport progress events. When a stored record exists, it starts a
 * login at once with that record's saved password hash. Both login and sync do their blocking work
 * inside Task.Run, then return to the UI thread through Device.BeginInvokeOnMainThread to change
 * controls, navigate or alert. fixActivityIndicator must run before removeActivityIndicator, since
 * removal works from the three views it stores in fields.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Sydanix
{
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Views of the busy overlay now on screen; fixActivityIndicator sets them and
        /// removeActivityIndicator takes them off the layout.
        /// </summary>
        private ActivityIndicator activityIndicator;
        private Label activityLabel;
        private RelativeLayout relLayout;

        public MainPage()
        {
            InitializeComponent();

            // oSup must exist before any login, since Login_Try calls it first; the progress
            // handlers are subscribed here so a later actualizaBD call can update the overlay
            // label.
            oSup = new ClsDbSupport();
            oSup.OnEdificioProcesado += OSup_OnEdificioProcesado;
            oSup.OnDeptoProcesado += OSup_OnDeptoProcesado;
            oSup.OnObteniendoInfo += OSup_OnObteniendoInfo;
            // Forms.Context is cast to the Android activity to put its window in full screen,
            // which ties this page to Android.
            var activity = (Android.App.Activity)Xamarin.Forms.Forms.Context;
            activity.Window.AddFlags(Android.Views.WindowManagerFlags.Fullscreen);
            // Enter in the user field moves focus to the password box; Enter in the password box
            // starts a login.
            txtUsr.Completed += (s, e) =>
            {
                txtPwd.Focus();
            };
            txtPwd.Completed += (s, e) => { Login_Try(); };
            ClsUsuarioFirmado oClsUsuarioFirmado = new ClsUsuarioFirmado();
            // A stored signed-in record fills the user box and supplies its saved hash, so
            // Login_Try skips the empty-password check and does not run DoubleHashString again.
            if (oClsUsuarioFirmado.Count()>0)
            {
                oClsUsuarioFirmado = oClsUsuarioFirmado.GetFirst();
                txtUsr.Text = oClsUsuarioFirmado.Usu_Alias;
                Login_Try(oClsUsuarioFirmado.Usu_Contraseña);
            }
        }
        private void BtnEntrar_Clicked(object sender, EventArgs e)
        {
            Login_Try();
        }
        /// <summary>
        /// contraseñaCifrada is null for a manual login, and then the typed password goes through
        /// DoubleHashString; a non-null value is passed on unchanged. The user-exists check runs
        /// first, so when it fails only oSup's last message is shown and no field is checked.
        /// </summary>
        private void Login_Try(string contraseñaCifrada = null)
        {
            if (!oSup.ExistenUsuarios())
            {
                oSup.MsgBoxUltimoMensaje(this);
                return;
            }
            if (string.IsNullOrWhiteSpace(txtUsr.Text))
            {
                DisplayAlert("Alerta", "Debe indicar su nombre de usuario.", "OK");
                return;
            }
            if (contraseñaCifrada == null && string.IsNullOrWhiteSpace(txtPwd.Text))
            {
                DisplayAlert("Alerta", "Debe indicar su contraseña.", "OK");
                return;
            }
            validaAcceso(contraseñaCifrada ?? txtPwd.Text.DoubleHashString());
        }
        /// <summary>
        /// Shows the overlay, then calls ClsUsuario.validaAcceso off the UI thread. On success it
        /// pushes MasterDetail without a navigation bar and saves alias and hash as the signed-in
        /// record with ID 1, so the next start logs in by itself. On failure it deletes any
        /// signed-in record and shows oUsu.ErrorDesc. The overlay is removed in both cases.
        /// </summary>
        private void validaAcceso(string contraseñaCifrada)
        {
            fixActivityIndicator("Validando Datos.");
            Task.Run(() =>
            {

                ClsUsuario oUsu = new ClsUsuario();
                oUsu.Usu_Alias = txtUsr.Text;
                oUsu.Usu_Contraseña = contraseñaCifrada;
                var resp = oUsu.validaAcceso();
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (resp)
                    {
                        var page = new MasterDetail();

                        NavigationPage.SetHasNavigationBar(page, false);
                        Navigation.PushAsync(page);
                        ClsUsuarioFirmado oClsUsuarioFirmado = new ClsUsuarioFirmado()
                        {
                            ID_UsuarioFirmado = 1,
                            Usu_Alias = oUsu.Usu_Alias,
                            Usu_Contraseña = oUsu.Usu_Contraseña
                        };
                        oSup.UsuarioFirmado_Update(oClsUsuarioFirmado);
                    }
                    else
                    {
                        ClsUsuarioFirmado oClsUsuarioFirmado = new ClsUsuarioFirmado();
                        oClsUsuarioFirmado.Delete();
                        DisplayAlert("Alerta", oUsu.ErrorDesc, "OK");
                    }
                    removeActivityIndicator();
                });
            });
        }
        /// <summary>
        /// Both buttons stay disabled while actualizaBD runs, so no login or second sync can start;
        /// oSup.ErrorDesc gives the alert text whether the sync succeeds or fails.
        /// </summary>
        private void BtnSincronizarBD_Clicked(object sender, EventArgs e)
        {
            fixActivityIndicator("Actualizando Base de Datos");
            btnEntrar.IsEnabled = false;
            btnSincronizarBD.IsEnabled = false;
            Task.Run(() =>
            {
                var resp = oSup.actualizaBD();
                Device.BeginInvokeOnMainThread(() =>
                {
                    btnEntrar.IsEnabled = true;
                    btnSincronizarBD.IsEnabled = true;
                    removeActivityIndicator();
                    if (resp)
                    {
                        DisplayAlert("Éxito", oSup.ErrorDesc, "OK");
                    }
                    else
                    {
                        DisplayAlert("Alerta", oSup.ErrorDesc, "OK");
                    }
                });
            });
        }
        /// <summary>
        /// These events can fire on the sync's worker thread, so each handler moves to the UI
        /// thread before it touches the label. Each rewrites the whole text as a fixed header plus
        /// one status line.
        /// </summary>
        private void OSup_OnObteniendoInfo(string desc)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                activityLabel.Text = "Actualizando Base de Datos\r\n\r\n";
                activityLabel.Text += string.Format("{0}", desc);
            });
        }
        private void OSup_OnEdificioProcesado(int procesados, int totales)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                activityLabel.Text = "Actualizando Base de Datos\r\n\r\n";
                // The counts get group separators and the percent two decimals; for 1234 of 5000
                // in an en-US culture the line reads "Edificios procesados 1,234 de 5,000 ( 24.68
                // % )."
                activityLabel.Text += string.Format("Edificios procesados {0:#,###,###,###,##0} de {1:#,###,###,###,##0} ( {2:0.00} % ).", procesados, totales, ((double)procesados / totales * 100).ToString("0.00"));
            });
        }
        private void OSup_OnDeptoProcesado(int procesados, int totales)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                activityLabel.Text = "Actualizando Base de Datos\r\n\r\n";
                activityLabel.Text += string.Format("Departamentos procesados {0:#,###,###,###,##0} de {1:#,###,###,###,##0} ( {2:0.00} % ).", procesados, totales, ((double)procesados / totales * 100).ToString("0.00"));
            });
        }
        private void removeActivityIndicator()
        {
            myRelativelayout.Children.Remove(activityIndicator);
            myRelativelayout.Children.Remove(activityLabel);
            myRelativelayout.Children.Remove(relLayout);

        }
        /// <summary>
        /// Adds three views to myRelativelayout, each sized from the layout's size at the moment of
        /// the call: a full-size backdrop, an indicator a third of each side, and a label at full
        /// width and half height. Every X/Y constraint centers its view as parent size / 2 - view
        /// size / 2; for a 900 x 1500 layout the indicator is 300 x 500 and sits at (300, 500).
        /// </summary>
        private void fixActivityIndicator(string message)
        {
            double rWidthRequest = myRelativelayout.Width;
            double rHeightRequest = myRelativelayout.Height;
            relLayout = new RelativeLayout()
            {
                WidthRequest = rWidthRequest,
                HeightRequest = rHeightRequest,
                IsVisible = true,
                BackgroundColor = Color.FromHex("AA000000")
            };
            myRelativelayout.Children.Add(relLayout,
                Constraint.RelativeToParent((parent) =>
                {
                    return parent.Width / 2 - rWidthRequest / 2;
                }),
                Constraint.RelativeToParent((parent) =>
                {
                    return parent.Height / 2 - rHeightRequest / 2;
                }),
            null, null);
            double vWidthRequest = myRelativelayout.Width / 3;
            double vHeightRequest = myRelativelayout.Height / 3;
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
                Constraint.RelativeToParent((parent) =>
                {
                    return parent.Width / 2 - vWidthRequest / 2;
                }),
                Constraint.RelativeToParent((parent) =>
                {
                    return parent.Height / 2 - vHeightRequest / 2;
                }),
            null, null);

            double lWidthRequest = myRelativelayout.Width;
            double lHeightRequest = myRelativelayout.Height / 2;
            activityLabel = new Label()
            {
                Text = message,
                HorizontalTextAlignment = TextAlignment.Center,
                WidthRequest = lWidthRequest,
                HeightRequest = lHeightRequest,
                IsVisible = true,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                FontFamily = "Arial",
                TextColor = Color.White

            };
            myRelativelayout.Children.Add(activityLabel,
               Constraint.RelativeToParent((parent) =>
               {
                   return parent.Width / 2 - lWidthRequest / 2;
               }),
               Constraint.RelativeToParent((parent) =>
               {
                   return parent.Height / 2 - lHeightRequest / 2;
               }),
           null, null);

        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            NavigationPage.SetHasNavigationBar(this, false);   //Remove Navigation Bar,but not remain the space.
        }
        /// <summary>
        /// Shared by the login and sync paths and set once in the constructor.
        /// </summary>
        public ClsDbSupport oSup { get; set; }
    }
}

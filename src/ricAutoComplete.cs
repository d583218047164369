/*
 * Customized Xamarin.Forms controls that share a medium named font size and a per-platform font
 * family, with iOS and Android given their own fonts and other platforms keeping the default. The
 * autocomplete box chooses a data class from Type, hands it the current Text and shows its
 * autocomplete list, drawing each row with Suggestion_CustomCell. A "Depto" box can be linked to
 * another box whose selected building narrows the search, and a new selection there clears this
 * box. SelectableEntry keeps the Android native view passed to it on the first initialization call
 * and raises an event at that moment.
 */
using Sydanix.Droid;
using System;
using Xamarin.Forms;
using static Sydanix.ricAutoComplete;

namespace Sydanix
{
    /// <summary>Personalizacion del control TagEntry.AutoCompleteView y sus clases</summary>
    public class ricAutoComplete : AutoCompleteView
    {
        public ricAutoComplete()
        {
            // Any exception during setup is swallowed, so a failure partway leaves the remaining
            // colors, handlers and fonts at their defaults without notice.
            try
            {
                // In the short #ARGB form this is black at alpha 0x99, about 60% opaque; the
                // setter used here is the class's own PlaceholderColor, which writes the inner
                // text entry.
                this.PlaceholderColor = Color.FromHex("#9000");
                this.SearchTextColor = Color.FromHex("#000");
                this.TextColor = Color.FromHex("#000");
                this.SearchBorderColor = Color.Yellow;
                this.ShowSearchButton = false;
                // An eight-digit hex is read as AARRGGBB, so this is a light blue (e6f3ff) at
                // alpha 0xcc; search area and suggestion list share it.
                this.SearchBackgroundColor = Color.FromHex("#cce6f3ff");
                this.SuggestionBackgroundColor = Color.FromHex("#cce6f3ff");

                // The search runs once Text holds the new text, before the list shows the
                // suggestions, and the template is set after it.
                this.Before_TextChanged += RicAutoComplete_Before_TextChanged;
                this.TextChanged += RicAutoComplete_TextChanged;
                // This FontSize is the property declared below, which writes the inner entry, so
                // it and the next line store the same value.
                this.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                this._entText.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                // Only iOS and Android get a font family; any other platform keeps the entry's
                // default.
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        this._entText.FontFamily = "MarkerFelt-Thin";
                        break;
                    case Device.Android:
                        this._entText.FontFamily = "Droid Sans Mono";
                        break;
                }
            }
            catch
            {

            }
        }
        /// <summary>Incluyo el Data Template de las sugerencias</summary>
        private void RicAutoComplete_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each text change builds a new DataTemplate and replaces the list's template, so the
            // suggestion rows always use Suggestion_CustomCell.
            this._lstSuggestions.ItemTemplate = new DataTemplate(typeof(Suggestion_CustomCell));
        }
        /// <summary>Busqueda del texto introducido</summary>
        private void RicAutoComplete_Before_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Type is compared exactly and case-sensitively; null or any other value runs no
            // search and leaves Suggestions as the previous search set them.
            switch (this.Type)
            {
                case "Usuario":
                    // The data object is disposed when the block ends; only the list it returned
                    // is kept in Suggestions.
                    using (ClsUsuario _Usu = new ClsUsuario())
                    {
                        _Usu.TextoBusqueda = this.Text;
                        this.Suggestions = _Usu.GetAutocompleteList();
                    }
                    break;
                case "Edificio":
                    using (ClsEdificio _Edi = new ClsEdificio())
                    {
                        _Edi.TextoBusqueda = this.Text;
                        this.Suggestions = _Edi.GetAutocompleteList();
                    }
                    break;
                case "Depto":
                    using (ClsDepto _Dep = new ClsDepto())
                    {
                        // Apartment suggestions are narrowed to the building selected in the
                        // referenced box; with no referenced box or no selection there,
                        // ID_Edificio stays 0, so only apartments with ID_Edificio 0 match.
                        if (AutoCompleteReferenciado != null)
                            if (AutoCompleteReferenciado.SelectedItem != null)
                                _Dep.ID_Edificio = (AutoCompleteReferenciado.SelectedItem as ClsDataClass).ID.toInt();
                        _Dep.TextoBusqueda = this.Text;
                        this.Suggestions = _Dep.GetAutocompleteList();
                    }
                    break;
            }
        }
        /// <summary>
        /// Gives focus to the inner text entry rather than to the container, returning whether the
        /// entry reports it got focus.
        /// </summary>
        public bool Focus()
        {
            return this._entText.Focus();
        }
        /// <summary>La distincion del modo en si</summary>
        public string Type { get; set; }
        /// <summary>
        /// Holds no value of its own: reads and writes go straight to the inner entry's placeholder
        /// color.
        /// </summary>
        public Color PlaceholderColor
        {
            get
            {
                return this._entText.PlaceholderColor;
            }
            set
            {
                this._entText.PlaceholderColor = value;
            }
        }
        private ricAutoComplete _AutoCompleteReferenciado = null;

        /// <summary>
        /// Assigning null throws at the subscription, so a linked box must exist before it is set;
        /// the handler makes a new selection in that box clear this one.
        /// </summary>
        public ricAutoComplete AutoCompleteReferenciado
        {
            get { return _AutoCompleteReferenciado; }
            set
            {
                _AutoCompleteReferenciado = value;
                _AutoCompleteReferenciado.SelectedItemChanged += AutoCompleteReferenciado_SelectedItemChanged;
            }
        }
        /// <summary>Limpiar texto al cambiar AutoCompleteReferenciado</summary>
        private void AutoCompleteReferenciado_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            // Only a box that already has a selected item is reset, since that item may belong to
            // the old building; text typed without choosing a suggestion stays.
            if (this.SelectedItem != null)
            {
                this.SelectedItem = null;
                this.Text = "";
            }
        }

        /// <summary>Personalizacion del Cell (de las Sugerencias)</summary>
        public class Suggestion_CustomCell : ViewCell
        {
            public Suggestion_CustomCell()
            {
                // Each row asks for a fixed height of 45, with the label centered vertically
                // inside it.
                StackLayout RowWrapper = new StackLayout() { HeightRequest = 45 };
                StackLayout MainLayout = new StackLayout();
                Label lbl = new Label
                {
                    FontSize = 18,
                    Margin = new Thickness(4f, 0f, 0f, 0f)
                };
                // Replaces the size 18 from the initializer with the platform's medium label size,
                // matching the entry text.
                lbl.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        lbl.FontFamily = "MarkerFelt-Thin";
                        break;
                    case Device.Android:
                        lbl.FontFamily = "Droid Sans Mono";
                        break;
                }
                // Suggestion items must expose a Texto property, since that is what each row
                // displays.
                lbl.SetBinding(Label.TextProperty, "Texto");
                RowWrapper.BackgroundColor = Color.FromHex("#eee");
                RowWrapper.Orientation = StackOrientation.Vertical;
                MainLayout.Orientation = StackOrientation.Vertical;
                lbl.VerticalOptions = LayoutOptions.CenterAndExpand;
                lbl.TextColor = Color.FromHex("#000");
                MainLayout.Children.Add(lbl);
                RowWrapper.Children.Add(MainLayout);
                View = RowWrapper;
            }
        }
        /// <summary>El control de fuente</summary>
        public double FontSize
        {
            // Forwards to the inner text entry, so the container itself keeps no font size.
            get
            {
                return this._entText.FontSize;
            }
            set
            {
                this._entText.FontSize = value;
            }
        }
    }
    /// <summary>Personalizacion del Button</summary>
    public class ricButton : Button
    {
        public ricButton()
        {
            // Solid blue background with white text and corners rounded by 8.
            this.BackgroundColor = Color.FromHex("#007acc");
            this.BorderRadius = 8;
            this.TextColor = Color.White;

            this.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Button));
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    this.FontFamily = "MarkerFelt-Thin";
                    break;
                case Device.Android:
                    this.FontFamily = "Droid Sans Mono";
                    break;
            }
        }
    }
    /// <summary>Personalizacion del Entry</summary>
    public class ricEntry : Entry
    {
        public ricEntry()
        {
            this.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Entry));
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    this.FontFamily = "MarkerFelt-Thin";
                    break;
                case Device.Android:
                    this.FontFamily = "Droid Sans Mono";
                    break;
            }
            // Applying "White" here gives each new entry the light-blue look unless Tipo is
            // changed later.
            this.Tipo = "White";
        }
        /// <summary>Distincion entre modos de Entry</summary>
        private string tipo;
        public string Tipo
        {
            get
            {
                return this.tipo;
            }
            set
            {
                this.tipo = value;
                // Only "Dark" and "White" change colors; any other value is stored but leaves the
                // current colors as they were.
                switch (tipo)
                {
                    case "Dark":
                        this.PlaceholderColor = Color.Silver;
                        // Black at alpha 0x44, a mostly transparent dark backing for use over dark
                        // backgrounds, with silver placeholder and white text.
                        this.BackgroundColor = Color.FromHex("#44000000");
                        this.TextColor = Color.White;
                        break;
                    case "White":
                        this.PlaceholderColor = Color.FromHex("#000000");
                        this.BackgroundColor = Color.FromHex("#cce6f3ff");
                        this.TextColor = Color.FromHex("#000000");
                        break;
                }
            }
        }
    }
    /// <summary>Personalizacion del Label</summary>
    public class ricFormLabel : Label
    {
        public ricFormLabel()
        {
            this.TextColor = Color.FromHex("#FFF");
            // A teal-blue at alpha 0xcc behind white text; the 10-unit top margin spaces each
            // label from the field above it.
            this.BackgroundColor = Color.FromHex("#cc0086b3");
            this.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    this.FontFamily = "MarkerFelt-Thin";
                    break;
                case Device.Android:
                    this.FontFamily = "Droid Sans Mono";
                    break;
            }
            this.Margin = new Thickness(0, 10, 0, 0);
        }
    }

    public class SelectableEntry : Entry
    {
        private Android.Views.View _NativeView;
        public Android.Views.View NativeView
        {
            get
            {
                // Reading the view before InitializeNativeView has run throws, so callers must
                // wait for NativeViewInitialized or the first initialization.
                if (_NativeView == null)
                {
                    throw new Exception("Native view not set yet");
                }
                else
                {
                    return (_NativeView);
                }
            }
            private set
            {
                _NativeView = value;
            }
        }

        public event EventHandler<Android.Views.View> NativeViewInitialized;
        public void InitializeNativeView(Android.Views.View View)
        {
            // Only the first call stores the view and raises the event; later calls are ignored,
            // so handlers attached afterwards never receive it.
            if (_NativeView == null)
            {
                _NativeView = View;
                NativeViewInitialized?.Invoke(this, View);
            }
        }
    }
}

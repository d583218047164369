/*
 * Pairs an entry with a suggestion list that starts hidden. Each keystroke runs the handlers in a
 * fixed order. Before_TextChanged handlers fill the Suggestions property, the list is bound to
 * whatever Suggestions then holds, and only afterwards do TextChanged handlers run. Picking a row
 * writes its text back into the entry, which starts that same cycle again. The row is then stored
 * as SelectedItem, and the list is hidden and its selection cleared.
 */
using System;
using System.Collections;
using System.Linq;
using Xamarin.Forms;

namespace Sydanix
{
    /// <summary>
    /// An entry with a list of suggestions under it. Each change of the text raises Before_TextChanged, where the
    /// Suggestions are filled, shows them, then raises TextChanged; picking one puts it into the entry and selects it.
    /// </summary>
    public class AutoCompleteView : ContentView
    {
        protected readonly Entry _entText = new Entry();
        protected readonly ListView _lstSuggestions = new ListView { IsVisible = false };
        /// <summary>
        /// Written only through the SelectedItem setter, so every assignment raises
        /// SelectedItemChanged.
        /// </summary>
        private object _SelectedItem;

        public event EventHandler<TextChangedEventArgs> Before_TextChanged;
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<SelectedItemChangedEventArgs> SelectedItemChanged;

        public AutoCompleteView()
        {
            _entText.TextChanged += EntText_TextChanged;
            _lstSuggestions.ItemSelected += LstSuggestions_ItemSelected;
            Content = new StackLayout { Children = { _entText, _lstSuggestions } };
        }

        public string Text
        {
            get { return _entText.Text; }
            set { _entText.Text = value; }
        }

        public IEnumerable Suggestions { get; set; }

        public object SelectedItem
        {
            get { return _SelectedItem; }
            set
            {
                _SelectedItem = value;
                // The event fires even when the value is null or unchanged, with index -1 because
                // the item has no list position here.
                SelectedItemChanged?.Invoke(this, new SelectedItemChangedEventArgs(value, -1));
            }
        }

        public Color TextColor
        {
            get { return _entText.TextColor; }
            set { _entText.TextColor = value; }
        }

        /// <summary>
        /// This reads and writes the same entry TextColor as TextColor does, so whichever of the
        /// two is set last wins.
        /// </summary>
        public Color SearchTextColor
        {
            get { return _entText.TextColor; }
            set { _entText.TextColor = value; }
        }

        public Color SearchBackgroundColor
        {
            get { return _entText.BackgroundColor; }
            set { _entText.BackgroundColor = value; }
        }

        public Color SuggestionBackgroundColor
        {
            get { return _lstSuggestions.BackgroundColor; }
            set { _lstSuggestions.BackgroundColor = value; }
        }

        public Color SearchBorderColor { get; set; }

        public bool ShowSearchButton { get; set; }

        private void EntText_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Before_TextChanged handlers must run first so that the Suggestions they set is what
            // gets bound, and TextChanged handlers then see the refreshed list.
            Before_TextChanged?.Invoke(this, e);
            _lstSuggestions.ItemsSource = Suggestions;
            // Suggestions is non-generic, hence Cast<object>() before Any(). Null or empty hides
            // the list.
            _lstSuggestions.IsVisible = Suggestions != null && Suggestions.Cast<object>().Any();
            TextChanged?.Invoke(this, e);
        }

        private void LstSuggestions_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
                return;
            // Setting the entry text raises EntText_TextChanged right away, so the list is rebound
            // with suggestions for the picked text. The hide below comes after that and keeps it
            // closed.
            _entText.Text = e.SelectedItem.ToString();
            SelectedItem = e.SelectedItem;
            _lstSuggestions.IsVisible = false;
            // Clearing the selection raises ItemSelected again with null, which the guard above
            // ignores. It also lets the same row be picked again later.
            _lstSuggestions.SelectedItem = null;
        }
    }
}

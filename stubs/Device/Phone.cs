// Stand-in for the Android phone that runs the app: it does the host's part (MainActivity and the Xamarin.Forms
// renderers) and no more. It starts the app as MainActivity's LoadApplication would, lays the current page out at a
// phone's size, shows it as text, takes typed commands as touches and keys, answers each alert with OK, and plays
// the camera.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Sydanix.Device
{
    public class Phone : IDisposable
    {
        public static readonly Rectangle ScreenBounds = new Rectangle(0, 0, 360, 640);
        public const string Help = "Commands: type N TEXT | tap N | menu";

        private readonly PhonePlatform platform = new PhonePlatform();
        private readonly StringWriter output = new StringWriter();
        private readonly List<object> targets = new List<object>();

        /// <summary>How long the main thread must stay idle before the screen is shown.</summary>
        private static readonly TimeSpan Quiet = TimeSpan.FromSeconds(1);

        private App App;

        /// <param name="folder">The phone's own storage, whose Documents is the app's personal folder.</param>
        public Phone(string folder)
        {
            folder = System.IO.Path.GetFullPath(folder);
            Directory.CreateDirectory(System.IO.Path.Combine(folder, "Documents"));
            Environment.SetEnvironmentVariable("HOME", folder);

            Xamarin.Forms.Device.PlatformServices = platform;
            Xamarin.Forms.Device.Info = new PhoneInfo();
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(platform);
            Forms.Context = new Android.App.Activity();
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, Alert);
        }

        /// <summary>Starts the app and answers with what it shows.</summary>
        public string Start()
        {
            App = new App();
            foreach (Element element in Tree(App.MainPage))
                Enable(element);
            App.DescendantAdded += (s, e) => Enable(e.Element);
            return Settle();
        }

        /// <summary>Carries out one command and answers with the alerts and the screen that follow.</summary>
        public string Run(string command)
        {
            string[] words = command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            object target = words.Length > 1 && int.TryParse(words[1], out int n) && n >= 1 && n <= targets.Count
                ? targets[n - 1] : null;
            MasterDetailPage menu = Path().OfType<MasterDetailPage>().LastOrDefault();
            switch (words.FirstOrDefault())
            {
                case "type" when target is Entry entry:
                    entry.Text = words.Length > 2 ? words[2] : "";
                    break;
                case "tap" when target is Entry entry:
                    entry.SendCompleted();
                    break;
                case "tap" when target is Button button:
                    button.SendClicked();
                    break;
                case "tap" when target is Row row:
                    row.List.NotifyRowTapped(row.Index, null);
                    break;
                case "menu" when menu != null:
                    menu.IsPresented = true;
                    break;
                default:
                    output.WriteLine(Help);
                    break;
            }
            return Settle();
        }

        /// <summary>Runs what the app queued for the main thread until it has been quiet, then shows the screen.</summary>
        private string Settle()
        {
            while (true)
            {
                foreach (Page page in Path())
                    page.Layout(ScreenBounds);
                if (!platform.MainQueue.TryTake(out Action action, Quiet))
                    break;
                action();
            }
            Page current = Path().Last();
            targets.Clear();
            output.WriteLine();
            output.WriteLine("=== {0} ===", current.Title);
            Show(current);
            string text = output.ToString();
            output.GetStringBuilder().Clear();
            return text;
        }

        /// <summary>The pages on screen, from the app's main page to the one in front.</summary>
        private IEnumerable<Page> Path()
        {
            Page page = App.MainPage;
            while (page != null)
            {
                yield return page;
                if (page is NavigationPage navigation)
                    page = navigation.CurrentPage;
                else if (page is MasterDetailPage masterDetail)
                    page = masterDetail.IsPresented ? masterDetail.Master : masterDetail.Detail;
                else
                    page = null;
            }
        }

        private void Show(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            switch (element)
            {
                case Label label:
                    if (!string.IsNullOrEmpty(label.Text))
                        output.WriteLine(label.Text);
                    break;
                case Entry entry:
                    string text = entry.IsPassword ? new string('*', (entry.Text ?? "").Length) : entry.Text;
                    output.WriteLine("[{0}] {1}\"{2}\"", Number(entry), string.IsNullOrEmpty(entry.Placeholder) ? "" : entry.Placeholder + ": ", text);
                    break;
                case Button button:
                    output.WriteLine("[{0}] [ {1} ]{2}", Number(button), button.Text, button.IsEnabled ? "" : " (disabled)");
                    break;
                case ListView list:
                    var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                    for (int i = 0; i < cells.Count; i++)
                        output.WriteLine("[{0}] - {1}", Number(new Row(list, i)), CellText(cells[i]));
                    return;
            }
            foreach (Element child in ((IElementController)element).LogicalChildren)
                Show(child);
        }

        private int Number(object target)
        {
            targets.Add(target);
            return targets.Count;
        }

        private static string CellText(Cell cell)
        {
            if (cell is TextCell textCell)
                return textCell.Text;
            var labels = Tree(((ViewCell)cell).View).OfType<Label>().Where(l => !string.IsNullOrEmpty(l.Text));
            return string.Join("  ", labels.Select(l => l.Text));
        }

        private static IEnumerable<Element> Tree(Element element)
        {
            yield return element;
            foreach (Element child in ((IElementController)element).LogicalChildren)
                foreach (Element descendant in Tree(child))
                    yield return descendant;
        }

        /// <summary>What a renderer does for each element that the app shows.</summary>
        private void Enable(Element element)
        {
            if (element is VisualElement visual)
                visual.IsPlatformEnabled = true;
            if (element is IMasterDetailPageController masterDetail)
                masterDetail.MasterBounds = masterDetail.DetailBounds = ScreenBounds;
            if (element is CameraPreview camera)
                camera.OnTakePhoto += (s, points) => TakePhoto(camera);
        }

        /// <summary>The camera: a blank photo in the app's personal folder, handed over as the phone would.</summary>
        private void TakePhoto(CameraPreview camera)
        {
            string path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                string.Format("foto_{0:yyyyMMddHHmmssfff}.pgm", DateTime.Now));
            File.WriteAllBytes(path, Encoding.Latin1.GetBytes("P5 1 1 255\n\u00ff"));
            platform.BeginInvokeOnMainThread(() => camera.FotoTomada(path));
        }

        private void Alert(Page page, AlertArguments alert)
        {
            output.WriteLine("** {0}: {1}", alert.Title, alert.Message);
            alert.SetResult(true);
        }

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
        }

        private record Row(ListView List, int Index);
    }
}

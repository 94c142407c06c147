/*
 * Code-behind for the main window. It sets the window icon and a process-wide tooltip duration,
 * then handles UI events by passing work to the MainWindowViewModel in DataContext or to helper
 * managers. When the window loads, or the configuration tab is selected, MainLogger schedules a
 * scroll of conversationView to its last item from a background task that hops back to the UI
 * thread. Two separate field pairs keep the sort direction and last clicked header for two grid
 * views, each updated from the tuple SortGridView returns.
 */
using MahApps.Metro;
using MahApps.Metro.Controls;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using WellaVo.Managers;
using WellaVo.ViewModel;
using WellaVo.ViewModel.Views;
using WellaVo.WPF;

namespace WellaVo
{
    /// <summary>
    /// Logique d'interaction pour MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Static, so clicks count across all MainWindow instances; it returns to 0 on the fifth
        /// click.
        /// </summary>
        private static int _clickCounter;
        /// <summary>
        /// Guards the override below, because WPF throws if metadata for the same type is
        /// overridden twice, as when a second window is built.
        /// </summary>
        private static bool _toolTipDurationOverridden;
        private System.ComponentModel.ListSortDirection _lastDirection = System.ComponentModel.ListSortDirection.Ascending;
        private System.ComponentModel.ListSortDirection _lastDirection1 = System.ComponentModel.ListSortDirection.Ascending;
        private GridViewColumnHeader _lastHeaderClicked = null;
        private GridViewColumnHeader _lastHeaderClicked1 = null;

        /// <summary>
        ///     Logique d'interaction pour MainWindow.xaml
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            if (!_toolTipDurationOverridden)
            {
                // Int32.MaxValue milliseconds keeps tooltips open in effect without limit, for
                // every DependencyObject in the process.
                ToolTipService.ShowDurationProperty.OverrideMetadata(
                    typeof (DependencyObject), new FrameworkPropertyMetadata(Int32.MaxValue));
                _toolTipDurationOverridden = true;
            }
            Loaded += MainWindow_Loaded;
            var uriSource = @"/Images/logo2.png";
            icon.Source = new ImageSourceConverter().ConvertFromString(uriSource) as ImageSource;
        }


        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            MainLogger();
        }

        

        /// <summary>
        /// Callback when click on icone image
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _Image_Click(object sender, MouseButtonEventArgs e)
        {
            _clickCounter += 1;
            // Clicks one to four just count; the fifth resets the counter and opens the logger
            // window.
            if (_clickCounter != 5)
                return;

            _clickCounter = 0;
            UIManager.ShowLoggerWindows();
        }


        private void conversationView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged from nested selectors bubbles up here, so a ListView selection is
            // cleared and ignored, and only tab changes go on.
            if (!(e.OriginalSource is TabControl))
            {
                if (e.OriginalSource is ListView listView)
                    listView.SelectedItem = null;
                return;
            }

            var selectedTab = sender as TabControl;
            var tab = selectedTab?.SelectedItem as TabItem;
            var header = tab?.Header as string;
            
            if (string.IsNullOrEmpty(header))
                return;

            if (!(DataContext is MainWindowViewModel context))
                return;

            // Only the running-trade tab sets UpdateRunningList to true and refreshes at once;
            // every other header sets it to false.
            switch (header)
            {
                case StaticStrings.ConfigurationHeader:
                    MainLogger();
                    context.UpdateRunningList = false;
                    break;
                case StaticStrings.TradeRunningHeader:
                    context.UpdateRunningList = true;
                    context.UpdateRunningTrade();
                    break;
                default:
                    context.UpdateRunningList = false;
                    break;
            }
        }

        /// <summary>
        /// Shows the search bar image while the search box is empty
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Testing(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(searchBox.Text))
            {
                searchBox.Background = ImageManager.SearchBarImage;
            }
            else
            {
                searchBox.Background = null;
            }
        }


        private void GridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
        {
            // Passing in the stored direction and header gives SortGridView the previous click's
            // state, and its result is kept for the next click.
            var result = sender.SortGridView(e, _lastDirection, _lastHeaderClicked);
            _lastDirection = result.Item1;
            _lastHeaderClicked = result.Item2;
        }

        private void GridViewColumnHeaderClickedHandlerNew(object sender, RoutedEventArgs e)
        {
            var result = sender.SortGridView(e, _lastDirection1, _lastHeaderClicked1);
            _lastDirection1 = result.Item1;
            _lastHeaderClicked1 = result.Item2;
        }

        // Scroll text to bottom on init
        private void MainLogger()
        {
            // With five or fewer items nothing is scheduled; for example, a count of 5 returns
            // here.
            if (conversationView.Items == null || conversationView.Items.Count <= 5) 
                return;
            Task.Run(AsyncMainLogger);
        }

        // Async Scroll
        private async Task AsyncMainLogger()
        {
            await Task.Delay(10);
            // AsyncMainLogger runs on a thread-pool thread, so touching the ListView must go
            // through the main-thread dispatcher.
            await ThreadManager.InvokeOnMainThreadAsync(() => ScrollToLastItem());
        }

        private void ScrollToLastItem()
        {
            // Count is read on the UI thread when this runs, so items added after scheduling are
            // included.
            conversationView.ScrollIntoView(conversationView.Items[conversationView.Items.Count - 1]);
        }

        private void searchBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Acts only on Enter when DataContext is the view model and the sender is a TextBox.
            if (!e.Key.Equals(Key.Enter) ||!(DataContext is MainWindowViewModel context) ||
                !(sender is TextBox textbox)) return;
            // The box text is copied into TextChat before the command runs, because the command is
            // given a null parameter.
            context.TextChat = textbox.Text;
            context.SendTextToBotCommand.Execute(null);
        }

        private void numericUpDown_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var test = false;
            // A "." is allowed only while the text has none, so "3.5" rejects a second dot.
            if (e.Text == "." && !((TextBox) sender).Text.Contains("."))
            {
                test = true;
            }

            // The last character of the input decides; the non-short-circuit | evaluates both
            // sides.
            if (char.IsDigit(e.Text, e.Text.Length - 1) | test) return;

            // Marking the event handled blocks the character from reaching the TextBox.
            e.Handled = true;
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // UseShellExecute is needed for a URL to open in the default browser on .NET Core,
            // where it defaults to false.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) {UseShellExecute = true});
            e.Handled = true;
        }
    }
}

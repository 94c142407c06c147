/*
 * Code-behind for the main window. Closing asks for confirmation first; only an affirmative answer
 * leads to logging, an optional MetaTrader terminal kill and disposal of the Telegram bot manager.
 * UI handlers filter numeric input, open hyperlinks, pass chat text to the view model, toggle
 * running-trade refresh by tab and keep separate sort state for two lists. After the content
 * renders, a Files.zip in the Telegram folder triggers a background post-update flow that deletes
 * the file when it finishes.
 */
#nullable disable
namespace WellaVo
{
  using System;
  using System.CodeDom.Compiler;
  using System.ComponentModel;
  using System.Diagnostics;
  using System.IO;
  using System.Threading.Tasks;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Controls.Primitives;
  using System.Windows.Input;
  using System.Windows.Markup;
  using System.Windows.Media;
  using System.Windows.Navigation;
  using Bot.Resources;
  using WellaVo.Managers;
  using WellaVo.Settings;
  using WellaVo.ViewModel;
  using WellaVo.WPF;
  using WellaVo.Windows;
  using Bot.Helpers;
  using MahApps.Metro.Controls;
  using MahApps.Metro.Controls.Dialogs;
  using MetatraderApi;

  /// <summary>
  /// Interaction logic for MainWindow.xaml
  /// </summary>
  public partial class MainWindow : MetroWindow
  {
    /// <summary>
    /// Static click counter shared by every MainWindow instance; it is reset to zero each time it
    /// reaches 20.
    /// </summary>
    private static int logClickCount;

    /// <summary>
    /// Sort direction and header are stored per list and round-tripped through
    /// GridColomnHeaderSort.SortGridView, so the trade list and the broker list sort independently.
    /// </summary>
    private ListSortDirection sortDirection;

    private GridViewColumnHeader sortHeader;

    private ListSortDirection brokerSortDirection;

    private GridViewColumnHeader brokerSortHeader;

    public MainWindow()
    {
      this.InitializeComponent();
      this.Loaded += this.MainWindow_OnLoaded;
      // Sets a 30000 ms (30 s) default tooltip display time for every DependencyObject, not just
      // this window.
      ToolTipService.ShowDurationProperty.OverrideMetadata(typeof (DependencyObject), new FrameworkPropertyMetadata(30000));
    }

    protected override void OnClosing(CancelEventArgs e)
    {
      MessageDialogResult messageDialogResult = DialogManager.ShowModalMessageExternal(this, "", UIResources.msgAreYouSureYouWantToExitBotty, MessageDialogStyle.AffirmativeAndNegative, new MetroDialogSettings()
      {
        AffirmativeButtonText = UIResources.butYes,
        NegativeButtonText = UIResources.butNo
      });
      // Only a Negative answer cancels the close; the later steps each check e.Cancel again so
      // they run only when the window really closes.
      e.Cancel = messageDialogResult == MessageDialogResult.Negative;
      if (!e.Cancel)
        WellaVo.Managers.Logger.LogSynchrone("Botty seems to be closure");
      // The terminal is killed only when the option is on and a MetaTrader path is set; a failure
      // is logged and does not stop the window from closing.
      if (!e.Cancel && SettingsManager.Options.CloseMetatraderWithBotty && SettingsManager.Options.MetatraderPath is { })
      {
        try
        {
          MetatraderApi.MetaTraderManager.KillTerminal(SettingsManager.Options.MetatraderPath.MetatraderExecutablePath, SettingsManager.Options.MetatraderPath.IsMt4);
        }
        catch (Exception ex)
        {
          WellaVo.Managers.Logger.Log(ex);
        }
      }
      if (!e.Cancel)
        TelegramBotManager.Dispose();
    }

    private void Border_OnMouseUp(object sender, MouseButtonEventArgs e)
    {
      MainWindow.logClickCount += 1;
      // Example: clicks 1 to 19 return here; the 20th resets the counter and opens the logger
      // window.
      if (MainWindow.logClickCount != 20)
        return;
      MainWindow.logClickCount = 0;
      UIManager.ShowLoggerWindows();
    }

    private void SettingButton_OnClick(object sender, RoutedEventArgs e)
    {
      // The button's Tag carries the help key; senders that are not buttons or have no string Tag
      // are ignored.
      if (sender is not Button button || button.Tag is not string str)
        return;
      HelpCenterHelper.ShowHelpPopup(str);
    }

    private void Conversation_OnKeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key != Key.Return || this.DataContext is not MainWindowViewModel dataContext || sender is not TextBox textBox)
        return;
      // The text is pushed to the view model only when Return is pressed, not on every keystroke.
      dataContext.TextChat = textBox.Text;
    }

    private void OnTextChanged(object sender, TextCompositionEventArgs e)
    {
      bool flag = false;
      // A dot is accepted only if the box has none yet, so "1.5" cannot take a second ".".
      if (e.Text == "." && !((TextBox) sender).Text.Contains("."))
        flag = true;
      // Any other input whose last character is not a digit is marked handled, which stops it
      // reaching the TextBox.
      if (char.IsDigit(e.Text, e.Text.Length - 1) | flag)
        return;
      e.Handled = true;
    }

    private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
    {
      // UseShellExecute lets the OS open the URL with its default handler.
      Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri)
      {
        UseShellExecute = true
      });
      e.Handled = true;
    }

    private void RunConversation()
    {
      // Nothing happens for 20 or fewer items; otherwise, after a 25 ms delay, the scroll is
      // marshalled back to the UI thread.
      if (this.conversationView.Items == null || this.conversationView.Items.Count <= 20)
        return;
      Task.Run((Func<Task>) (async () =>
      {
        await Task.Delay(25);
        await ThreadManager.InvokeOnMainThreadAsync(new Action(this.ScrollIntoView));
      }));
    }

    private void SearchBox_OnTextChanged(object sender, TextChangedEventArgs e)
    {
      if (string.IsNullOrEmpty(this.searchBox.Text))
      {
        // The image acts as a placeholder while the box is empty and is removed once text is
        // typed.
        this.searchBox.Background = ImageManager.SearchBarImage;
      }
      else
      {
        this.searchBox.Background = null;
      }
    }

    private void TabController_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // SelectionChanged also bubbles up from ListViews inside the tabs; checking OriginalSource
      // keeps those from being read as tab switches, and their selection is cleared instead.
      if (e.OriginalSource is TabControl)
      {
        string tag = ((sender as TabControl)?.SelectedItem as TabItem)?.Tag as string;
        if (string.IsNullOrEmpty(tag) || this.DataContext is not MainWindowViewModel dataContext)
          return;
        // The running-trade list refreshes only while the "RunningTrades" tab is shown; every
        // other tab turns it off.
        if (tag == "Statistique")
        {
          this.RunConversation();
          dataContext.UpdateRunningList = false;
        }
        else if (tag == "RunningTrades")
        {
          dataContext.UpdateRunningList = true;
          dataContext.UpdateRunningTrade();
        }
        else
          dataContext.UpdateRunningList = false;
      }
      else
      {
        if (!(e.OriginalSource is ListView listView))
          return;
        listView.SelectedItem = null;
      }
    }

    /// <inheritdoc />
    protected override void OnContentRendered(EventArgs e)
    {
      base.OnContentRendered(e);
      // Files.zip acts as a marker that an update was applied; without it the post-update flow is
      // skipped.
      string file = Path.Combine(SettingsManager.TelegramFolderPath, "Files.zip");
      if (!File.Exists(file))
        return;
      Task.Run((Func<Task>) (async () =>
      {
        await UIManager.ShowMessageModal(UIResources.UpdateTitle, UIResources.UpdateMessage);
        if (!TelegramClientManager.IsConnected)
        {
          ThreadManager.InvokeOnMainThread(() => new TelegramConnectionWindows().ShowDialog());
          // As after Settings: the watched chats' handlers are attached once the client is connected.
          await TelegramClientManager.PreConnectionTelegram();
        }
        // After an upgrade the MetaTrader password is asked again when the account is no longer ready.
        if (!SettingsManager.Options.IsMetatraderLegacy && !WellaVo.Managers.MetaTraderManager.IsAccountReady())
          UIManager.ShowUpdateMetatraderWindowModal();
        // Deleting the marker last makes the flow run once per update.
        File.Delete(file);
      }));
    }

    private void MainWindow_OnLoaded(object sender, RoutedEventArgs e) => this.RunConversation();

    /// <summary>
    /// On click on Header column, the gridview should be sort
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ListViewColumn_OnClick(object sender, RoutedEventArgs e)
    {
      (this.sortDirection, this.sortHeader) = GridColomnHeaderSort.SortGridView(sender, e, this.sortDirection, this.sortHeader);
    }

    /// <summary>
    /// On click on Header column, the gridview should be sort
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ListViewColumnBroker_OnClick(object sender, RoutedEventArgs e)
    {
      (this.brokerSortDirection, this.brokerSortHeader) = GridColomnHeaderSort.SortGridView(sender, e, this.brokerSortDirection, this.brokerSortHeader);
    }

    private void ScrollIntoView()
    {
      // Called only when the list has more than 20 items, so the last index is valid.
      this.conversationView.ScrollIntoView(this.conversationView.Items[this.conversationView.Items.Count - 1]);
    }
  }
}

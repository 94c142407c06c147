using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using WellaVo.Command;

namespace WellaVo.ViewModel.Views
{
    /// <summary>
    /// Backs the tutorial's link page: up to two links, each a caption and an address. The
    /// extension is added to an address that does not end with '/'; a null link is not shown.
    /// </summary>
    public class HyperlinkViewModel : INotifyPropertyChanged
    {
        private ICommand openLinkCommand;
        private ICommand openLink2Command;

        public HyperlinkViewModel(string text, string link, string extension, string text2, string link2, string extension2)
        {
            Text = text;
            Url = BuildUrl(link, extension);
            Text2 = text2;
            Url2 = BuildUrl(link2, extension2);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Text { get; }

        public string Url { get; }

        public string Text2 { get; }

        public string Url2 { get; }

        public bool HasSecondLink => Url2 != null;

        public ICommand OpenLinkCommand => openLinkCommand ??= new CommandHandler(() => Open(Url));

        public ICommand OpenLink2Command => openLink2Command ??= new CommandHandler(() => Open(Url2));

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private static string BuildUrl(string link, string extension)
        {
            if (link == null)
                return null;
            return link.EndsWith("/") || string.IsNullOrEmpty(extension) ? link : link + extension;
        }

        /// <summary>
        /// Opens the address in the default browser; a missing address does nothing.
        /// </summary>
        private static void Open(string url)
        {
            if (!string.IsNullOrEmpty(url))
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }
    }
}

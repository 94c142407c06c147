/*
 * Opens a modal help popup owned by the main window, from title and description keys or from one
 * tag holding both, split by a pipe.
 */
using System;
using System.Windows;
using Bot.Windows;

namespace Bot.Helpers
{
    public static class HelpCenterHelper
    {

        public static void ShowHelpPopup(string titleKey, string descriptionKey)
        {
            var popup = new HelpCenterPopup(titleKey, descriptionKey);
            popup.Owner = Application.Current.MainWindow;
            popup.ShowDialog();
        }


        public static void ShowHelpPopup(string tag)
        {
            if (string.IsNullOrEmpty(tag))
                return;

            // Splits at the first pipe only: "a|b|c" gives title "a" and description "b|c"; a tag
            // without a pipe shows nothing.
            var parts = tag.Split(new[] { '|' }, 2);

            if (parts.Length >= 2)
            {
                ShowHelpPopup(parts[0], parts[1]);
            }
        }
    }
}

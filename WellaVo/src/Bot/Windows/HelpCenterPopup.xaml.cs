using MahApps.Metro.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Bot.Windows
{
    public partial class HelpCenterPopup : MetroWindow
    {
        public HelpCenterPopup(string titleKey, string descriptionKey)
        {
            InitializeComponent();
            // The named controls are only assigned after InitializeComponent.
            SetContent(titleKey, descriptionKey);
        }

        private void SetContent(string titleKey, string descriptionKey)
        {
            var resourceManager = Bot.Resources.UIResources.ResourceManager;

            // Obtiene el valor de los recursos basados en las claves proporcionadas
            string title = resourceManager.GetString(titleKey) ?? titleKey;
            // A missing resource returns null, so the raw key is shown instead.
            string description = resourceManager.GetString(descriptionKey) ?? descriptionKey;

            // Limpia el contenido previo del HelpDescription si es necesario
            HelpDescription.Inlines.Clear();

            // Asigna el título al control HelpTitle y WindowTitle
            WindowTitle.Text = title;
            HelpTitle.Text = title;

            // Aplica el formato a la descripción y la añade al control HelpDescription
            FormatAndAddDescription(description);

            // Asegura que el contenido comience desde la parte superior del ScrollViewer
            HelpScrollViewer.ScrollToTop();
        }


        private void FormatAndAddDescription(string description)
        {
            // Los textos entre '**' se muestran en negrita.

            var parts = description.Split(new[] { "**" }, StringSplitOptions.None);

            // Splitting on "**" puts the text between markers at odd indexes. For example, "a
            // **b** c" gives ["a ", "b", " c"] and only "b" is bold. An unclosed marker bolds the
            // rest, so "a **b" gives ["a ", "b"].
            for (int i = 0; i < parts.Length; i++)
            {
                // Empty parts, such as those from "****" or a leading marker, add no Run.
                if (i % 2 == 0)
                {
                    // Texto normal
                    if (!string.IsNullOrEmpty(parts[i]))
                    {
                        HelpDescription.Inlines.Add(new Run(parts[i]));
                    }
                }
                else
                {
                    // Texto en negrita
                    if (!string.IsNullOrEmpty(parts[i]))
                    {
                        var boldText = new Bold(new Run(parts[i]));
                        HelpDescription.Inlines.Add(boldText);
                    }
                }
            }
        }
    }
}

/*
 * Turns one conversation item into display values for a chat bubble, and every property reads the
 * wrapped item again on each get. The item's BotMessage flag selects background brush, grid column
 * and horizontal alignment, so bot and non-bot messages are laid out differently. The text brush
 * and message text do not depend on the flag.
 */
using System.ComponentModel;

namespace WellaVo.ViewModel
{
    public class ConversationViewModel : INotifyPropertyChanged
    {
        private readonly Model.ConversationItem _item;

        public ConversationViewModel(Model.ConversationItem item)
        {
            _item = item;
        }


        public event PropertyChangedEventHandler PropertyChanged;

        public System.Windows.Media.Brush ConversationColor
        {
            get
            {
                // A message not flagged as bot takes this branch. The hex strings are ARGB, so the
                // leading FF means fully opaque, and a new brush is built on every read.
                if ((_item.BotMessage ? 1 : 0) == 0)
                {
                    return new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF1E1E1E"));
                }
                return new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF007ACC"));
            }
        }

        public int GridColumn
        {
            get
            {
                // Non-bot messages go to column 4 and bot messages to column 0. Together with
                // HorizontalAlignment this keeps the two kinds apart in the grid.
                if ((_item.BotMessage ? 1 : 0) == 0)
                {
                    return 4;
                }
                return 0;
            }
        }

        public System.Windows.HorizontalAlignment HorizontalAlignment
        {
            get
            {
                if ((_item.BotMessage ? 1 : 0) == 0)
                {
                    // Non-bot messages align right and bot messages align left, matching their
                    // column choice.
                    return System.Windows.HorizontalAlignment.Right;
                }
                return System.Windows.HorizontalAlignment.Left;
            }
        }

        public string Message
        {
            get
            {
                return _item.Message;
            }
        }

        /// <summary>
        /// The message text, as the commands matched on it read it.
        /// </summary>
        public string MessageContent => _item.Message;

        /// <summary>
        /// The time stamp of the item.
        /// </summary>
        public string Now => _item.Now;

        public System.Windows.Media.Brush TextColor
        {
            get
            {
                if ((_item.BotMessage ? 1 : 0) == 0)
                {
                    return new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFD4D4D4"));
                }
                // Both branches return the same color, so the text brush is the same whether or
                // not the message is from the bot.
                return new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFD4D4D4"));
            }
        }

        /// Notifies the View of a property change. The View will handle the actual change.
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // Raises the event only when at least one handler is attached, which avoids invoking a
            // null delegate.
            if ((PropertyChanged == null ? 1 : 0) == 0)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

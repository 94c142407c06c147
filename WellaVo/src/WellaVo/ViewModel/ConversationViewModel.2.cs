/*
 * Turns one ConversationItem into the display values for a chat bubble. Bot messages get a light
 * gray bubble with black text in column 0, aligned left; all other messages get a blue bubble with
 * white text in column 4, aligned right. Each property reads the wrapped item every time it is
 * read.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using WellaVo.Model;

namespace WellaVo.ViewModel
{
    public class ConversationViewModel : INotifyPropertyChanged
    {
        private readonly ConversationItem _item;

        public ConversationViewModel(ConversationItem item)
        {
            _item = item;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Brush ConversationColor => _item.BotMessage ? Brushes.LightGray : Brushes.DodgerBlue;

        /// <summary>
        /// Bot messages go in column 0 and all others in column 4, which puts the two kinds of
        /// message on opposite sides of the grid.
        /// </summary>
        public int GridColumn => _item.BotMessage ? 0 : 4;

        public HorizontalAlignment HorizontalAlignment => _item.BotMessage ? HorizontalAlignment.Left : HorizontalAlignment.Right;

        public string Message => _item.Message;

        public Brush TextColor => _item.BotMessage ? Brushes.Black : Brushes.White;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

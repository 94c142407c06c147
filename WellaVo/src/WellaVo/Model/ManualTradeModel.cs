/*
 * Holds the options for a manually placed trade: which chats receive it, whether it also goes to
 * the Metatrader account, and which extra take-profits apply.
 */
using RestClientBotty;
using System.Collections.Generic;
using System.ComponentModel;

namespace WellaVo.Model
{
    public class ManualTradeModel
    {

        private readonly List<TelegramChat> _SendToChats = new();


        public TelegramChat[] SendToChats
        {
            // Each read returns a new array, so changing it leaves the stored list untouched.
            get => _SendToChats.ToArray();
            set
            {
                // Assigning replaces the whole list. A null value just empties it.
                _SendToChats.Clear();
                if (value is not null)
                    _SendToChats.AddRange(value);
            }
        }

        /// <summary>
        /// Enviar a la cuenta operativa de Metatrader
        /// </summary>
        [DefaultValue(false)]
        public bool SendToMetatrader { get; set; } = false;

        [DefaultValue(false)]
        public bool UseTP2 { get; set; } = false;

        [DefaultValue(false)]
        public bool UseTP3 { get; set; } = false;

    }
}

/*
 * Holds six collections (Telegram message ids, conversation items, three separate lists of forex
 * items and a string-to-int dictionary) as properties that never return null. Each getter creates
 * its collection on first read, and each setter ignores null instead of clearing, so callers can
 * add to a property without checking it first.
 */
using WellaVo.Model;
using System.Collections.Generic;

namespace WellaVo.Settings
{
    public class Historical
    {
        private List<TelegramHistoricID> _MessageIdList;
        private List<ConversationItem> _conversationHistorical;
        private List<ForexItem> _HistoricalForexTradeTransaction;
        private List<ForexItem> _PendingTradeList;
        private List<ForexItem> _RunningsTradeList;
        private Dictionary<string, int> _MartingaleSymbolEntriesCount;

        public List<TelegramHistoricID> MessageIdList
        {
            get
            {
                // The list is created once and the same instance is returned on later reads, so
                // items a caller adds to the returned list stay in this object.
                if (_MessageIdList == null)
                    _MessageIdList = new List<TelegramHistoricID>();
                return _MessageIdList;
            }
            set
            {
                // Assigning null keeps the current list; for example, after two items are added,
                // setting null leaves both in place. A new empty list is made only if none existed
                // yet.
                _MessageIdList = value ?? _MessageIdList ?? new List<TelegramHistoricID>();
            }
        }
        public List<ConversationItem> ConversationHistorical
        {
            get
            {
                if (_conversationHistorical == null)

                    _conversationHistorical = new List<ConversationItem>();
                return _conversationHistorical;
            }
            set { _conversationHistorical = value ?? _conversationHistorical ?? new List<ConversationItem>(); }
        }

        /// <summary>
        /// The three ForexItem lists are independent instances, and nothing in this class moves
        /// items between them.
        /// </summary>
        public List<ForexItem> HistoricalForexTradeTransaction
        {
            get
            {
                if (_HistoricalForexTradeTransaction == null)

                    _HistoricalForexTradeTransaction = new List<ForexItem>();
                return _HistoricalForexTradeTransaction;
            }
            set { _HistoricalForexTradeTransaction = value ?? _HistoricalForexTradeTransaction ?? new List<ForexItem>(); }
        }
        public List<ForexItem> PendingTradeList
        {
            get
            {
                if (_PendingTradeList == null)

                    _PendingTradeList = new List<ForexItem>();
                return _PendingTradeList;
            }
            set { _PendingTradeList = value ?? _PendingTradeList ?? new List<ForexItem>(); }
        }

        public List<ForexItem> RunningsTradeList
        {
            get
            {
                if (_RunningsTradeList == null)

                    _RunningsTradeList = new List<ForexItem>();
                return _RunningsTradeList;
            }
            set { _RunningsTradeList = value ?? _RunningsTradeList ?? new List<ForexItem>(); }
        }
        /// <summary>
        /// Keys use the default case-sensitive string comparison, so keys that differ only in case
        /// are separate entries. Reading a missing key through the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        public Dictionary<string, int> MartingaleSymbolEntriesCount
        {
            get
            {
                if (_MartingaleSymbolEntriesCount == null)
                    _MartingaleSymbolEntriesCount = new Dictionary<string, int>();

                return _MartingaleSymbolEntriesCount;
            }
            // Same null rule as the lists: assigning null keeps the existing dictionary and its
            // counts.
            set { _MartingaleSymbolEntriesCount = value ?? _MartingaleSymbolEntriesCount ?? new Dictionary<string, int>(); }
        }
    }
}

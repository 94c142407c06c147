namespace Bot.Resources {
    using System;
    
    
    // StronglyTypedResourceBuilder 类通过类似于 ResGen 或 Visual Studio 的工具自动生成。
    // 若要添加或移除成员，请编辑 .ResX 文件，然后重新运行 ResGen
    // (以 /str 作为命令选项)，或重新生成 VS 项目。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class UIResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal UIResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Bot.Resources.UIResources", typeof(UIResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   查找类似 New 的本地化字符串。
        /// </summary>
        public static string badgeNew {
            get {
                return ResourceManager.GetString("badgeNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Popular 的本地化字符串。
        /// </summary>
        public static string badgePopular {
            get {
                return ResourceManager.GetString("badgePopular", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 About Botty 的本地化字符串。
        /// </summary>
        public static string butAbout {
            get {
                return ResourceManager.GetString("butAbout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Accept  的本地化字符串。
        /// </summary>
        public static string butAccept {
            get {
                return ResourceManager.GetString("butAccept", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 &amp;Add  的本地化字符串。
        /// </summary>
        public static string butAdd {
            get {
                return ResourceManager.GetString("butAdd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Always pay to last TP 的本地化字符串。
        /// </summary>
        public static string butAlwaysTakeLastTP {
            get {
                return ResourceManager.GetString("butAlwaysTakeLastTP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Apply  的本地化字符串。
        /// </summary>
        public static string butApply {
            get {
                return ResourceManager.GetString("butApply", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 &amp;Back  的本地化字符串。
        /// </summary>
        public static string butBack {
            get {
                return ResourceManager.GetString("butBack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Talk to Botty  的本地化字符串。
        /// </summary>
        public static string butBottyConversation {
            get {
                return ResourceManager.GetString("butBottyConversation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Add Alias  的本地化字符串。
        /// </summary>
        public static string butBrokerAliasPair {
            get {
                return ResourceManager.GetString("butBrokerAliasPair", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Cant secure pending order  的本地化字符串。
        /// </summary>
        public static string butCantSecurisePendingOrder {
            get {
                return ResourceManager.GetString("butCantSecurisePendingOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 &amp;Clear  的本地化字符串。
        /// </summary>
        public static string butClearHistorical {
            get {
                return ResourceManager.GetString("butClearHistorical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Clear Telegram cache  的本地化字符串。
        /// </summary>
        public static string butClearTelegramCache {
            get {
                return ResourceManager.GetString("butClearTelegramCache", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Clear  的本地化字符串。
        /// </summary>
        public static string butClearTheList {
            get {
                return ResourceManager.GetString("butClearTheList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 &amp;Close Trade  的本地化字符串。
        /// </summary>
        public static string butClose {
            get {
                return ResourceManager.GetString("butClose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 &amp;Close All  的本地化字符串。
        /// </summary>
        public static string butCloseAll {
            get {
                return ResourceManager.GetString("butCloseAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 &amp;Close All in Loss  的本地化字符串。
        /// </summary>
        public static string butCloseAllLoss {
            get {
                return ResourceManager.GetString("butCloseAllLoss", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 &amp;Close All in Profit  的本地化字符串。
        /// </summary>
        public static string butCloseAllProfit {
            get {
                return ResourceManager.GetString("butCloseAllProfit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 8. Connect Botty to MetaTrader  的本地化字符串。
        /// </summary>
        public static string butConnectMetatraderLegacy {
            get {
                return ResourceManager.GetString("butConnectMetatraderLegacy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 6. Connect Telegram to Botty  的本地化字符串。
        /// </summary>
        public static string butConnectTelegramBot {
            get {
                return ResourceManager.GetString("butConnectTelegramBot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 4. Connect Botty to MetaTrader  的本地化字符串。
        /// </summary>
        public static string butConnectToMt4 {
            get {
                return ResourceManager.GetString("butConnectToMt4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Contact Support  的本地化字符串。
        /// </summary>
        public static string butContactSupport {
            get {
                return ResourceManager.GetString("butContactSupport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Continue later  的本地化字符串。
        /// </summary>
        public static string butContinueLater {
            get {
                return ResourceManager.GetString("butContinueLater", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Decline  的本地化字符串。
        /// </summary>
        public static string butDecline {
            get {
                return ResourceManager.GetString("butDecline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Disconnect from MT4  的本地化字符串。
        /// </summary>
        public static string butDisconnectMetatrader {
            get {
                return ResourceManager.GetString("butDisconnectMetatrader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Disconnect  的本地化字符串。
        /// </summary>
        public static string butDisconnectTelegram {
            get {
                return ResourceManager.GetString("butDisconnectTelegram", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Disconnect from Botty  的本地化字符串。
        /// </summary>
        public static string butDisconnectTelegramBot {
            get {
                return ResourceManager.GetString("butDisconnectTelegramBot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Download  的本地化字符串。
        /// </summary>
        public static string butDownload {
            get {
                return ResourceManager.GetString("butDownload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Download and Install  的本地化字符串。
        /// </summary>
        public static string butDownloadAndInstall {
            get {
                return ResourceManager.GetString("butDownloadAndInstall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Download MetaTrader for Windows  的本地化字符串。
        /// </summary>
        public static string butDownloadMetatraderFor {
            get {
                return ResourceManager.GetString("butDownloadMetatraderFor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Edit  的本地化字符串。
        /// </summary>
        public static string butEdit {
            get {
                return ResourceManager.GetString("butEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Export settings  的本地化字符串。
        /// </summary>
        public static string butExportSettings {
            get {
                return ResourceManager.GetString("butExportSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Export CSV  的本地化字符串。
        /// </summary>
        public static string butExportToCSV {
            get {
                return ResourceManager.GetString("butExportToCSV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 &amp;Finish  的本地化字符串。
        /// </summary>
        public static string butFinish {
            get {
                return ResourceManager.GetString("butFinish", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Transfer  的本地化字符串。
        /// </summary>
        public static string butForwardChat {
            get {
                return ResourceManager.GetString("butForwardChat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Generate the link  的本地化字符串。
        /// </summary>
        public static string butGenerate {
            get {
                return ResourceManager.GetString("butGenerate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Generate my Telegram Bot  的本地化字符串。
        /// </summary>
        public static string butGenerateTelegramBot {
            get {
                return ResourceManager.GetString("butGenerateTelegramBot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Get my cheap VPS  的本地化字符串。
        /// </summary>
        public static string butGetCheapVPS {
            get {
                return ResourceManager.GetString("butGetCheapVPS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Get my VPS for free  的本地化字符串。
        /// </summary>
        public static string butGetFreeVPS {
            get {
                return ResourceManager.GetString("butGetFreeVPS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpAccountCurrency {
            get {
                return ResourceManager.GetString("butHelpAccountCurrency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpAllowTradingByWeekDay {
            get {
                return ResourceManager.GetString("butHelpAllowTradingByWeekDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpAllowTradingFuture {
            get {
                return ResourceManager.GetString("butHelpAllowTradingFuture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpAllowUniqueActionType {
            get {
                return ResourceManager.GetString("butHelpAllowUniqueActionType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpBrokerPairAlias {
            get {
                return ResourceManager.GetString("butHelpBrokerPairAlias", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpConnectTelegram {
            get {
                return ResourceManager.GetString("butHelpConnectTelegram", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpDuplicateTrade {
            get {
                return ResourceManager.GetString("butHelpDuplicateTrade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpDynamicBreakeven {
            get {
                return ResourceManager.GetString("butHelpDynamicBreakeven", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpGeneratebot {
            get {
                return ResourceManager.GetString("butHelpGeneratebot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpManualTrade {
            get {
                return ResourceManager.GetString("butHelpManualTrade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpMartingaleStrategy {
            get {
                return ResourceManager.GetString("butHelpMartingaleStrategy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpMaximumTradeAmont {
            get {
                return ResourceManager.GetString("butHelpMaximumTradeAmont", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpMaxSizeOnStopLoss {
            get {
                return ResourceManager.GetString("butHelpMaxSizeOnStopLoss", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpMetatrader {
            get {
                return ResourceManager.GetString("butHelpMetatrader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpMinSizeOnStopLoss {
            get {
                return ResourceManager.GetString("butHelpMinSizeOnStopLoss", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpMoneyManagement {
            get {
                return ResourceManager.GetString("butHelpMoneyManagement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpOverrideBalance {
            get {
                return ResourceManager.GetString("butHelpOverrideBalance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpOverrideSlWithPips {
            get {
                return ResourceManager.GetString("butHelpOverrideSlWithPips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpOverrideTPWithPips {
            get {
                return ResourceManager.GetString("butHelpOverrideTPWithPips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpPairSettings {
            get {
                return ResourceManager.GetString("butHelpPairSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpPartialClosure {
            get {
                return ResourceManager.GetString("butHelpPartialClosure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpPriceRangeSelection {
            get {
                return ResourceManager.GetString("butHelpPriceRangeSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpRecoverTrade {
            get {
                return ResourceManager.GetString("butHelpRecoverTrade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpReplaceTP3ByLastTP {
            get {
                return ResourceManager.GetString("butHelpReplaceTP3ByLastTP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string buthelpResetToMinLots {
            get {
                return ResourceManager.GetString("buthelpResetToMinLots", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpSmartCloseHalf {
            get {
                return ResourceManager.GetString("butHelpSmartCloseHalf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpSmartEdit {
            get {
                return ResourceManager.GetString("butHelpSmartEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpSmartEntry {
            get {
                return ResourceManager.GetString("butHelpSmartEntry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpSmartLaunch {
            get {
                return ResourceManager.GetString("butHelpSmartLaunch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpSmartModificator {
            get {
                return ResourceManager.GetString("butHelpSmartModificator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpSmartModifySL {
            get {
                return ResourceManager.GetString("butHelpSmartModifySL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpSmartModifyTP {
            get {
                return ResourceManager.GetString("butHelpSmartModifyTP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpSmartNotification {
            get {
                return ResourceManager.GetString("butHelpSmartNotification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpSmartPendingOrders {
            get {
                return ResourceManager.GetString("butHelpSmartPendingOrders", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpSmartSpread {
            get {
                return ResourceManager.GetString("butHelpSmartSpread", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpSmartTrailingStop {
            get {
                return ResourceManager.GetString("butHelpSmartTrailingStop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpStopTradingWithTarget {
            get {
                return ResourceManager.GetString("butHelpStopTradingWithTarget", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpTP {
            get {
                return ResourceManager.GetString("butHelpTP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpTpOrSlNotFound {
            get {
                return ResourceManager.GetString("butHelpTpOrSlNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpTransfertChat {
            get {
                return ResourceManager.GetString("butHelpTransfertChat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpUniqueBreakeven {
            get {
                return ResourceManager.GetString("butHelpUniqueBreakeven", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help  的本地化字符串。
        /// </summary>
        public static string butHelpUniqueTradePerPair {
            get {
                return ResourceManager.GetString("butHelpUniqueTradePerPair", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 &amp;Historical  的本地化字符串。
        /// </summary>
        public static string butHistorical {
            get {
                return ResourceManager.GetString("butHistorical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Import settings  的本地化字符串。
        /// </summary>
        public static string butImportSettings {
            get {
                return ResourceManager.GetString("butImportSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Later  的本地化字符串。
        /// </summary>
        public static string butLater {
            get {
                return ResourceManager.GetString("butLater", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 load more  的本地化字符串。
        /// </summary>
        public static string butLoadMore {
            get {
                return ResourceManager.GetString("butLoadMore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Login with Phone Number  的本地化字符串。
        /// </summary>
        public static string butLoginByPhoneNumber {
            get {
                return ResourceManager.GetString("butLoginByPhoneNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Manage my account  的本地化字符串。
        /// </summary>
        public static string butManageMyAccount {
            get {
                return ResourceManager.GetString("butManageMyAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 &amp;Modify  的本地化字符串。
        /// </summary>
        public static string butModify {
            get {
                return ResourceManager.GetString("butModify", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Next  的本地化字符串。
        /// </summary>
        public static string butNext {
            get {
                return ResourceManager.GetString("butNext", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 No  的本地化字符串。
        /// </summary>
        public static string butNo {
            get {
                return ResourceManager.GetString("butNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 OK  的本地化字符串。
        /// </summary>
        public static string butOK {
            get {
                return ResourceManager.GetString("butOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Pairs Settings  的本地化字符串。
        /// </summary>
        public static string butPairSettings {
            get {
                return ResourceManager.GetString("butPairSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Recover Trade  的本地化字符串。
        /// </summary>
        public static string butRecoverTrade {
            get {
                return ResourceManager.GetString("butRecoverTrade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 &amp;Register  的本地化字符串。
        /// </summary>
        public static string butRegister {
            get {
                return ResourceManager.GetString("butRegister", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 &amp;Remove  的本地化字符串。
        /// </summary>
        public static string butRemove {
            get {
                return ResourceManager.GetString("butRemove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Remove Botty 老的交易  的本地化字符串。
        /// </summary>
        public static string butRemoveBottyRunningTrades {
            get {
                return ResourceManager.GetString("butRemoveBottyRunningTrades", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 R&amp;eset  的本地化字符串。
        /// </summary>
        public static string butReset {
            get {
                return ResourceManager.GetString("butReset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 &amp;Save  的本地化字符串。
        /// </summary>
        public static string butSave {
            get {
                return ResourceManager.GetString("butSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 &amp;Search  的本地化字符串。
        /// </summary>
        public static string butSearch {
            get {
                return ResourceManager.GetString("butSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Search more  的本地化字符串。
        /// </summary>
        public static string butSearchMore {
            get {
                return ResourceManager.GetString("butSearchMore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Send  的本地化字符串。
        /// </summary>
        public static string butSend {
            get {
                return ResourceManager.GetString("butSend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Send Error Report  的本地化字符串。
        /// </summary>
        public static string butSendErrorReport {
            get {
                return ResourceManager.GetString("butSendErrorReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Settings  的本地化字符串。
        /// </summary>
        public static string butSettings {
            get {
                return ResourceManager.GetString("butSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Skip  的本地化字符串。
        /// </summary>
        public static string butSkip {
            get {
                return ResourceManager.GetString("butSkip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Start MetaTrader  的本地化字符串。
        /// </summary>
        public static string butStartMetatrader {
            get {
                return ResourceManager.GetString("butStartMetatrader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 I received the code  的本地化字符串。
        /// </summary>
        public static string butTelegramLogin {
            get {
                return ResourceManager.GetString("butTelegramLogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Use Unique Trade Per Pair  的本地化字符串。
        /// </summary>
        public static string butUniqueTradePerPair {
            get {
                return ResourceManager.GetString("butUniqueTradePerPair", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Unregister this application  的本地化字符串。
        /// </summary>
        public static string butUnregister {
            get {
                return ResourceManager.GetString("butUnregister", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Unregister this application including all your settings for all Computers   的本地化字符串。
        /// </summary>
        public static string butUnregisterLicense {
            get {
                return ResourceManager.GetString("butUnregisterLicense", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Yes  的本地化字符串。
        /// </summary>
        public static string butYes {
            get {
                return ResourceManager.GetString("butYes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Select the sources to enable .  的本地化字符串。
        /// </summary>
        public static string chkChoose {
            get {
                return ResourceManager.GetString("chkChoose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 I want to activate my telegram bot  的本地化字符串。
        /// </summary>
        public static string chkSendToMyMetatrader {
            get {
                return ResourceManager.GetString("chkSendToMyMetatrader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 I want to activate my Telegram Chanel  的本地化字符串。
        /// </summary>
        public static string chkSendToTelegramChannel {
            get {
                return ResourceManager.GetString("chkSendToTelegramChannel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Sending email is not configured  的本地化字符串。
        /// </summary>
        public static string EmailNotSupported {
            get {
                return ResourceManager.GetString("EmailNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Enforce minimun Lot  的本地化字符串。
        /// </summary>
        public static string enforceMinimunLot {
            get {
                return ResourceManager.GetString("enforceMinimunLot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Daily  的本地化字符串。
        /// </summary>
        public static string EnumDaily {
            get {
                return ResourceManager.GetString("EnumDaily", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Friday  的本地化字符串。
        /// </summary>
        public static string EnumFriday {
            get {
                return ResourceManager.GetString("EnumFriday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Monday  的本地化字符串。
        /// </summary>
        public static string EnumMonday {
            get {
                return ResourceManager.GetString("EnumMonday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Monthly  的本地化字符串。
        /// </summary>
        public static string EnumMonthly {
            get {
                return ResourceManager.GetString("EnumMonthly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Saturday  的本地化字符串。
        /// </summary>
        public static string EnumSaturday {
            get {
                return ResourceManager.GetString("EnumSaturday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Sunday  的本地化字符串。
        /// </summary>
        public static string EnumSunday {
            get {
                return ResourceManager.GetString("EnumSunday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Thursday  的本地化字符串。
        /// </summary>
        public static string EnumThursday {
            get {
                return ResourceManager.GetString("EnumThursday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Tuesday  的本地化字符串。
        /// </summary>
        public static string EnumTuesday {
            get {
                return ResourceManager.GetString("EnumTuesday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Wednesday  的本地化字符串。
        /// </summary>
        public static string EnumWednesday {
            get {
                return ResourceManager.GetString("EnumWednesday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Weekly  的本地化字符串。
        /// </summary>
        public static string EnumWeekly {
            get {
                return ResourceManager.GetString("EnumWeekly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 This pair is already running. Please Edit the trade.  的本地化字符串。
        /// </summary>
        public static string ErrorPairIsAlreadyRunning {
            get {
                return ResourceManager.GetString("ErrorPairIsAlreadyRunning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 This action will not be availablle until you agree with Automatic trade submittion disclaimers.  的本地化字符串。
        /// </summary>
        public static string EULAAutomaticSubmitTrade {
            get {
                return ResourceManager.GetString("EULAAutomaticSubmitTrade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 This action will not be available until you agree with One-Clicking Mode disclaimers.  的本地化字符串。
        /// </summary>
        public static string EULAOneClickingMode {
            get {
                return ResourceManager.GetString("EULAOneClickingMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 This action will not be available until you agree with Botty&apos;s disclaimers.  的本地化字符串。
        /// </summary>
        public static string EULATpSlOpen {
            get {
                return ResourceManager.GetString("EULATpSlOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Botty premium  的本地化字符串。
        /// </summary>
        public static string gbBbottyPremium {
            get {
                return ResourceManager.GetString("gbBbottyPremium", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Bot Commands  的本地化字符串。
        /// </summary>
        public static string gbBotCommands {
            get {
                return ResourceManager.GetString("gbBotCommands", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Wellavo tutorial  的本地化字符串。
        /// </summary>
        public static string gbWellaVoTutorial {
            get {
                return ResourceManager.GetString("gbWellaVoTutorial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Your broker account is connected  的本地化字符串。
        /// </summary>
        public static string gbBrokerAccountConnected {
            get {
                return ResourceManager.GetString("gbBrokerAccountConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 BUY  的本地化字符串。
        /// </summary>
        public static string gbBuy {
            get {
                return ResourceManager.GetString("gbBuy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Channels rating  的本地化字符串。
        /// </summary>
        public static string gbChannelsRating {
            get {
                return ResourceManager.GetString("gbChannelsRating", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Channel transfer  的本地化字符串。
        /// </summary>
        public static string gbChannelTransfer {
            get {
                return ResourceManager.GetString("gbChannelTransfer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Condition to stop trades  的本地化字符串。
        /// </summary>
        public static string gbConditionStopTrade {
            get {
                return ResourceManager.GetString("gbConditionStopTrade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Customized schedule 1  的本地化字符串。
        /// </summary>
        public static string gbCustomizedSchedule1 {
            get {
                return ResourceManager.GetString("gbCustomizedSchedule1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Customized schedule 2  的本地化字符串。
        /// </summary>
        public static string gbCustomizedSchedule2 {
            get {
                return ResourceManager.GetString("gbCustomizedSchedule2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Economic calendar  的本地化字符串。
        /// </summary>
        public static string gbEconomicCalendar {
            get {
                return ResourceManager.GetString("gbEconomicCalendar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Economic calendar and customized schedules  的本地化字符串。
        /// </summary>
        public static string gbEconomicCalendarAndSchedules {
            get {
                return ResourceManager.GetString("gbEconomicCalendarAndSchedules", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Economic calendar  and Customized schedules  的本地化字符串。
        /// </summary>
        public static string gbEconomicCalendarStopped {
            get {
                return ResourceManager.GetString("gbEconomicCalendarStopped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 General tests  的本地化字符串。
        /// </summary>
        public static string gbGeneralTests {
            get {
                return ResourceManager.GetString("gbGeneralTests", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Protect from Duplicate Trade  的本地化字符串。
        /// </summary>
        public static string gbHelpProtectFromDuplicate {
            get {
                return ResourceManager.GetString("gbHelpProtectFromDuplicate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Language  的本地化字符串。
        /// </summary>
        public static string gbLanguage {
            get {
                return ResourceManager.GetString("gbLanguage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Login to telegram with QR Code  的本地化字符串。
        /// </summary>
        public static string gbLoginToTelegramQRCode {
            get {
                return ResourceManager.GetString("gbLoginToTelegramQRCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Manual trade  的本地化字符串。
        /// </summary>
        public static string gbManualTrade {
            get {
                return ResourceManager.GetString("gbManualTrade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 MetaTrader  的本地化字符串。
        /// </summary>
        public static string gbMetatrader {
            get {
                return ResourceManager.GetString("gbMetatrader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 MetaTrader installation  的本地化字符串。
        /// </summary>
        public static string gbMetatraderInstallation {
            get {
                return ResourceManager.GetString("gbMetatraderInstallation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 MetaTrader options  的本地化字符串。
        /// </summary>
        public static string gbMetatraderOptions {
            get {
                return ResourceManager.GetString("gbMetatraderOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Metatrader options will be generated after a connection.  的本地化字符串。
        /// </summary>
        public static string gbMetatraderSettingsAreIncorrect {
            get {
                return ResourceManager.GetString("gbMetatraderSettingsAreIncorrect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Money management  的本地化字符串。
        /// </summary>
        public static string gbMoneyManagement {
            get {
                return ResourceManager.GetString("gbMoneyManagement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 New update available   的本地化字符串。
        /// </summary>
        public static string gbNewUpdateAvailable {
            get {
                return ResourceManager.GetString("gbNewUpdateAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Number of channels to track  的本地化字符串。
        /// </summary>
        public static string gbNumberOfChannelsToTrack {
            get {
                return ResourceManager.GetString("gbNumberOfChannelsToTrack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Robot parameters on MetaTrader  的本地化字符串。
        /// </summary>
        public static string gbRobotParametersOnMetatrader {
            get {
                return ResourceManager.GetString("gbRobotParametersOnMetatrader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Schedules  的本地化字符串。
        /// </summary>
        public static string gbSchedules {
            get {
                return ResourceManager.GetString("gbSchedules", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 SELL  的本地化字符串。
        /// </summary>
        public static string gbSell {
            get {
                return ResourceManager.GetString("gbSell", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Smart Botty  的本地化字符串。
        /// </summary>
        public static string gbSmartBotty {
            get {
                return ResourceManager.GetString("gbSmartBotty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Status  的本地化字符串。
        /// </summary>
        public static string gbStatus {
            get {
                return ResourceManager.GetString("gbStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Strategy  的本地化字符串。
        /// </summary>
        public static string gbStrategy {
            get {
                return ResourceManager.GetString("gbStrategy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Telegram bot  的本地化字符串。
        /// </summary>
        public static string gbTelegramBot {
            get {
                return ResourceManager.GetString("gbTelegramBot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Telegram login  的本地化字符串。
        /// </summary>
        public static string gbTelegramLogin {
            get {
                return ResourceManager.GetString("gbTelegramLogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Trade  的本地化字符串。
        /// </summary>
        public static string gbTrade {
            get {
                return ResourceManager.GetString("gbTrade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Trading strategy  的本地化字符串。
        /// </summary>
        public static string gbTradingStrategy {
            get {
                return ResourceManager.GetString("gbTradingStrategy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 VPS  的本地化字符串。
        /// </summary>
        public static string gbVPS {
            get {
                return ResourceManager.GetString("gbVPS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 You are not following any telegram chanel. Search one and follow it.  的本地化字符串。
        /// </summary>
        public static string gbYourAreNotFollowingAnyChannel {
            get {
                return ResourceManager.GetString("gbYourAreNotFollowingAnyChannel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 License  的本地化字符串。
        /// </summary>
        public static string helpLicense {
            get {
                return ResourceManager.GetString("helpLicense", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Last trade finish in Break even  的本地化字符串。
        /// </summary>
        public static string LastTradeFinishInBEMartingale {
            get {
                return ResourceManager.GetString("LastTradeFinishInBEMartingale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Last trade finish in Loose  的本地化字符串。
        /// </summary>
        public static string LastTradeFinishInLooseMartingale {
            get {
                return ResourceManager.GetString("LastTradeFinishInLooseMartingale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Balance  的本地化字符串。
        /// </summary>
        public static string lblAccountBalance {
            get {
                return ResourceManager.GetString("lblAccountBalance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Account currency  的本地化字符串。
        /// </summary>
        public static string lblAccountCurrency {
            get {
                return ResourceManager.GetString("lblAccountCurrency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Account settings  的本地化字符串。
        /// </summary>
        public static string lblAccountSettings {
            get {
                return ResourceManager.GetString("lblAccountSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Action type  的本地化字符串。
        /// </summary>
        public static string lblActionType {
            get {
                return ResourceManager.GetString("lblActionType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Action type is a normal message  的本地化字符串。
        /// </summary>
        public static string lblActionTypeIsANormalMessage {
            get {
                return ResourceManager.GetString("lblActionTypeIsANormalMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Activate your premium Botty  的本地化字符串。
        /// </summary>
        public static string lblActivateYourBottyLicense {
            get {
                return ResourceManager.GetString("lblActivateYourBottyLicense", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Activate when TP1 hit (If&apos;s not define will be failling back to Ghost SL)  的本地化字符串。
        /// </summary>
        public static string lblActivateWhenTP1Hit {
            get {
                return ResourceManager.GetString("lblActivateWhenTP1Hit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Activate when TP2 hit (If&apos;s not define will be failling back to Ghost SL)  的本地化字符串。
        /// </summary>
        public static string lblActivateWhenTP2Hit {
            get {
                return ResourceManager.GetString("lblActivateWhenTP2Hit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Adapt to broker spread  的本地化字符串。
        /// </summary>
        public static string lblAdaptBrokerSpread {
            get {
                return ResourceManager.GetString("lblAdaptBrokerSpread", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Adapt trade in pips to  的本地化字符串。
        /// </summary>
        public static string lblAdaptTradeInPips {
            get {
                return ResourceManager.GetString("lblAdaptTradeInPips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Adapted trade in pips applied  的本地化字符串。
        /// </summary>
        public static string lblAdaptTradeInPipsApplied {
            get {
                return ResourceManager.GetString("lblAdaptTradeInPipsApplied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Advanced mode  的本地化字符串。
        /// </summary>
        public static string lblAdvancedMode {
            get {
                return ResourceManager.GetString("lblAdvancedMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 after  的本地化字符串。
        /// </summary>
        public static string lblAfter {
            get {
                return ResourceManager.GetString("lblAfter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Alias  的本地化字符串。
        /// </summary>
        public static string lblAlias {
            get {
                return ResourceManager.GetString("lblAlias", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Allow trading by schedule  的本地化字符串。
        /// </summary>
        public static string lblAllowTradingBySchedule {
            get {
                return ResourceManager.GetString("lblAllowTradingBySchedule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Allow trading by week day  的本地化字符串。
        /// </summary>
        public static string lblAllowTradingByWeekDay {
            get {
                return ResourceManager.GetString("lblAllowTradingByWeekDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Allow trading of type futures (ie: GER40.cash=GER40)  的本地化字符串。
        /// </summary>
        public static string lblAllowTradingOfTypeFutures {
            get {
                return ResourceManager.GetString("lblAllowTradingOfTypeFutures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Allow new action type to be processed for the same Trade  的本地化字符串。
        /// </summary>
        public static string lblAllowUniqueActionType {
            get {
                return ResourceManager.GetString("lblAllowUniqueActionType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 All your channels must have a risk or they&apos;ll not be traded  的本地化字符串。
        /// </summary>
        public static string lblAllTheChannelsCheckedMustHaveARiskThatIsNotEqualsToZero {
            get {
                return ResourceManager.GetString("lblAllTheChannelsCheckedMustHaveARiskThatIsNotEqualsToZero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 All trade closed  的本地化字符串。
        /// </summary>
        public static string lblAllTradeClosed {
            get {
                return ResourceManager.GetString("lblAllTradeClosed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 All your trades have normally been closed  的本地化字符串。
        /// </summary>
        public static string lblAllYourTradesHaveBeenClosed {
            get {
                return ResourceManager.GetString("lblAllYourTradesHaveBeenClosed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 atPrice  的本地化字符串。
        /// </summary>
        public static string lblAtPrice {
            get {
                return ResourceManager.GetString("lblAtPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Authentication failed  的本地化字符串。
        /// </summary>
        public static string lblAuthenticationFailed {
            get {
                return ResourceManager.GetString("lblAuthenticationFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Automatic partial closure  的本地化字符串。
        /// </summary>
        public static string lblAutomaticPartialClosure {
            get {
                return ResourceManager.GetString("lblAutomaticPartialClosure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Automatic shifting of the SL  的本地化字符串。
        /// </summary>
        public static string lblAutomaticShiftingOfTheSL {
            get {
                return ResourceManager.GetString("lblAutomaticShiftingOfTheSL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Automatic trading is Disabled  的本地化字符串。
        /// </summary>
        public static string lblAutomaticTradingDisabled {
            get {
                return ResourceManager.GetString("lblAutomaticTradingDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Automatic trading is Enabled  的本地化字符串。
        /// </summary>
        public static string lblAutomaticTradingEnabled {
            get {
                return ResourceManager.GetString("lblAutomaticTradingEnabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Automation of Telegram &lt;b&gt;order&lt;/b&gt; opening and closing  的本地化字符串。
        /// </summary>
        public static string lblAutomationOfTelegramOrder {
            get {
                return ResourceManager.GetString("lblAutomationOfTelegramOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Auto submit &lt;b&gt;trade&lt;/b&gt; is False (&lt;span style=&apos;color: red; font-weight: bold&apos;&gt;I&apos;ll not automatically send the trade to MT4&lt;/span&gt;)  的本地化字符串。
        /// </summary>
        public static string lblAutoSubmitFalse {
            get {
                return ResourceManager.GetString("lblAutoSubmitFalse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Auto submit &lt;b&gt;trade&lt;/b&gt; is True (&lt;span style=&apos;color: green; font-weight: bold&apos;&gt;I&apos;ll automatically send the trade to MT4&lt;/span&gt;)  的本地化字符串。
        /// </summary>
        public static string lblAutoSubmitTrade {
            get {
                return ResourceManager.GetString("lblAutoSubmitTrade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Auto submit &lt;b&gt;trade&lt;/b&gt; is True (&lt;span style=&apos;color: green; font-weight: bold&apos;&gt;I&apos;ll automatically send the trade to MT4&lt;/span&gt;)  的本地化字符串。
        /// </summary>
        public static string lblAutoSubmitTrueISendTheTradeToMT4 {
            get {
                return ResourceManager.GetString("lblAutoSubmitTrueISendTheTradeToMT4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Balance  的本地化字符串。
        /// </summary>
        public static string lblBalance {
            get {
                return ResourceManager.GetString("lblBalance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 before  的本地化字符串。
        /// </summary>
        public static string lblBefore {
            get {
                return ResourceManager.GetString("lblBefore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Ghost SL created at   的本地化字符串。
        /// </summary>
        public static string lblbGhostSlCreatedAt {
            get {
                return ResourceManager.GetString("lblbGhostSlCreatedAt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Block Trades  的本地化字符串。
        /// </summary>
        public static string lblBlockTrades {
            get {
                return ResourceManager.GetString("lblBlockTrades", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Botty Command List  的本地化字符串。
        /// </summary>
        public static string lblBotCommandList {
            get {
                return ResourceManager.GetString("lblBotCommandList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Botty is not linked for the moment. Please connect your telegram account and setup at least one telegram chat. Waiting for action.  的本地化字符串。
        /// </summary>
        public static string lblBottyNotLinkForTheMomentPleaseConnectYourTelegramAccountAndSetup {
            get {
                return ResourceManager.GetString("lblBottyNotLinkForTheMomentPleaseConnectYourTelegramAccountAndSetup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Botty will reboot to change the language  的本地化字符串。
        /// </summary>
        public static string lblBottyWillRebootToChangeTheLanguage {
            get {
                return ResourceManager.GetString("lblBottyWillRebootToChangeTheLanguage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Bring the stop loss close when the Admin of the Telegram channel notify for TP2 every  的本地化字符串。
        /// </summary>
        public static string lblBringTheSmartSLCloseEvery {
            get {
                return ResourceManager.GetString("lblBringTheSmartSLCloseEvery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Bring the stop loss close when the Admin of the Telegram channel notify for TP1 every  的本地化字符串。
        /// </summary>
        public static string lblBringTheStopLossCloseEvery {
            get {
                return ResourceManager.GetString("lblBringTheStopLossCloseEvery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Bring the stop loss close when a multiple TP is win  的本地化字符串。
        /// </summary>
        public static string lblBringTheStopLossCloseWhenAMultipleTpIsWin {
            get {
                return ResourceManager.GetString("lblBringTheStopLossCloseWhenAMultipleTpIsWin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Bring the stop loss close when a unique TP is win  的本地化字符串。
        /// </summary>
        public static string lblBringTheStopLossCloseWhenAUniqueTpIsWin {
            get {
                return ResourceManager.GetString("lblBringTheStopLossCloseWhenAUniqueTpIsWin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Bring the stop loss close when the Admin of the Telegram channel notify for  的本地化字符串。
        /// </summary>
        public static string lblBringTheStopLossCloseWhenTheAdminOfTheTelegramChannelNotifyFor {
            get {
                return ResourceManager.GetString("lblBringTheStopLossCloseWhenTheAdminOfTheTelegramChannelNotifyFor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Broker  的本地化字符串。
        /// </summary>
        public static string lblBroker {
            get {
                return ResourceManager.GetString("lblBroker", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Broker spread applied  的本地化字符串。
        /// </summary>
        public static string lblBrokerSpreadApplied {
            get {
                return ResourceManager.GetString("lblBrokerSpreadApplied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Broker symbols  的本地化字符串。
        /// </summary>
        public static string lblBrokerSymbols {
            get {
                return ResourceManager.GetString("lblBrokerSymbols", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Telegram cache cleared, reboot Botty  的本地化字符串。
        /// </summary>
        public static string lblCacheClearedRebootBotty {
            get {
                return ResourceManager.GetString("lblCacheClearedRebootBotty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Cancel  的本地化字符串。
        /// </summary>
        public static string lblCancel {
            get {
                return ResourceManager.GetString("lblCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Channel name  的本地化字符串。
        /// </summary>
        public static string lblChannelName {
            get {
                return ResourceManager.GetString("lblChannelName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 chat not found  的本地化字符串。
        /// </summary>
        public static string lblChatNotFound {
            get {
                return ResourceManager.GetString("lblChatNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Check to send the TP  的本地化字符串。
        /// </summary>
        public static string lblCheckToSendTheTp {
            get {
                return ResourceManager.GetString("lblCheckToSendTheTp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Choose your trading platform:  的本地化字符串。
        /// </summary>
        public static string lblChooseYourTradingPlatform {
            get {
                return ResourceManager.GetString("lblChooseYourTradingPlatform", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Close MetaTrader with Botty  的本地化字符串。
        /// </summary>
        public static string lblCloseMetatraderWithBotty {
            get {
                return ResourceManager.GetString("lblCloseMetatraderWithBotty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Close the trade when the Admin of the Telegram channel notify for  的本地化字符串。
        /// </summary>
        public static string lblCloseTheTradeWhenTheAdminOfTheTelegramChannelNotifyFor {
            get {
                return ResourceManager.GetString("lblCloseTheTradeWhenTheAdminOfTheTelegramChannelNotifyFor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Code  的本地化字符串。
        /// </summary>
        public static string lblCode {
            get {
                return ResourceManager.GetString("lblCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Commodities  的本地化字符串。
        /// </summary>
        public static string lblCommoditiesLots {
            get {
                return ResourceManager.GetString("lblCommoditiesLots", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Your computer is not on time. Please check the advance tab of your clock setting and restart.  的本地化字符串。
        /// </summary>
        public static string lblComputerNotOnTime {
            get {
                return ResourceManager.GetString("lblComputerNotOnTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Connected  的本地化字符串。
        /// </summary>
        public static string lblConnected {
            get {
                return ResourceManager.GetString("lblConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Connecting  的本地化字符串。
        /// </summary>
        public static string lblConnecting {
            get {
                return ResourceManager.GetString("lblConnecting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Connection failed  的本地化字符串。
        /// </summary>
        public static string lblConnectionFailed {
            get {
                return ResourceManager.GetString("lblConnectionFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Connection failed. Verify your broker account is connected  的本地化字符串。
        /// </summary>
        public static string lblConnectionFailedVerifyBrokerIsConnected {
            get {
                return ResourceManager.GetString("lblConnectionFailedVerifyBrokerIsConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Connection Status  的本地化字符串。
        /// </summary>
        public static string lblConnectionStatus {
            get {
                return ResourceManager.GetString("lblConnectionStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Connect your broker account  的本地化字符串。
        /// </summary>
        public static string lblConnectYourBrokerAccount {
            get {
                return ResourceManager.GetString("lblConnectYourBrokerAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Copyright  的本地化字符串。
        /// </summary>
        public static string lblCopyright {
            get {
                return ResourceManager.GetString("lblCopyright", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Country  的本地化字符串。
        /// </summary>
        public static string lblCountry {
            get {
                return ResourceManager.GetString("lblCountry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Create stoplost open  的本地化字符串。
        /// </summary>
        public static string lblCreateSLOpen {
            get {
                return ResourceManager.GetString("lblCreateSLOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Create TP open  的本地化字符串。
        /// </summary>
        public static string lblCreateTPOpen {
            get {
                return ResourceManager.GetString("lblCreateTPOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Create SL-TP open  的本地化字符串。
        /// </summary>
        public static string lblCreateTPSLOpen {
            get {
                return ResourceManager.GetString("lblCreateTPSLOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Cryptos  的本地化字符串。
        /// </summary>
        public static string lblCryptoLots {
            get {
                return ResourceManager.GetString("lblCryptoLots", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Current  的本地化字符串。
        /// </summary>
        public static string lblCurrent {
            get {
                return ResourceManager.GetString("lblCurrent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Current UTC  的本地化字符串。
        /// </summary>
        public static string lblCurrentUTC {
            get {
                return ResourceManager.GetString("lblCurrentUTC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Current version  的本地化字符串。
        /// </summary>
        public static string lblCurrentVersion {
            get {
                return ResourceManager.GetString("lblCurrentVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Customized schedule blocked  的本地化字符串。
        /// </summary>
        public static string lblCustomScheduleBlocked {
            get {
                return ResourceManager.GetString("lblCustomScheduleBlocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Days  的本地化字符串。
        /// </summary>
        public static string lblDays {
            get {
                return ResourceManager.GetString("lblDays", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Details  的本地化字符串。
        /// </summary>
        public static string lblDetails {
            get {
                return ResourceManager.GetString("lblDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Did you noticed that  的本地化字符串。
        /// </summary>
        public static string lblDidYouNoticeThat {
            get {
                return ResourceManager.GetString("lblDidYouNoticeThat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Disconnected  的本地化字符串。
        /// </summary>
        public static string lblDisconnected {
            get {
                return ResourceManager.GetString("lblDisconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Disconnecting  的本地化字符串。
        /// </summary>
        public static string lblDisconnectionFromApplication {
            get {
                return ResourceManager.GetString("lblDisconnectionFromApplication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Divide lots by TP count  的本地化字符串。
        /// </summary>
        public static string lblDivideLotByTpCount {
            get {
                return ResourceManager.GetString("lblDivideLotByTpCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Divide percentage by TP count  的本地化字符串。
        /// </summary>
        public static string lblDividePercentageByTpCount {
            get {
                return ResourceManager.GetString("lblDividePercentageByTpCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Do nothing  的本地化字符串。
        /// </summary>
        public static string lblDoNothing {
            get {
                return ResourceManager.GetString("lblDoNothing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Do not insert comment  的本地化字符串。
        /// </summary>
        public static string lblDoNotInsertComments {
            get {
                return ResourceManager.GetString("lblDoNotInsertComments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Protect From Duplicate Trade  的本地化字符串。
        /// </summary>
        public static string lblDuplicateTrade {
            get {
                return ResourceManager.GetString("lblDuplicateTrade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Duplicate trade is enabled  的本地化字符串。
        /// </summary>
        public static string lblDuplicateTradeIsEnabled {
            get {
                return ResourceManager.GetString("lblDuplicateTradeIsEnabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Dynamic Breakeven  的本地化字符串。
        /// </summary>
        public static string lblDynamicBreakeven {
            get {
                return ResourceManager.GetString("lblDynamicBreakeven", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Economic calendar blocked  的本地化字符串。
        /// </summary>
        public static string lblEconomicCalendarBlocked {
            get {
                return ResourceManager.GetString("lblEconomicCalendarBlocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Edited message  的本地化字符串。
        /// </summary>
        public static string lblEditedMessage {
            get {
                return ResourceManager.GetString("lblEditedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Edit TP-SL open Settings  的本地化字符串。
        /// </summary>
        public static string lblEditTPSLOpenSettings {
            get {
                return ResourceManager.GetString("lblEditTPSLOpenSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 E-Mail  的本地化字符串。
        /// </summary>
        public static string lblEmail {
            get {
                return ResourceManager.GetString("lblEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 End  的本地化字符串。
        /// </summary>
        public static string lblEnd {
            get {
                return ResourceManager.GetString("lblEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Entry price not found, the settings smart pending orders will be ignored  的本地化字符串。
        /// </summary>
        public static string lblEntryPriceNotFoundTheSettingsSmartPendingOrderWillBeIgnored {
            get {
                return ResourceManager.GetString("lblEntryPriceNotFoundTheSettingsSmartPendingOrderWillBeIgnored", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Equity  的本地化字符串。
        /// </summary>
        public static string lblEquity {
            get {
                return ResourceManager.GetString("lblEquity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Error  的本地化字符串。
        /// </summary>
        public static string lblError {
            get {
                return ResourceManager.GetString("lblError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Error, BotFather need to be added to your chanels.  的本地化字符串。
        /// </summary>
        public static string lblErrorBotFatherNeedToBeAdded {
            get {
                return ResourceManager.GetString("lblErrorBotFatherNeedToBeAdded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Error: The lots are in invalid format.  的本地化字符串。
        /// </summary>
        public static string lblErrorTheLotsAreInInvalidFormat {
            get {
                return ResourceManager.GetString("lblErrorTheLotsAreInInvalidFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Error, the percentage of Smart Risky Risk is not set (&lt;b&gt;Setting examples: 1.5&lt;/b&gt;)  的本地化字符串。
        /// </summary>
        public static string lblErrorThePercentageOfSmartRiskyRiskIsNotSet {
            get {
                return ResourceManager.GetString("lblErrorThePercentageOfSmartRiskyRiskIsNotSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Error: The percentage risk is not set (&lt;b&gt;Settings examples: 1.5&lt;/b&gt;)  的本地化字符串。
        /// </summary>
        public static string lblErrorThePercentageRiskIsNotSet {
            get {
                return ResourceManager.GetString("lblErrorThePercentageRiskIsNotSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Error, the risk is not set for each TP (&lt;b&gt;Setting examples: p:tp1=0,5/tp2=0,5 / t:tp1=0,1/tp2=0,2/tp3=0,3&lt;/b&gt;)  的本地化字符串。
        /// </summary>
        public static string lblErrorTheRiskIsNotSetForEachTP {
            get {
                return ResourceManager.GetString("lblErrorTheRiskIsNotSetForEachTP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Error: You have disabled this day of week.  的本地化字符串。
        /// </summary>
        public static string lblErrorYouHaveDisabledThisDayOfWeek {
            get {
                return ResourceManager.GetString("lblErrorYouHaveDisabledThisDayOfWeek", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Botty licence, update of EULA  的本地化字符串。
        /// </summary>
        public static string lblEULAUpdate {
            get {
                return ResourceManager.GetString("lblEULAUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Expiration of the license  的本地化字符串。
        /// </summary>
        public static string lblExpiration {
            get {
                return ResourceManager.GetString("lblExpiration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 for  的本地化字符串。
        /// </summary>
        public static string lblfor {
            get {
                return ResourceManager.GetString("lblfor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Forex  的本地化字符串。
        /// </summary>
        public static string lblForexLots {
            get {
                return ResourceManager.GetString("lblForexLots", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Forex Settings  的本地化字符串。
        /// </summary>
        public static string lblForexSettings {
            get {
                return ResourceManager.GetString("lblForexSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Four characters min  的本地化字符串。
        /// </summary>
        public static string lblFourCharacterMin {
            get {
                return ResourceManager.GetString("lblFourCharacterMin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Gain  的本地化字符串。
        /// </summary>
        public static string lblGain {
            get {
                return ResourceManager.GetString("lblGain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 General  的本地化字符串。
        /// </summary>
        public static string lblGeneral {
            get {
                return ResourceManager.GetString("lblGeneral", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 General Settings  的本地化字符串。
        /// </summary>
        public static string lblGeneralSettings {
            get {
                return ResourceManager.GetString("lblGeneralSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Generating Telegram Bot  的本地化字符串。
        /// </summary>
        public static string lblGeneratingTelegramBot {
            get {
                return ResourceManager.GetString("lblGeneratingTelegramBot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Get help from team  的本地化字符串。
        /// </summary>
        public static string lblGetHelpFromTeam {
            get {
                return ResourceManager.GetString("lblGetHelpFromTeam", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 #Ghost SL Hit | Partial clôture of  的本地化字符串。
        /// </summary>
        public static string lblGhostSLHitPartialClotureOf {
            get {
                return ResourceManager.GetString("lblGhostSLHitPartialClotureOf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Adapt to broker spread  的本地化字符串。
        /// </summary>
        public static string lblHelpAdaptBrokerSpread {
            get {
                return ResourceManager.GetString("lblHelpAdaptBrokerSpread", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Adapt trade in pips to   的本地化字符串。
        /// </summary>
        public static string lblHelpAdaptTradeInPips {
            get {
                return ResourceManager.GetString("lblHelpAdaptTradeInPips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help &amp; Support  的本地化字符串。
        /// </summary>
        public static string lblHelpAndSupport {
            get {
                return ResourceManager.GetString("lblHelpAndSupport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help center  的本地化字符串。
        /// </summary>
        public static string lblHelpCenter {
            get {
                return ResourceManager.GetString("lblHelpCenter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help center is not available offline  的本地化字符串。
        /// </summary>
        public static string lblHelpCenterEmptyState {
            get {
                return ResourceManager.GetString("lblHelpCenterEmptyState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Help command  的本地化字符串。
        /// </summary>
        public static string lblHelpCommand {
            get {
                return ResourceManager.GetString("lblHelpCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Customized schedule, set your own schedule for trades.  的本地化字符串。
        /// </summary>
        public static string lblHelpCustomSchedule {
            get {
                return ResourceManager.GetString("lblHelpCustomSchedule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 As default  的本地化字符串。
        /// </summary>
        public static string lblHelpDefault {
            get {
                return ResourceManager.GetString("lblHelpDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Divide lots by TP Count : overrides lot and riks systems to divide all TP by TP count.  的本地化字符串。
        /// </summary>
        public static string lblHelpDivideLotByTpCount {
            get {
                return ResourceManager.GetString("lblHelpDivideLotByTpCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Divide percentage by TP count: Divide the risk percentage by the TP count. even with a percentage lot of 1, if you have 4 TP, a lot size of 0.25 will be executed with each TP.  的本地化字符串。
        /// </summary>
        public static string lblHelpDividePercentageByTpCount {
            get {
                return ResourceManager.GetString("lblHelpDividePercentageByTpCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Activate this setting in if you don&apos;t wish to send a comment to MetaTrader.  的本地化字符串。
        /// </summary>
        public static string lblHelpDoNotInsertComments {
            get {
                return ResourceManager.GetString("lblHelpDoNotInsertComments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 check and store the economic calendar announcements  的本地化字符串。
        /// </summary>
        public static string lblHelpEconomicCalendar {
            get {
                return ResourceManager.GetString("lblHelpEconomicCalendar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Enabled SL trade open as Smart SL modification  的本地化字符串。
        /// </summary>
        public static string lblHelpEnabledSLOpen {
            get {
                return ResourceManager.GetString("lblHelpEnabledSLOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Enabled TP trade open as Smart TP modification  的本地化字符串。
        /// </summary>
        public static string lblHelpEnabledTpOpen {
            get {
                return ResourceManager.GetString("lblHelpEnabledTpOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Replace all occurence of one string inside the image description with another before trading.  的本地化字符串。
        /// </summary>
        public static string lblHelpIgnoreWords {
            get {
                return ResourceManager.GetString("lblHelpIgnoreWords", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Define the expiration time for Pending Orders (Recommended: 30 minutes)  的本地化字符串。
        /// </summary>
        public static string lblHelpPendingOrdersExpiration {
            get {
                return ResourceManager.GetString("lblHelpPendingOrdersExpiration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Place a &apos;sell limit&apos; pending order above the market price for &apos;buy publication&apos; signals, and a &apos;buy limit&apos; pending order below the market price for &apos;sell publication&apos; signals.  的本地化字符串。
        /// </summary>
        public static string lblHelpReversePriceAction {
            get {
                return ResourceManager.GetString("lblHelpReversePriceAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Skipping lots: if checked, tps with lots = 0 will not be processed  的本地化字符串。
        /// </summary>
        public static string lblHelpSkipTrade {
            get {
                return ResourceManager.GetString("lblHelpSkipTrade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Smart breakeven  的本地化字符串。
        /// </summary>
        public static string lblHelpSmartBreakeven {
            get {
                return ResourceManager.GetString("lblHelpSmartBreakeven", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Risky mode: Reverse price action for &apos;BUY and SELL&apos; signals (Recommended: only use it when your strategy is bad)  的本地化字符串。
        /// </summary>
        public static string lblHelpSmartRiskyTrade {
            get {
                return ResourceManager.GetString("lblHelpSmartRiskyTrade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Your account wallet is empty. Please approvisionning your sub account, or disable &apos;risk in percentage&apos; in the Money management settings.  的本地化字符串。
        /// </summary>
        public static string lblHelpYourAccountWalletIsEmpty {
            get {
                return ResourceManager.GetString("lblHelpYourAccountWalletIsEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 High  的本地化字符串。
        /// </summary>
        public static string lblHighImpact {
            get {
                return ResourceManager.GetString("lblHighImpact", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Hours  的本地化字符串。
        /// </summary>
        public static string lblHours {
            get {
                return ResourceManager.GetString("lblHours", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 If SL Hit  的本地化字符串。
        /// </summary>
        public static string lblIfSlHit {
            get {
                return ResourceManager.GetString("lblIfSlHit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 If TP Win  的本地化字符串。
        /// </summary>
        public static string lblIfTpWin {
            get {
                return ResourceManager.GetString("lblIfTpWin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Ignore Words  的本地化字符串。
        /// </summary>
        public static string lblIgnoreWords {
            get {
                return ResourceManager.GetString("lblIgnoreWords", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Impossible to move the stop loss.  的本地化字符串。
        /// </summary>
        public static string lblImpossibleToMoveTheStopLoss {
            get {
                return ResourceManager.GetString("lblImpossibleToMoveTheStopLoss", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Indices  的本地化字符串。
        /// </summary>
        public static string lblIndexLots {
            get {
                return ResourceManager.GetString("lblIndexLots", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 In Percentage  的本地化字符串。
        /// </summary>
        public static string lblInPercentage {
            get {
                return ResourceManager.GetString("lblInPercentage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 In Pips  的本地化字符串。
        /// </summary>
        public static string lblInPips {
            get {
                return ResourceManager.GetString("lblInPips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Install terminal MetaTrader if not installed  的本地化字符串。
        /// </summary>
        public static string lblInstallterminalMetatraderIfNotInstalled {
            get {
                return ResourceManager.GetString("lblInstallterminalMetatraderIfNotInstalled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Intelli-Actions  的本地化字符串。
        /// </summary>
        public static string lblIntelliActions {
            get {
                return ResourceManager.GetString("lblIntelliActions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Invalid product  的本地化字符串。
        /// </summary>
        public static string lblInvalidProduct {
            get {
                return ResourceManager.GetString("lblInvalidProduct", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Invalid trade nature  的本地化字符串。
        /// </summary>
        public static string lblInvalidTrade {
            get {
                return ResourceManager.GetString("lblInvalidTrade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 I proceed these informations  的本地化字符串。
        /// </summary>
        public static string lblIProceedTheseInformations {
            get {
                return ResourceManager.GetString("lblIProceedTheseInformations", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Join the channel  的本地化字符串。
        /// </summary>
        public static string lblJoinChannel {
            get {
                return ResourceManager.GetString("lblJoinChannel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Language  的本地化字符串。
        /// </summary>
        public static string lblLanguage {
            get {
                return ResourceManager.GetString("lblLanguage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Last TP  的本地化字符串。
        /// </summary>
        public static string lblLastTP {
            get {
                return ResourceManager.GetString("lblLastTP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Learn how to use  的本地化字符串。
        /// </summary>
        public static string lblLearnHowToUse {
            get {
                return ResourceManager.GetString("lblLearnHowToUse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Left Price  的本地化字符串。
        /// </summary>
        public static string lblLeftPrice {
            get {
                return ResourceManager.GetString("lblLeftPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Legal  的本地化字符串。
        /// </summary>
        public static string lblLegal {
            get {
                return ResourceManager.GetString("lblLegal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 License  的本地化字符串。
        /// </summary>
        public static string lblLicense {
            get {
                return ResourceManager.GetString("lblLicense", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Sorry, This license is already Registered, Do you have unregistered your OLD (&lt;b&gt;Botty 3, 4, 5&lt;/b&gt;) application?!  的本地化字符串。
        /// </summary>
        public static string lblLicenseAlreadyRegisteredDoYouHaveUnregisteredYourOlderApplication {
            get {
                return ResourceManager.GetString("lblLicenseAlreadyRegisteredDoYouHaveUnregisteredYourOlderApplication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 License details  的本地化字符串。
        /// </summary>
        public static string lblLicenseDetails {
            get {
                return ResourceManager.GetString("lblLicenseDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Licence Expired  的本地化字符串。
        /// </summary>
        public static string lblLicenseExpired {
            get {
                return ResourceManager.GetString("lblLicenseExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 License Has Been Unregistered  的本地化字符串。
        /// </summary>
        public static string lblLicenseHasBeenUnregistered {
            get {
                return ResourceManager.GetString("lblLicenseHasBeenUnregistered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 We have sent you an email to {0} 
        ///that contains the key of your license. 
        ///After reception of your license key, please fill in it  in the License field 
        ///and activate it  的本地化字符串。
        /// </summary>
        public static string lblLicenseHelpText {
            get {
                return ResourceManager.GetString("lblLicenseHelpText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 License is invalid  的本地化字符串。
        /// </summary>
        public static string lblLicenseInvalid {
            get {
                return ResourceManager.GetString("lblLicenseInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 License is lock  的本地化字符串。
        /// </summary>
        public static string lblLicenseLock {
            get {
                return ResourceManager.GetString("lblLicenseLock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 License status  的本地化字符串。
        /// </summary>
        public static string lblLicenseStatus {
            get {
                return ResourceManager.GetString("lblLicenseStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Licence Successfully Registered  的本地化字符串。
        /// </summary>
        public static string lblLicenseSuccessfullyRegistered {
            get {
                return ResourceManager.GetString("lblLicenseSuccessfullyRegistered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Loading  的本地化字符串。
        /// </summary>
        public static string lblLoading {
            get {
                return ResourceManager.GetString("lblLoading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Login  的本地化字符串。
        /// </summary>
        public static string lblLogin {
            get {
                return ResourceManager.GetString("lblLogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Login to your MetaTrader Account  的本地化字符串。
        /// </summary>
        public static string lblLoginMetatrader {
            get {
                return ResourceManager.GetString("lblLoginMetatrader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Loss  的本地化字符串。
        /// </summary>
        public static string lblLoss {
            get {
                return ResourceManager.GetString("lblLoss", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Lot Step  的本地化字符串。
        /// </summary>
        public static string lblLotStep {
            get {
                return ResourceManager.GetString("lblLotStep", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Low  的本地化字符串。
        /// </summary>
        public static string lblLowImpact {
            get {
                return ResourceManager.GetString("lblLowImpact", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Manual trade  的本地化字符串。
        /// </summary>
        public static string lblManualTrade {
            get {
                return ResourceManager.GetString("lblManualTrade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Martingale strategy  的本地化字符串。
        /// </summary>
        public static string lblMartingaleStrategy {
            get {
                return ResourceManager.GetString("lblMartingaleStrategy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Maximum martingale entries  的本地化字符串。
        /// </summary>
        public static string lblMaximumMartingaleEntries {
            get {
                return ResourceManager.GetString("lblMaximumMartingaleEntries", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Maximum size on stop loss  的本地化字符串。
        /// </summary>
        public static string lblMaxSizeOnStopLoss {
            get {
                return ResourceManager.GetString("lblMaxSizeOnStopLoss", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Maximum Stop loss applied  的本地化字符串。
        /// </summary>
        public static string lblMaxSLApplied {
            get {
                return ResourceManager.GetString("lblMaxSLApplied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Maximum trade count  的本地化字符串。
        /// </summary>
        public static string lblMaxTradeCount {
            get {
                return ResourceManager.GetString("lblMaxTradeCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Maximum trade count reached, your signal was skipped.  的本地化字符串。
        /// </summary>
        public static string lblMaxTradeCountReached {
            get {
                return ResourceManager.GetString("lblMaxTradeCountReached", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Medium  的本地化字符串。
        /// </summary>
        public static string lblMediumImpact {
            get {
                return ResourceManager.GetString("lblMediumImpact", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Message  的本地化字符串。
        /// </summary>
        public static string lblMessage {
            get {
                return ResourceManager.GetString("lblMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 The explication is empty, you can&apos;t translated an empty message.  的本地化字符串。
        /// </summary>
        public static string lblMessageIsEmpty {
            get {
                return ResourceManager.GetString("lblMessageIsEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 We received your message. We will annalyse it and will answer you as soon as possible. Thank you.  的本地化字符串。
        /// </summary>
        public static string lblMessageSentToBotty {
            get {
                return ResourceManager.GetString("lblMessageSentToBotty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 :?)  的本地化字符串。
        /// </summary>
        public static string lblMessageUpdateMetatrader {
            get {
                return ResourceManager.GetString("lblMessageUpdateMetatrader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Metatrader  的本地化字符串。
        /// </summary>
        public static string lblMetatrader {
            get {
                return ResourceManager.GetString("lblMetatrader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Metatrader Error  的本地化字符串。
        /// </summary>
        public static string lblMetatraderError {
            get {
                return ResourceManager.GetString("lblMetatraderError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Metatrader integration  的本地化字符串。
        /// </summary>
        public static string lblMetatraderIntegration {
            get {
                return ResourceManager.GetString("lblMetatraderIntegration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Metatrader is already installed on this computer.  的本地化字符串。
        /// </summary>
        public static string lblMetatraderIsAlreadyInstalledOnThisComputer {
            get {
                return ResourceManager.GetString("lblMetatraderIsAlreadyInstalledOnThisComputer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Metatrader is not conencted, please connect the Botty to your MT4  的本地化字符串。
        /// </summary>
        public static string lblMetatraderIsNotconnectedPleaseConnectTheBottyToMT4 {
            get {
                return ResourceManager.GetString("lblMetatraderIsNotconnectedPleaseConnectTheBottyToMT4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Metatrader process was not found. Metatrader installation is required.  的本地化字符串。
        /// </summary>
        public static string lblMetatraderProcessMessage {
            get {
                return ResourceManager.GetString("lblMetatraderProcessMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Wizard tips for Metatrader  的本地化字符串。
        /// </summary>
        public static string lblMetatraderWizardTips {
            get {
                return ResourceManager.GetString("lblMetatraderWizardTips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Mid Price  的本地化字符串。
        /// </summary>
        public static string lblMiddlePrice {
            get {
                return ResourceManager.GetString("lblMiddlePrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Min Lot  的本地化字符串。
        /// </summary>
        public static string lblMinLot {
            get {
                return ResourceManager.GetString("lblMinLot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Minimum size on stop loss  的本地化字符串。
        /// </summary>
        public static string lblMinSizeOnStopLoss {
            get {
                return ResourceManager.GetString("lblMinSizeOnStopLoss", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Minimum Stop loss applied  的本地化字符串。
        /// </summary>
        public static string lblMinSLApplied {
            get {
                return ResourceManager.GetString("lblMinSLApplied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 minutes after an economic announcement  的本地化字符串。
        /// </summary>
        public static string lblminutesAfterAnEconomicAnnouncement {
            get {
                return ResourceManager.GetString("lblminutesAfterAnEconomicAnnouncement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 minutes after market opening  的本地化字符串。
        /// </summary>
        public static string lblminutesAfterMarketOpening {
            get {
                return ResourceManager.GetString("lblminutesAfterMarketOpening", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 minutes before an economic announcement  的本地化字符串。
        /// </summary>
        public static string lblminutesBeforeAnEconomicAnnouncement {
            get {
                return ResourceManager.GetString("lblminutesBeforeAnEconomicAnnouncement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 minutes before market closing  的本地化字符串。
        /// </summary>
        public static string lblminutesBeforeMarketClosing {
            get {
                return ResourceManager.GetString("lblminutesBeforeMarketClosing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 minuts  的本地化字符串。
        /// </summary>
        public static string lblMinuts {
            get {
                return ResourceManager.GetString("lblMinuts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Money management  的本地化字符串。
        /// </summary>
        public static string lblMoneyManagement {
            get {
                return ResourceManager.GetString("lblMoneyManagement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 More info  的本地化字符串。
        /// </summary>
        public static string lblMoreInfo {
            get {
                return ResourceManager.GetString("lblMoreInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 moves the sl to entry point at  的本地化字符串。
        /// </summary>
        public static string lblMovesTheSlToEntryPointAt {
            get {
                return ResourceManager.GetString("lblMovesTheSlToEntryPointAt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Port  的本地化字符串。
        /// </summary>
        public static string lblMt4Port {
            get {
                return ResourceManager.GetString("lblMt4Port", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Metatrader Settings  的本地化字符串。
        /// </summary>
        public static string lblMt4Settings {
            get {
                return ResourceManager.GetString("lblMt4Settings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Multiplier  的本地化字符串。
        /// </summary>
        public static string lblMultiplier {
            get {
                return ResourceManager.GetString("lblMultiplier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Need help ?  的本地化字符串。
        /// </summary>
        public static string lblNeedHelp {
            get {
                return ResourceManager.GetString("lblNeedHelp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 New  的本地化字符串。
        /// </summary>
        public static string lblNew {
            get {
                return ResourceManager.GetString("lblNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 New update available  的本地化字符串。
        /// </summary>
        public static string lblNewUpdateAvailable {
            get {
                return ResourceManager.GetString("lblNewUpdateAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 New version  的本地化字符串。
        /// </summary>
        public static string lblNewVersion {
            get {
                return ResourceManager.GetString("lblNewVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 None  的本地化字符串。
        /// </summary>
        public static string lblNone {
            get {
                return ResourceManager.GetString("lblNone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 none TP available, skipped.  的本地化字符串。
        /// </summary>
        public static string lblNoneTpAvailable {
            get {
                return ResourceManager.GetString("lblNoneTpAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 No pending orders found  的本地化字符串。
        /// </summary>
        public static string lblNoPendingOrdersFound {
            get {
                return ResourceManager.GetString("lblNoPendingOrdersFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Not found  的本地化字符串。
        /// </summary>
        public static string lblNotFound {
            get {
                return ResourceManager.GetString("lblNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 nothing to modify, processed by..  的本地化字符串。
        /// </summary>
        public static string lblNothingToModify {
            get {
                return ResourceManager.GetString("lblNothingToModify", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Oneclicking mode  的本地化字符串。
        /// </summary>
        public static string lblOneClikingMode {
            get {
                return ResourceManager.GetString("lblOneClikingMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Open MetaTrader with Botty  的本地化字符串。
        /// </summary>
        public static string lblOpenMetatraderWithBotty {
            get {
                return ResourceManager.GetString("lblOpenMetatraderWithBotty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Optional  的本地化字符串。
        /// </summary>
        public static string lblOptional {
            get {
                return ResourceManager.GetString("lblOptional", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Or  的本地化字符串。
        /// </summary>
        public static string lblOr {
            get {
                return ResourceManager.GetString("lblOr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Others  的本地化字符串。
        /// </summary>
        public static string lblOther {
            get {
                return ResourceManager.GetString("lblOther", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Search others  的本地化字符串。
        /// </summary>
        public static string lblOtherSearch {
            get {
                return ResourceManager.GetString("lblOtherSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Override balance  的本地化字符串。
        /// </summary>
        public static string lblOverrideBalance {
            get {
                return ResourceManager.GetString("lblOverrideBalance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Override SL applied  的本地化字符串。
        /// </summary>
        public static string lblOverrideSLApplied {
            get {
                return ResourceManager.GetString("lblOverrideSLApplied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Override SL With Pips  的本地化字符串。
        /// </summary>
        public static string lblOverrideSlWithPips {
            get {
                return ResourceManager.GetString("lblOverrideSlWithPips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Override TP applied  的本地化字符串。
        /// </summary>
        public static string lblOverrideTPApplied {
            get {
                return ResourceManager.GetString("lblOverrideTPApplied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Override TP With Pips  的本地化字符串。
        /// </summary>
        public static string lblOverrideTPWithPips {
            get {
                return ResourceManager.GetString("lblOverrideTPWithPips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Pair  的本地化字符串。
        /// </summary>
        public static string lblPair {
            get {
                return ResourceManager.GetString("lblPair", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Partial closure  的本地化字符串。
        /// </summary>
        public static string lblPartialClosure {
            get {
                return ResourceManager.GetString("lblPartialClosure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Partial closure of  的本地化字符串。
        /// </summary>
        public static string lblPartialClosureOf {
            get {
                return ResourceManager.GetString("lblPartialClosureOf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Password  的本地化字符串。
        /// </summary>
        public static string lblPassword {
            get {
                return ResourceManager.GetString("lblPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Authentication  的本地化字符串。
        /// </summary>
        public static string lblPasswordMetatrader {
            get {
                return ResourceManager.GetString("lblPasswordMetatrader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Pending orders expiration  的本地化字符串。
        /// </summary>
        public static string lblPendingOrdersExpiration {
            get {
                return ResourceManager.GetString("lblPendingOrdersExpiration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Phone number  的本地化字符串。
        /// </summary>
        public static string lblPhoneNumber {
            get {
                return ResourceManager.GetString("lblPhoneNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Please choose your country and enter your full phone number in international format. The phone number will be used to login into your Telegram account.  的本地化字符串。
        /// </summary>
        public static string lblPleaseChooseYourCountryAndEnterYourFullPhoneNumber {
            get {
                return ResourceManager.GetString("lblPleaseChooseYourCountryAndEnterYourFullPhoneNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Please connect your mt4 to Botty before continue  的本地化字符串。
        /// </summary>
        public static string lblPleaseConnectYourMt4ToBottyBeforeContinue {
            get {
                return ResourceManager.GetString("lblPleaseConnectYourMt4ToBottyBeforeContinue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Please select wich Metatrader you use  的本地化字符串。
        /// </summary>
        public static string lblPleaseSelectWichMetatraderYouUse {
            get {
                return ResourceManager.GetString("lblPleaseSelectWichMetatraderYouUse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Please select your broker account  的本地化字符串。
        /// </summary>
        public static string lblPleaseSelectYourBroker {
            get {
                return ResourceManager.GetString("lblPleaseSelectYourBroker", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Please setup your settings and your monney management before I can trade for you.  的本地化字符串。
        /// </summary>
        public static string lblPleaseSetupYourSettingsAndYourMonneyManagementBeforeICanTradeForYou {
            get {
                return ResourceManager.GetString("lblPleaseSetupYourSettingsAndYourMonneyManagementBeforeICanTradeForYou", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Port  的本地化字符串。
        /// </summary>
        public static string lblPort {
            get {
                return ResourceManager.GetString("lblPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Price range selection  的本地化字符串。
        /// </summary>
        public static string lblPriceRangeSelection {
            get {
                return ResourceManager.GetString("lblPriceRangeSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Profit calculation mode  的本地化字符串。
        /// </summary>
        public static string lblProfitCalculationMode {
            get {
                return ResourceManager.GetString("lblProfitCalculationMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Protect from Duplicate Trade  的本地化字符串。
        /// </summary>
        public static string lblProtectFromDuplicate {
            get {
                return ResourceManager.GetString("lblProtectFromDuplicate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Quick start  的本地化字符串。
        /// </summary>
        public static string lblQuickStart {
            get {
                return ResourceManager.GetString("lblQuickStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Quick tips Metatrader wizard  的本地化字符串。
        /// </summary>
        public static string lblQuickTipsMetatraderWizard {
            get {
                return ResourceManager.GetString("lblQuickTipsMetatraderWizard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Please rate this channels from 1 to 5 stars according to your experiences  的本地化字符串。
        /// </summary>
        public static string lblRateThisChannel {
            get {
                return ResourceManager.GetString("lblRateThisChannel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Rating  的本地化字符串。
        /// </summary>
        public static string lblRating {
            get {
                return ResourceManager.GetString("lblRating", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Rated by  的本地化字符串。
        /// </summary>
        public static string lblRatingCount {
            get {
                return ResourceManager.GetString("lblRatingCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Thank you we have received your report  的本地化字符串。
        /// </summary>
        public static string lblRatingSentWithSuccess {
            get {
                return ResourceManager.GetString("lblRatingSentWithSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Read terms here  的本地化字符串。
        /// </summary>
        public static string lblReadTerms {
            get {
                return ResourceManager.GetString("lblReadTerms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Refresh the forex &amp; CFD symbols  的本地化字符串。
        /// </summary>
        public static string lblRefreshRates {
            get {
                return ResourceManager.GetString("lblRefreshRates", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Registered  的本地化字符串。
        /// </summary>
        public static string lblRegistered {
            get {
                return ResourceManager.GetString("lblRegistered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Register your License  的本地化字符串。
        /// </summary>
        public static string lblRegisterLicense {
            get {
                return ResourceManager.GetString("lblRegisterLicense", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Replace TP3 by last TP  的本地化字符串。
        /// </summary>
        public static string lblReplaceTP3ByLastTP {
            get {
                return ResourceManager.GetString("lblReplaceTP3ByLastTP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Requirement for Windows 7 or later, Internet connection and Terms of Services.  的本地化字符串。
        /// </summary>
        public static string lblRequirementForUpdate {
            get {
                return ResourceManager.GetString("lblRequirementForUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Please confirm reset to minimum lots  的本地化字符串。
        /// </summary>
        public static string lblResetToMinLots {
            get {
                return ResourceManager.GetString("lblResetToMinLots", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Reset to minimum lots  的本地化字符串。
        /// </summary>
        public static string lblResetToMinLotsTitle {
            get {
                return ResourceManager.GetString("lblResetToMinLotsTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Please restart Botty to continue.  的本地化字符串。
        /// </summary>
        public static string lblRestartBottyToContinue {
            get {
                return ResourceManager.GetString("lblRestartBottyToContinue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Reverse price action  的本地化字符串。
        /// </summary>
        public static string lblReversePriceAction {
            get {
                return ResourceManager.GetString("lblReversePriceAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Right Price  的本地化字符串。
        /// </summary>
        public static string lblRightPrice {
            get {
                return ResourceManager.GetString("lblRightPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Risk in minimum lot  的本地化字符串。
        /// </summary>
        public static string lblRiskInLot {
            get {
                return ResourceManager.GetString("lblRiskInLot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Risk in percentage  的本地化字符串。
        /// </summary>
        public static string lblRiskInPercentage {
            get {
                return ResourceManager.GetString("lblRiskInPercentage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Set your risk on each pair  的本地化字符串。
        /// </summary>
        public static string lblRiskOnEachPair {
            get {
                return ResourceManager.GetString("lblRiskOnEachPair", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Risk per trade in percentage  的本地化字符串。
        /// </summary>
        public static string lblRiskPerTradeInPercentage {
            get {
                return ResourceManager.GetString("lblRiskPerTradeInPercentage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Please select Telegram chat you want to follow  的本地化字符串。
        /// </summary>
        public static string lblSelectTheMetatraderWichBottyWillTradeWith {
            get {
                return ResourceManager.GetString("lblSelectTheMetatraderWichBottyWillTradeWith", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Select the sources  的本地化字符串。
        /// </summary>
        public static string lblSelectTheSourcesChats {
            get {
                return ResourceManager.GetString("lblSelectTheSourcesChats", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Send  的本地化字符串。
        /// </summary>
        public static string lblSend {
            get {
                return ResourceManager.GetString("lblSend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Send help information to get analytics  的本地化字符串。
        /// </summary>
        public static string lblSendHelpToGetAnalytics {
            get {
                return ResourceManager.GetString("lblSendHelpToGetAnalytics", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Send options  的本地化字符串。
        /// </summary>
        public static string lblSendOptions {
            get {
                return ResourceManager.GetString("lblSendOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Sent  的本地化字符串。
        /// </summary>
        public static string lblSent {
            get {
                return ResourceManager.GetString("lblSent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Server  的本地化字符串。
        /// </summary>
        public static string lblServer {
            get {
                return ResourceManager.GetString("lblServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Server under maintenance  的本地化字符串。
        /// </summary>
        public static string lblServerUnderMaintenance {
            get {
                return ResourceManager.GetString("lblServerUnderMaintenance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Set risk on each TP  的本地化字符串。
        /// </summary>
        public static string lblSetRishOnEachTP {
            get {
                return ResourceManager.GetString("lblSetRishOnEachTP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Set your risk on each chanel  的本地化字符串。
        /// </summary>
        public static string lblSetRiskOnEachChannels {
            get {
                return ResourceManager.GetString("lblSetRiskOnEachChannels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Show only channels  的本地化字符串。
        /// </summary>
        public static string lblShowOnlyChannels {
            get {
                return ResourceManager.GetString("lblShowOnlyChannels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Skip this message, this is not a trade  的本地化字符串。
        /// </summary>
        public static string lblSkipThisMessageThisIsNotATrade {
            get {
                return ResourceManager.GetString("lblSkipThisMessageThisIsNotATrade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Skipping lots  的本地化字符串。
        /// </summary>
        public static string lblSkipTrade {
            get {
                return ResourceManager.GetString("lblSkipTrade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Skip validation  的本地化字符串。
        /// </summary>
        public static string lblSkipValidation {
            get {
                return ResourceManager.GetString("lblSkipValidation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Slippage  的本地化字符串。
        /// </summary>
        public static string lbLSlippage {
            get {
                return ResourceManager.GetString("lbLSlippage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Slippage in pips when sending an order on EA  的本地化字符串。
        /// </summary>
        public static string lblSlippageHelp {
            get {
                return ResourceManager.GetString("lblSlippageHelp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 SL Moved  的本地化字符串。
        /// </summary>
        public static string lblSlMoved {
            get {
                return ResourceManager.GetString("lblSlMoved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Override TP2 With Pips  的本地化字符串。
        /// </summary>
        public static string lblOverrideTP2Pips {
            get {
                return ResourceManager.GetString("lblOverrideTP2Pips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Override TP3 With Pips  的本地化字符串。
        /// </summary>
        public static string lblOverrideTP3Pips {
            get {
                return ResourceManager.GetString("lblOverrideTP3Pips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Override TPN Applied  的本地化字符串。
        /// </summary>
        public static string lblOverrideTPNApplied {
            get {
                return ResourceManager.GetString("lblOverrideTPNApplied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 TpMultiple skipped, already at BreakEven  的本地化字符串。
        /// </summary>
        public static string lblTPMultipleSkippedAlreadyBE {
            get {
                return ResourceManager.GetString("lblTPMultipleSkippedAlreadyBE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 SL moved at  的本地化字符串。
        /// </summary>
        public static string lblSlMovedAt {
            get {
                return ResourceManager.GetString("lblSlMovedAt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Create stop loss in pips  的本地化字符串。
        /// </summary>
        public static string lblSLOpenPips {
            get {
                return ResourceManager.GetString("lblSLOpenPips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 SLoss open, error: TP &amp; SL not found  的本地化字符串。
        /// </summary>
        public static string lblSLOrTradeNotFound {
            get {
                return ResourceManager.GetString("lblSLOrTradeNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Smart Botty  的本地化字符串。
        /// </summary>
        public static string lblSmartBotty {
            get {
                return ResourceManager.GetString("lblSmartBotty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 New version available: 6.9.8  的本地化字符串。
        /// </summary>
        public static string lblSmartBottyNewAction {
            get {
                return ResourceManager.GetString("lblSmartBottyNewAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Smart BreakEven  的本地化字符串。
        /// </summary>
        public static string lblSmartBreakeven {
            get {
                return ResourceManager.GetString("lblSmartBreakeven", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 This trade has been delete so NO BreakEven for you. Wait for New trade instead.  的本地化字符串。
        /// </summary>
        public static string lblSmartBreakevenError {
            get {
                return ResourceManager.GetString("lblSmartBreakevenError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 try SmartClose  的本地化字符串。
        /// </summary>
        public static string lblSmartClose {
            get {
                return ResourceManager.GetString("lblSmartClose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 try SmartCloseAll  的本地化字符串。
        /// </summary>
        public static string lblSmartCloseAll {
            get {
                return ResourceManager.GetString("lblSmartCloseAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 SmartClose half  的本地化字符串。
        /// </summary>
        public static string lblSmartCloseHalf {
            get {
                return ResourceManager.GetString("lblSmartCloseHalf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 SmartCloseHalf is not enabled  的本地化字符串。
        /// </summary>
        public static string lblSmartCloseHalfIsDisabled {
            get {
                return ResourceManager.GetString("lblSmartCloseHalfIsDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 smartClose is not enabled  的本地化字符串。
        /// </summary>
        public static string lblSmartCloseIsDisabled {
            get {
                return ResourceManager.GetString("lblSmartCloseIsDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 SmartEdit succeed  的本地化字符串。
        /// </summary>
        public static string lblSmartEdit {
            get {
                return ResourceManager.GetString("lblSmartEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Smart Entry：  的本地化字符串。
        /// </summary>
        public static string lblSmartEntry {
            get {
                return ResourceManager.GetString("lblSmartEntry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Smart lauching  的本地化字符串。
        /// </summary>
        public static string lblSmartLaunch {
            get {
                return ResourceManager.GetString("lblSmartLaunch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 SmartLauch applied: open new Trade  的本地化字符串。
        /// </summary>
        public static string lblSmartLaunchApplied {
            get {
                return ResourceManager.GetString("lblSmartLaunchApplied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 SmartModification applied.  的本地化字符串。
        /// </summary>
        public static string lblSmartModificationApplied {
            get {
                return ResourceManager.GetString("lblSmartModificationApplied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 SmartModification is not enabled  的本地化字符串。
        /// </summary>
        public static string lblSmartModificationIsDisabled {
            get {
                return ResourceManager.GetString("lblSmartModificationIsDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Smart Modificator  的本地化字符串。
        /// </summary>
        public static string lblSmartModificator {
            get {
                return ResourceManager.GetString("lblSmartModificator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Smart modify SL succeed  的本地化字符串。
        /// </summary>
        public static string lblSmartModifySL {
            get {
                return ResourceManager.GetString("lblSmartModifySL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 SmartModifySL is not Enabled  的本地化字符串。
        /// </summary>
        public static string lblSmartModifySLIsDisabled {
            get {
                return ResourceManager.GetString("lblSmartModifySLIsDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Smart modify TP succeed  的本地化字符串。
        /// </summary>
        public static string lblSmartModifyTP {
            get {
                return ResourceManager.GetString("lblSmartModifyTP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 SmartModifyTP is not enabled. The Trade trigger is ignore.  的本地化字符串。
        /// </summary>
        public static string lblSmartModifyTPIsDisabled {
            get {
                return ResourceManager.GetString("lblSmartModifyTPIsDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 SmartModifyTP: This trade is already finished. New TP trigger is ignored.  的本地化字符串。
        /// </summary>
        public static string lblSmartModifyTradeAlreadyFinished {
            get {
                return ResourceManager.GetString("lblSmartModifyTradeAlreadyFinished", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Smart Notification  的本地化字符串。
        /// </summary>
        public static string lblSmartNotification {
            get {
                return ResourceManager.GetString("lblSmartNotification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Smart pending orders  的本地化字符串。
        /// </summary>
        public static string lblSmartPendingOrders {
            get {
                return ResourceManager.GetString("lblSmartPendingOrders", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Smart pending orders enabled, the trade will be open when entry point is reached  的本地化字符串。
        /// </summary>
        public static string lblSmartPendingOrdersEnabledTheTrade {
            get {
                return ResourceManager.GetString("lblSmartPendingOrdersEnabledTheTrade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Smart pips: TP &amp; SL Count adjusted to incorporate Brokers Spread  的本地化字符串。
        /// </summary>
        public static string lblSmartPips {
            get {
                return ResourceManager.GetString("lblSmartPips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Smart Risky risk  的本地化字符串。
        /// </summary>
        public static string lblSmartRiskyTrade {
            get {
                return ResourceManager.GetString("lblSmartRiskyTrade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Smart Secure  的本地化字符串。
        /// </summary>
        public static string lblSmartSecure {
            get {
                return ResourceManager.GetString("lblSmartSecure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 SmartSecure: Smart secure is not Enabled bootsted duplicate of TP1.  的本地化字符串。
        /// </summary>
        public static string lblSmartSecureIsDisabled {
            get {
                return ResourceManager.GetString("lblSmartSecureIsDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 SmartShift applied  的本地化字符串。
        /// </summary>
        public static string lblSmartShift {
            get {
                return ResourceManager.GetString("lblSmartShift", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Automatic shifting of the SL by number of TP Hit (Recommended: 1)  的本地化字符串。
        /// </summary>
        public static string lblSmartShiftHelp {
            get {
                return ResourceManager.GetString("lblSmartShiftHelp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Smart Shift value (default 1)  的本地化字符串。
        /// </summary>
        public static string lblSmartShiftValue {
            get {
                return ResourceManager.GetString("lblSmartShiftValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Smart SL  的本地化字符串。
        /// </summary>
        public static string lblSmartSL {
            get {
                return ResourceManager.GetString("lblSmartSL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Smart Spread  的本地化字符串。
        /// </summary>
        public static string lblSmartSpread {
            get {
                return ResourceManager.GetString("lblSmartSpread", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Smart TP - Multiple  的本地化字符串。
        /// </summary>
        public static string lblSmartTpMultiple {
            get {
                return ResourceManager.GetString("lblSmartTpMultiple", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Smart TP - Unique  的本地化字符串。
        /// </summary>
        public static string lblSmartTpUnique {
            get {
                return ResourceManager.GetString("lblSmartTpUnique", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Smart TrailingStop  的本地化字符串。
        /// </summary>
        public static string lblSmartTrailingStop {
            get {
                return ResourceManager.GetString("lblSmartTrailingStop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Smart trailing stop value (default 2)  的本地化字符串。
        /// </summary>
        public static string lblSmartTrailingStopValue {
            get {
                return ResourceManager.GetString("lblSmartTrailingStopValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Special thanks for the opensource of all these librarys  的本地化字符串。
        /// </summary>
        public static string lblSpecialThanksForTheOpenSource {
            get {
                return ResourceManager.GetString("lblSpecialThanksForTheOpenSource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Start  的本地化字符串。
        /// </summary>
        public static string lblStart {
            get {
                return ResourceManager.GetString("lblStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Started  的本地化字符串。
        /// </summary>
        public static string lblStarted {
            get {
                return ResourceManager.GetString("lblStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Start your Metatrader and Connect your trading account  的本地化字符串。
        /// </summary>
        public static string lblStartMetatraderAndConnectYourTradingAccount {
            get {
                return ResourceManager.GetString("lblStartMetatraderAndConnectYourTradingAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Start tutorial  的本地化字符串。
        /// </summary>
        public static string lblStartTutorial {
            get {
                return ResourceManager.GetString("lblStartTutorial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Step  的本地化字符串。
        /// </summary>
        public static string lblStep {
            get {
                return ResourceManager.GetString("lblStep", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Stopped  的本地化字符串。
        /// </summary>
        public static string lblStoped {
            get {
                return ResourceManager.GetString("lblStoped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Stop Loss  的本地化字符串。
        /// </summary>
        public static string lblStopLoss {
            get {
                return ResourceManager.GetString("lblStopLoss", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Stop Trade  的本地化字符串。
        /// </summary>
        public static string lblStopTrade {
            get {
                return ResourceManager.GetString("lblStopTrade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Stop trading when the target is touched  的本地化字符串。
        /// </summary>
        public static string lblStopTradingWithTarget {
            get {
                return ResourceManager.GetString("lblStopTradingWithTarget", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Success  的本地化字符串。
        /// </summary>
        public static string lblSuccess {
            get {
                return ResourceManager.GetString("lblSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Support note  的本地化字符串。
        /// </summary>
        public static string lblSupportNote {
            get {
                return ResourceManager.GetString("lblSupportNote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Symbol  的本地化字符串。
        /// </summary>
        public static string lblSymbol {
            get {
                return ResourceManager.GetString("lblSymbol", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Value  的本地化字符串。
        /// </summary>
        public static string lblSymbolValue {
            get {
                return ResourceManager.GetString("lblSymbolValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Create SL open  的本地化字符串。
        /// </summary>
        public static string lblTakeSlOpen {
            get {
                return ResourceManager.GetString("lblTakeSlOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 TTakeSLOpen is no tEnable  的本地化字符串。
        /// </summary>
        public static string lblTakeSLOpenIsDisabled {
            get {
                return ResourceManager.GetString("lblTakeSLOpenIsDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Create TP open  的本地化字符串。
        /// </summary>
        public static string lblTakeTpOpen {
            get {
                return ResourceManager.GetString("lblTakeTpOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 TakeTPOpen is not Enabled  的本地化字符串。
        /// </summary>
        public static string lblTakeTpOpenIsDisabled {
            get {
                return ResourceManager.GetString("lblTakeTpOpenIsDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Take the trade by trader name because official telegram app is not able to give us the channel name for the moment  的本地化字符串。
        /// </summary>
        public static string lblTakeTradeByTraderName {
            get {
                return ResourceManager.GetString("lblTakeTradeByTraderName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Target in gain touch  的本地化字符串。
        /// </summary>
        public static string lblTargetInGainTouch {
            get {
                return ResourceManager.GetString("lblTargetInGainTouch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Target in loss touch  的本地化字符串。
        /// </summary>
        public static string lblTargetInLossTouch {
            get {
                return ResourceManager.GetString("lblTargetInLossTouch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Telegram  的本地化字符串。
        /// </summary>
        public static string lblTelegram {
            get {
                return ResourceManager.GetString("lblTelegram", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Telegram chat forwards  的本地化字符串。
        /// </summary>
        public static string lblTelegramChatForwards {
            get {
                return ResourceManager.GetString("lblTelegramChatForwards", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Telegram is not connected  的本地化字符串。
        /// </summary>
        public static string lblTelegramIsNotConnected {
            get {
                return ResourceManager.GetString("lblTelegramIsNotConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Telegram login  的本地化字符串。
        /// </summary>
        public static string lblTelegramLogin {
            get {
                return ResourceManager.GetString("lblTelegramLogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Telegram Settings  的本地化字符串。
        /// </summary>
        public static string lblTelegramSettings {
            get {
                return ResourceManager.GetString("lblTelegramSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Telegram two step password  的本地化字符串。
        /// </summary>
        public static string lblTelegramTwoStepPassword {
            get {
                return ResourceManager.GetString("lblTelegramTwoStepPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Terms of Service  的本地化字符串。
        /// </summary>
        public static string lblTermOfService {
            get {
                return ResourceManager.GetString("lblTermOfService", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Text from Image  的本地化字符串。
        /// </summary>
        public static string lblTextFromImage {
            get {
                return ResourceManager.GetString("lblTextFromImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 The Action Type doesn&apos;t work with programmed trade.  的本地化字符串。
        /// </summary>
        public static string lblTheActionTypeDoesntWork {
            get {
                return ResourceManager.GetString("lblTheActionTypeDoesntWork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 The connection with the Telegram bot is OK. If this message didn&apos;t come now please retry later.  的本地化字符串。
        /// </summary>
        public static string lblTheConnectionWithTheTelegramBotIsOK {
            get {
                return ResourceManager.GetString("lblTheConnectionWithTheTelegramBotIsOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 The lot of this pair is equals to 0, maybe a new message will update or show the lots.  的本地化字符串。
        /// </summary>
        public static string lblTheLotOfThisPairIsEqualsToZero {
            get {
                return ResourceManager.GetString("lblTheLotOfThisPairIsEqualsToZero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 The risk is no set for this channel. really???  的本地化字符串。
        /// </summary>
        public static string lblTheRiskIsNoSetForThisChannel {
            get {
                return ResourceManager.GetString("lblTheRiskIsNoSetForThisChannel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 This action will not be available until you agree with automatic trade submittion disclaimers.  的本地化字符串。
        /// </summary>
        public static string lblThisActionIsNotAvailablePleaseSignTerm {
            get {
                return ResourceManager.GetString("lblThisActionIsNotAvailablePleaseSignTerm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 This action will not be available until you agree with One-Clicking Mode disclaimers.  的本地化字符串。
        /// </summary>
        public static string lblThisActionIsNotAvailablePleaseSignTermOneClickingMode {
            get {
                return ResourceManager.GetString("lblThisActionIsNotAvailablePleaseSignTermOneClickingMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 We get this results with data extracated from it  的本地化字符串。
        /// </summary>
        public static string lblThisLicenseIsNotRecognizedByTheSystem {
            get {
                return ResourceManager.GetString("lblThisLicenseIsNotRecognizedByTheSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 This pair is disable, skipped.  的本地化字符串。
        /// </summary>
        public static string lblThisPairIsDisabled {
            get {
                return ResourceManager.GetString("lblThisPairIsDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 This Trader is allowed  的本地化字符串。
        /// </summary>
        public static string lblthisTraderAllowedThisTrader {
            get {
                return ResourceManager.GetString("lblthisTraderAllowedThisTrader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Time is set int...  的本地化字符串。
        /// </summary>
        public static string lblTimeIsSetIntUTC {
            get {
                return ResourceManager.GetString("lblTimeIsSetIntUTC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Do you use a broker that use different pairs&apos; symbols than the MetaTrader reference Symbols?  的本地化字符串。
        /// </summary>
        public static string lblTipsBroker {
            get {
                return ResourceManager.GetString("lblTipsBroker", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Transferring a telegram chat can be very long and technically difficult especially if you have 20 chat to transfer. Simply do not transfer, instead create more telegram accounts and transfer to it. Then connect to Botty as many accounts as you have telegram.  的本地化字符串。
        /// </summary>
        public static string lblTipsChannelTransfert {
            get {
                return ResourceManager.GetString("lblTipsChannelTransfert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Let&apos;s be honest, it&apos;s not you or your strategy, but the strategy of the channel. Don&apos;t take all the channel rooms, ok, but you have to take a notion of their performance. Evaluate performance by channels rate.  的本地化字符串。
        /// </summary>
        public static string lblTipsIntro {
            get {
                return ResourceManager.GetString("lblTipsIntro", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 A solid strategy is a strategy that adapts to your objectives.  的本地化字符串。
        /// </summary>
        public static string lblTipsLangue {
            get {
                return ResourceManager.GetString("lblTipsLangue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Choose your language, Botty does not change your account in any way, it guides you on what you can do.  的本地化字符串。
        /// </summary>
        public static string lblTipsStrategy {
            get {
                return ResourceManager.GetString("lblTipsStrategy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Botty needs to check if Telegram works properly.  的本地化字符串。
        /// </summary>
        public static string lblTipsTelegramLogin {
            get {
                return ResourceManager.GetString("lblTipsTelegramLogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Too many pips for the stop loss, money management is not possible, Please increase your potfolio, and risk percentage.  的本地化字符串。
        /// </summary>
        public static string lblTooManyPipsForTheSlMonneyManagementIsNotPossibleIncreaseYourPortfolioAndYourRisPercentage {
            get {
                return ResourceManager.GetString("lblTooManyPipsForTheSlMonneyManagementIsNotPossibleIncreaseYourPortfolioAndYourRisPercentage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 To send every trade to MetaTrader check &apos;Automatic trade submittion&apos;.  的本地化字符串。
        /// </summary>
        public static string lblToSendTheTradeToMT4 {
            get {
                return ResourceManager.GetString("lblToSendTheTradeToMT4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 TP Moved  的本地化字符串。
        /// </summary>
        public static string lblTPMoved {
            get {
                return ResourceManager.GetString("lblTPMoved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Create TP in pips  的本地化字符串。
        /// </summary>
        public static string lblTPOpenPips {
            get {
                return ResourceManager.GetString("lblTPOpenPips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 TP-SL open, error: TP &amp; SL not found  的本地化字符串。
        /// </summary>
        public static string lblTpOrSlNotFound {
            get {
                return ResourceManager.GetString("lblTpOrSlNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 TP-SL open, error: TP &amp; SL not found  的本地化字符串。
        /// </summary>
        public static string lblTPOrTradeNotFound {
            get {
                return ResourceManager.GetString("lblTPOrTradeNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Trade closed  的本地化字符串。
        /// </summary>
        public static string lblTradeClosed {
            get {
                return ResourceManager.GetString("lblTradeClosed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Trade finished  的本地化字符串。
        /// </summary>
        public static string lblTradeFinished {
            get {
                return ResourceManager.GetString("lblTradeFinished", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Trade found  的本地化字符串。
        /// </summary>
        public static string lblTradeFound {
            get {
                return ResourceManager.GetString("lblTradeFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 2,3,4...BreakEven of this trade will be closed because Be stoped.  的本地化字符串。
        /// </summary>
        public static string lblTradeHasBeenHalfClosed {
            get {
                return ResourceManager.GetString("lblTradeHasBeenHalfClosed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Trade is in both directions  的本地化字符串。
        /// </summary>
        public static string lblTradeIsInBoth {
            get {
                return ResourceManager.GetString("lblTradeIsInBoth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Trade is in deficit  的本地化字符串。
        /// </summary>
        public static string lblTradeIsInDeficit {
            get {
                return ResourceManager.GetString("lblTradeIsInDeficit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Trade is in profit  的本地化字符串。
        /// </summary>
        public static string lblTradeIsInProfit {
            get {
                return ResourceManager.GetString("lblTradeIsInProfit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Trade not found for this Modification  的本地化字符串。
        /// </summary>
        public static string lblTradeNotFound {
            get {
                return ResourceManager.GetString("lblTradeNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Trader : pending order (buy/sell limit/stop) not handled yet.  的本地化字符串。
        /// </summary>
        public static string lblTraderErrorPendingOrder {
            get {
                return ResourceManager.GetString("lblTraderErrorPendingOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Trade securised  的本地化字符串。
        /// </summary>
        public static string lblTradeSecurised {
            get {
                return ResourceManager.GetString("lblTradeSecurised", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Trade Settings  的本地化字符串。
        /// </summary>
        public static string lblTradeSettings {
            get {
                return ResourceManager.GetString("lblTradeSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似  Trading Future is not enabled on the terminal, but since future symbol contains cash derivatives, they are converted here with the sensitivity configuration &apos;General Settings &gt; Account &gt; Allow trading of Type Futures&apos;. This assumed that 3 symbols are valid. GER40.cash -&gt; GER40.  的本地化字符串。
        /// </summary>
        public static string lblTradingFutureIsNotEnabled {
            get {
                return ResourceManager.GetString("lblTradingFutureIsNotEnabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似  Botty will need a broker account (Obvito.com is recommended) to track your trades and configuration. If you don&apos;t have a broker now select &apos;Obvito.com&apos; and proceed the creation of your demo account.  的本地化字符串。
        /// </summary>
        public static string lblTutorialBrokerMessage {
            get {
                return ResourceManager.GetString("lblTutorialBrokerMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似  Hello Traders and welcome to the legendary world of the Botty. Use the next-next wizard below to guide you through your installation.  的本地化字符串。
        /// </summary>
        public static string lblTutorialIntroduction {
            get {
                return ResourceManager.GetString("lblTutorialIntroduction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似  Please select your language.  的本地化字符串。
        /// </summary>
        public static string lblTutorialLanguageMessage {
            get {
                return ResourceManager.GetString("lblTutorialLanguageMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似  Configure to your telegram chat forwards. For example you could receive in the chat &apos;Obvito.com &gt; hidden forexsignals&apos; and forwards it in your trading receiving chat.  的本地化字符串。
        /// </summary>
        public static string lblTutorialMessageChannelTransfert {
            get {
                return ResourceManager.GetString("lblTutorialMessageChannelTransfert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似  I have prepared a short tutorial for you about registration.  的本地化字符串。
        /// </summary>
        public static string lblTutorialMessageRegistration {
            get {
                return ResourceManager.GetString("lblTutorialMessageRegistration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似  How do you want to organize your money management? You will have 3 solutions : Manual mode, history signal-change performance-driven mode, and a channel-performance-driven mode. The algorithm is extremely flexible but it will require serious work for your parameters. I will guide you .  的本地化字符串。
        /// </summary>
        public static string lblTutorialMessageStrategy {
            get {
                return ResourceManager.GetString("lblTutorialMessageStrategy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似  On the next step, you will have to setup you pairs\' settings. Most brokers use suffixes or prefixes in their symbols. If for example you are working with &apos;EURUSD&apos; and your broker use &apos;EURUSD.fx&apos;, you have to configure the settings of the robot with its suffix in YOUR LANGUAGE :xxx_symbol = EURUSD.fx; preferred pairs = EURO, EURO.xxx; replace words = [-EXEE,EURO] preferred pairs  的本地化字符串。
        /// </summary>
        public static string lblTutorialMessageStrategy2 {
            get {
                return ResourceManager.GetString("lblTutorialMessageStrategy2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似  Now you’ll need to connect Botty to your Telegram account(s). Please select a mode to login indowsCredentialManagerLogin. Don’t worries, all your data is save on Google secure cloud.  的本地化字符串。
        /// </summary>
        public static string lblTutorialMessageTelegramLogin {
            get {
                return ResourceManager.GetString("lblTutorialMessageTelegramLogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似  Every trade that will be added to Botty will be sent to MetaTrader. I can&apos;t send pending and stop orders for some reasons but i will send only market orders.  的本地化字符串。
        /// </summary>
        public static string lblTutorialMetatraderMessage {
            get {
                return ResourceManager.GetString("lblTutorialMetatraderMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Unable to calculate the pips for the TPs, the percentage does not exist, SL is not set (&lt;b&gt;Pips = 0&lt;/b&gt;)  的本地化字符串。
        /// </summary>
        public static string lblUnableToCalculateThePipsOrTheLots {
            get {
                return ResourceManager.GetString("lblUnableToCalculateThePipsOrTheLots", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Error, Unable to find the value of the symbol. It&apos;s not setup in the broker mt4 server. Please contact you broker.  的本地化字符串。
        /// </summary>
        public static string lblUnableToFindTheValueOfTheSymbol {
            get {
                return ResourceManager.GetString("lblUnableToFindTheValueOfTheSymbol", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Unregistered  的本地化字符串。
        /// </summary>
        public static string lblUnregistered {
            get {
                return ResourceManager.GetString("lblUnregistered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Unregistered with success  的本地化字符串。
        /// </summary>
        public static string lblUnregisteredWithSuccess {
            get {
                return ResourceManager.GetString("lblUnregisteredWithSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 User name  的本地化字符串。
        /// </summary>
        public static string lblUserName {
            get {
                return ResourceManager.GetString("lblUserName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 User with smart entry  的本地化字符串。
        /// </summary>
        public static string lblUserWithSmartEntry {
            get {
                return ResourceManager.GetString("lblUserWithSmartEntry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 User with smart pips  的本地化字符串。
        /// </summary>
        public static string lblUserWithSmartPips {
            get {
                return ResourceManager.GetString("lblUserWithSmartPips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 User with smart secure  的本地化字符串。
        /// </summary>
        public static string lblUserWithSmartSecure {
            get {
                return ResourceManager.GetString("lblUserWithSmartSecure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 User with smart TP  的本地化字符串。
        /// </summary>
        public static string lblUserWithSmartTP {
            get {
                return ResourceManager.GetString("lblUserWithSmartTP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Use Unique BreakEven  的本地化字符串。
        /// </summary>
        public static string lblUseUniqueBreakEven {
            get {
                return ResourceManager.GetString("lblUseUniqueBreakEven", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Use when TP is hit  的本地化字符串。
        /// </summary>
        public static string lblUseWhenTpIsHit {
            get {
                return ResourceManager.GetString("lblUseWhenTpIsHit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Values are not case sensitive.  的本地化字符串。
        /// </summary>
        public static string lblValuesAreNotCaseSensitive {
            get {
                return ResourceManager.GetString("lblValuesAreNotCaseSensitive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Verification Code  的本地化字符串。
        /// </summary>
        public static string lblVerificationCode {
            get {
                return ResourceManager.GetString("lblVerificationCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Visit website  的本地化字符串。
        /// </summary>
        public static string lblVisitWebsite {
            get {
                return ResourceManager.GetString("lblVisitWebsite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Volume  的本地化字符串。
        /// </summary>
        public static string lblVolume {
            get {
                return ResourceManager.GetString("lblVolume", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Warning  的本地化字符串。
        /// </summary>
        public static string lblWarning {
            get {
                return ResourceManager.GetString("lblWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Make sure the pairs symbol settings are correct. A wrong settings will damage your trading.  Do you use a broker that use different pairs&apos; symbols than the MetaTrader reference Symbols?  的本地化字符串。
        /// </summary>
        public static string lblWarningOtherBroker {
            get {
                return ResourceManager.GetString("lblWarningOtherBroker", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Risky part: Setting them to enable could create an overload of trades.  的本地化字符串。
        /// </summary>
        public static string lblWarningRiskySection {
            get {
                return ResourceManager.GetString("lblWarningRiskySection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 With these parameters, if the signal triggers a total of 3 trades will be launched based on the 3 TP.  的本地化字符串。
        /// </summary>
        public static string lblWarningWithTheseParametersXtradesWillBeLaunched {
            get {
                return ResourceManager.GetString("lblWarningWithTheseParametersXtradesWillBeLaunched", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Website  的本地化字符串。
        /// </summary>
        public static string lblWebsite {
            get {
                return ResourceManager.GetString("lblWebsite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 We have sent you a message with an activation code.  的本地化字符串。
        /// </summary>
        public static string lblWeHaveSentYouMessageWithActivationCode {
            get {
                return ResourceManager.GetString("lblWeHaveSentYouMessageWithActivationCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Welcome to Botty!  的本地化字符串。
        /// </summary>
        public static string lblWelcomeMessage {
            get {
                return ResourceManager.GetString("lblWelcomeMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 With  的本地化字符串。
        /// </summary>
        public static string lblWith {
            get {
                return ResourceManager.GetString("lblWith", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 You can&apos;t enabled this settings with balance empty.  的本地化字符串。
        /// </summary>
        public static string lblYouCantEnabledThisSettingsWithBalanceEmpty {
            get {
                return ResourceManager.GetString("lblYouCantEnabledThisSettingsWithBalanceEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 You have disabled this actionType for this pair  的本地化字符串。
        /// </summary>
        public static string lblYouHaveDisabledThisactionTypeForThisPair {
            get {
                return ResourceManager.GetString("lblYouHaveDisabledThisactionTypeForThisPair", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 You have no license yet. You need a license key to use the application. If you not register to continue you will be running the 30 days trial mode.  的本地化字符串。
        /// </summary>
        public static string lblYouHaveNoLicenseYet {
            get {
                return ResourceManager.GetString("lblYouHaveNoLicenseYet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 You have to enable a TP.  的本地化字符串。
        /// </summary>
        public static string lblYouHaveToEnableATP {
            get {
                return ResourceManager.GetString("lblYouHaveToEnableATP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Your account wallet is empty. Please approvisionning your sub account   的本地化字符串。
        /// </summary>
        public static string lblYourAccountWalletIsEmpty {
            get {
                return ResourceManager.GetString("lblYourAccountWalletIsEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Your Telegram account is not connected.  的本地化字符串。
        /// </summary>
        public static string lblYourTelegramAccountIsNotConnected {
            get {
                return ResourceManager.GetString("lblYourTelegramAccountIsNotConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Your trading account is not connected.  的本地化字符串。
        /// </summary>
        public static string lblYourTradingAccountIsNotConnected {
            get {
                return ResourceManager.GetString("lblYourTradingAccountIsNotConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Connecting Botty and MetaTrader  的本地化字符串。
        /// </summary>
        public static string loadConnectionBottyToMetatrader {
            get {
                return ResourceManager.GetString("loadConnectionBottyToMetatrader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Wait for server generation of telegram bot  的本地化字符串。
        /// </summary>
        public static string loadGenerationAlias {
            get {
                return ResourceManager.GetString("loadGenerationAlias", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 MtApi not installed. Downloading..  的本地化字符串。
        /// </summary>
        public static string loadMtApiNotInstalled {
            get {
                return ResourceManager.GetString("loadMtApiNotInstalled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Verify and reconnect MT 4/5  的本地化字符串。
        /// </summary>
        public static string loadReconnectingMtApi {
            get {
                return ResourceManager.GetString("loadReconnectingMtApi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Transfert MetaTrader settings  的本地化字符串。
        /// </summary>
        public static string loadSettingsIntoMetatrader {
            get {
                return ResourceManager.GetString("loadSettingsIntoMetatrader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Showing all pairs into MT4..  的本地化字符串。
        /// </summary>
        public static string loadShowAllPairIntoMetatrader {
            get {
                return ResourceManager.GetString("loadShowAllPairIntoMetatrader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Starting  的本地化字符串。
        /// </summary>
        public static string loadStarting {
            get {
                return ResourceManager.GetString("loadStarting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Starting MetaTrader  的本地化字符串。
        /// </summary>
        public static string loadStartingMetatrader {
            get {
                return ResourceManager.GetString("loadStartingMetatrader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Processing...  的本地化字符串。
        /// </summary>
        public static string mnuProcessing {
            get {
                return ResourceManager.GetString("mnuProcessing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 All field must be fill!  的本地化字符串。
        /// </summary>
        public static string msgAllFieldMustBeFill {
            get {
                return ResourceManager.GetString("msgAllFieldMustBeFill", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Are you experiencing issues with the Connection ? Try a legacy connection.  的本地化字符串。
        /// </summary>
        public static string msgAreYouExperiencingIssuesWithTheConnectionTryLegacy {
            get {
                return ResourceManager.GetString("msgAreYouExperiencingIssuesWithTheConnectionTryLegacy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Are you sure you want to exit? This will also stop Metatrader if you have one open.  的本地化字符串。
        /// </summary>
        public static string msgAreYouSureYouWantToExitBotty {
            get {
                return ResourceManager.GetString("msgAreYouSureYouWantToExitBotty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Botty will clear running trades to avoid errors  的本地化字符串。
        /// </summary>
        public static string MsgBottyWillClearRunningTrade {
            get {
                return ResourceManager.GetString("MsgBottyWillClearRunningTrade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Changes will only be applied after an application restart.  的本地化字符串。
        /// </summary>
        public static string msgChangesWillOnlyBeAppliedAfterAnApplicationRestart {
            get {
                return ResourceManager.GetString("msgChangesWillOnlyBeAppliedAfterAnApplicationRestart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 An error occurred, please check your parameters and your connection.  的本地化字符串。
        /// </summary>
        public static string msgCommonError {
            get {
                return ResourceManager.GetString("msgCommonError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Some of Custom Schedules are not setted correctly . Please select at least the start hour or the end hour which is incorrect..  的本地化字符串。
        /// </summary>
        public static string msgCustomSchedulesAreIncorect {
            get {
                return ResourceManager.GetString("msgCustomSchedulesAreIncorect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 This Trade has been postponed.. because it is duplicated and duplication is actived. Please setup your preference in the Application settings : protect from duplicate trade..  的本地化字符串。
        /// </summary>
        public static string msgDuplicateTradeMessage {
            get {
                return ResourceManager.GetString("msgDuplicateTradeMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Filling type is disabled to avoid too much some brokers errors.  的本地化字符串。
        /// </summary>
        public static string msgFillingDisabled {
            get {
                return ResourceManager.GetString("msgFillingDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Activate this setting will close all trades in loss when TP is hit. This work like the SL are moved when a TP is hit. So when a TP is hit other trades with SL will be closed. It doesn&apos;t work with trade without SL..  的本地化字符串。
        /// </summary>
        public static string msgHelpSmartClose {
            get {
                return ResourceManager.GetString("msgHelpSmartClose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似  Close all trades when the last TP of a signal is achieved. In case of SmartSecure, close all trade that have SL when the first TP id hit. For example is you are handling ten trades with different TPs and SLs in different trading account you can only activate the SmartSecure mode on a unique account and on the unique Trade. Even if the TP hit come from trade A in Metatrader Account A, if the SmartModify is activate in Metatrader Account B, the two others trades will be close. This setting will prevent you to continue your trading in particular during the execution of your trade.  的本地化字符串。
        /// </summary>
        public static string msgHelpSmartCloseAll {
            get {
                return ResourceManager.GetString("msgHelpSmartCloseAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Adjust TP and SL using the message TP/SL of your channels and the Brokers spread..  的本地化字符串。
        /// </summary>
        public static string msgHelpSmartPips {
            get {
                return ResourceManager.GetString("msgHelpSmartPips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Duplicate the lot configured TP to ensure the hit of the first TP. It work with SmartClose to close all trade when the first TP is hit..  的本地化字符串。
        /// </summary>
        public static string msgHelpSmartSecure {
            get {
                return ResourceManager.GetString("msgHelpSmartSecure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Modify the SL of a trade when the Admin of the Telegram channel notifies you of a TP hit. Activate this setting only if the Admin of your telegram channel send these messages.  的本地化字符串。
        /// </summary>
        public static string msgHelpSmartTPMultiple {
            get {
                return ResourceManager.GetString("msgHelpSmartTPMultiple", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Modify TP only when a normal tp is hit. The Admin telegram channel notified you. If he doesn&apos;t notify you, open your account Telegram configuration and activate the notification for message.  的本地化字符串。
        /// </summary>
        public static string msgHelpSmartTPUnique {
            get {
                return ResourceManager.GetString("msgHelpSmartTPUnique", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Invalid Email format  的本地化字符串。
        /// </summary>
        public static string msgInvalidEmailformat {
            get {
                return ResourceManager.GetString("msgInvalidEmailformat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 You have enabled legacy!  的本地化字符串。
        /// </summary>
        public static string msgLegacyEnabled {
            get {
                return ResourceManager.GetString("msgLegacyEnabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Please setup your telgram2fa in the Botty settings so I can check if everything go fine! Thank you.  的本地化字符串。
        /// </summary>
        public static string msgQRCodeInfo {
            get {
                return ResourceManager.GetString("msgQRCodeInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Trade blocked. Can&apos;t place pending orders.  的本地化字符串。
        /// </summary>
        public static string msgTradeBlock {
            get {
                return ResourceManager.GetString("msgTradeBlock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Pending order disabled  的本地化字符串。
        /// </summary>
        public static string msgTradeDisabled {
            get {
                return ResourceManager.GetString("msgTradeDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Impossible to detect a volume. Please see the help.  的本地化字符串。
        /// </summary>
        public static string msgVolumeIncorrect {
            get {
                return ResourceManager.GetString("msgVolumeIncorrect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Your application Error report was sent to us! Thank you.  的本地化字符串。
        /// </summary>
        public static string msgYourApplicationErrorReportWasSentToUsThankYou {
            get {
                return ResourceManager.GetString("msgYourApplicationErrorReportWasSentToUsThankYou", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Telegram bot cannot be found. You can use this very simple solution to start with Smart Botty within seconds. Click 1) For your first use only  2) and next generate the telegram Bot to create  your unique Bot for Telegram. Next, click  the link or send /Start to the new generated Bot to connect the Bot to MetaTrader.  的本地化字符串。
        /// </summary>
        public static string TelegramBotCannotBeFound {
            get {
                return ResourceManager.GetString("TelegramBotCannotBeFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Enforce minimun lot  的本地化字符串。
        /// </summary>
        public static string tutoenforceMinimunLot {
            get {
                return ResourceManager.GetString("tutoenforceMinimunLot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 A new version is available. Do you want to update?  的本地化字符串。
        /// </summary>
        public static string UpdateMessage {
            get {
                return ResourceManager.GetString("UpdateMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Update  的本地化字符串。
        /// </summary>
        public static string UpdateTitle {
            get {
                return ResourceManager.GetString("UpdateTitle", resourceCulture);
            }
        }
        
        public static string lblTrendFilter {
            get {
                return ResourceManager.GetString("lblTrendFilter", resourceCulture);
            }
        }

        public static string lblTrendFilterAdxLevel {
            get {
                return ResourceManager.GetString("lblTrendFilterAdxLevel", resourceCulture);
            }
        }

        public static string lblTrendFilterAccepted {
            get {
                return ResourceManager.GetString("lblTrendFilterAccepted", resourceCulture);
            }
        }

        public static string lblTrendFilterRejected {
            get {
                return ResourceManager.GetString("lblTrendFilterRejected", resourceCulture);
            }
        }

        public static string lblTrendFilterUnavailable {
            get {
                return ResourceManager.GetString("lblTrendFilterUnavailable", resourceCulture);
            }
        }

        public static string butHelpTrendFilter {
            get {
                return ResourceManager.GetString("butHelpTrendFilter", resourceCulture);
            }
        }

        public static string lblTrendFilterModeBoth {
            get {
                return ResourceManager.GetString("lblTrendFilterModeBoth", resourceCulture);
            }
        }

        public static string lblTrendFilterModeAdx {
            get {
                return ResourceManager.GetString("lblTrendFilterModeAdx", resourceCulture);
            }
        }

        public static string lblTrendFilterModeMacd {
            get {
                return ResourceManager.GetString("lblTrendFilterModeMacd", resourceCulture);
            }
        }

        public static string lblTrendFilterTypeMt {
            get {
                return ResourceManager.GetString("lblTrendFilterTypeMt", resourceCulture);
            }
        }

        public static string lblTrendFilterTypeTv {
            get {
                return ResourceManager.GetString("lblTrendFilterTypeTv", resourceCulture);
            }
        }

        public static string lblTrendFilterCondCross {
            get {
                return ResourceManager.GetString("lblTrendFilterCondCross", resourceCulture);
            }
        }

        public static string lblTrendFilterCondZero {
            get {
                return ResourceManager.GetString("lblTrendFilterCondZero", resourceCulture);
            }
        }

        public static string lblTrendFilterCondBoth {
            get {
                return ResourceManager.GetString("lblTrendFilterCondBoth", resourceCulture);
            }
        }

        public static string lblTrendFilterCondHist {
            get {
                return ResourceManager.GetString("lblTrendFilterCondHist", resourceCulture);
            }
        }

        public static string lblTrendFilterNoDataSkip {
            get {
                return ResourceManager.GetString("lblTrendFilterNoDataSkip", resourceCulture);
            }
        }

        public static string lblTrendFilterNoDataCopy {
            get {
                return ResourceManager.GetString("lblTrendFilterNoDataCopy", resourceCulture);
            }
        }

        public static string lblTrendFilterIndicators {
            get {
                return ResourceManager.GetString("lblTrendFilterIndicators", resourceCulture);
            }
        }

        public static string lblTrendFilterTimeframe {
            get {
                return ResourceManager.GetString("lblTrendFilterTimeframe", resourceCulture);
            }
        }

        public static string lblTrendFilterAdxPeriodLevel {
            get {
                return ResourceManager.GetString("lblTrendFilterAdxPeriodLevel", resourceCulture);
            }
        }

        public static string lblTrendFilterRequireDi {
            get {
                return ResourceManager.GetString("lblTrendFilterRequireDi", resourceCulture);
            }
        }

        public static string lblTrendFilterMacd {
            get {
                return ResourceManager.GetString("lblTrendFilterMacd", resourceCulture);
            }
        }

        public static string lblTrendFilterMacdType {
            get {
                return ResourceManager.GetString("lblTrendFilterMacdType", resourceCulture);
            }
        }

        public static string lblTrendFilterMacdCondition {
            get {
                return ResourceManager.GetString("lblTrendFilterMacdCondition", resourceCulture);
            }
        }

        public static string lblTrendFilterPending {
            get {
                return ResourceManager.GetString("lblTrendFilterPending", resourceCulture);
            }
        }

        public static string lblTrendFilterNoData {
            get {
                return ResourceManager.GetString("lblTrendFilterNoData", resourceCulture);
            }
        }

        public static string lblTrendFilterTestedNote {
            get {
                return ResourceManager.GetString("lblTrendFilterTestedNote", resourceCulture);
            }
        }

        public static string lblTrendFilterNoDataCopied {
            get {
                return ResourceManager.GetString("lblTrendFilterNoDataCopied", resourceCulture);
            }
        }

        public static string lblChannelDefaultSymbol {
            get {
                return ResourceManager.GetString("lblChannelDefaultSymbol", resourceCulture);
            }
        }

        public static string lblChannelDefaultSymbolHint {
            get {
                return ResourceManager.GetString("lblChannelDefaultSymbolHint", resourceCulture);
            }
        }
    

        /// <summary>
        ///   查找类似 WellaVo 的本地化字符串。
        /// </summary>
        public static string TitleDefault {
            get {
                return ResourceManager.GetString("TitleDefault", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 No 的本地化字符串。
        /// </summary>
        public static string gbNoRed {
            get {
                return ResourceManager.GetString("gbNoRed", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Smart strategy 的本地化字符串。
        /// </summary>
        public static string gbSmartIxtario {
            get {
                return ResourceManager.GetString("gbSmartIxtario", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Yes 的本地化字符串。
        /// </summary>
        public static string gbYes {
            get {
                return ResourceManager.GetString("gbYes", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 TP:  的本地化字符串。
        /// </summary>
        public static string lblARRAYTP {
            get {
                return ResourceManager.GetString("lblARRAYTP", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Activate your licence after the trial 的本地化字符串。
        /// </summary>
        public static string lblActivateAfterTry {
            get {
                return ResourceManager.GetString("lblActivateAfterTry", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 All 的本地化字符串。
        /// </summary>
        public static string lblAll {
            get {
                return ResourceManager.GetString("lblAll", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Amount:  的本地化字符串。
        /// </summary>
        public static string lblAmmount {
            get {
                return ResourceManager.GetString("lblAmmount", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Bot busy 的本地化字符串。
        /// </summary>
        public static string lblBotBusy {
            get {
                return ResourceManager.GetString("lblBotBusy", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Application version:  的本地化字符串。
        /// </summary>
        public static string lblBottyInformation {
            get {
                return ResourceManager.GetString("lblBottyInformation", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Breakeven verified at 的本地化字符串。
        /// </summary>
        public static string lblBreakevenVerifiedat {
            get {
                return ResourceManager.GetString("lblBreakevenVerifiedat", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Breakeven modified at 的本地化字符串。
        /// </summary>
        public static string lblBreakevenmodifiedAt {
            get {
                return ResourceManager.GetString("lblBreakevenmodifiedAt", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Date 的本地化字符串。
        /// </summary>
        public static string lblDate {
            get {
                return ResourceManager.GetString("lblDate", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 % of entry 的本地化字符串。
        /// </summary>
        public static string lblEntryPercent {
            get {
                return ResourceManager.GetString("lblEntryPercent", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Entries sent simultaneously ({0}) 的本地化字符串。
        /// </summary>
        public static string lblEntrySendSimultaneously {
            get {
                return ResourceManager.GetString("lblEntrySendSimultaneously", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Error while notifying the bot: 的本地化字符串。
        /// </summary>
        public static string lblErrorMessageBotNotify {
            get {
                return ResourceManager.GetString("lblErrorMessageBotNotify", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Error: the previous symbol value is not set 的本地化字符串。
        /// </summary>
        public static string lblErrorPreviousSymbolValueNotSet {
            get {
                return ResourceManager.GetString("lblErrorPreviousSymbolValueNotSet", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Modifying the SL is not allowed 的本地化字符串。
        /// </summary>
        public static string lblForbidenModifySL {
            get {
                return ResourceManager.GetString("lblForbidenModifySL", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Modifying the TP is not allowed 的本地化字符串。
        /// </summary>
        public static string lblForbidenModifyTP {
            get {
                return ResourceManager.GetString("lblForbidenModifyTP", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Got it 的本地化字符串。
        /// </summary>
        public static string lblGotIt {
            get {
                return ResourceManager.GetString("lblGotIt", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Information: Smart launch is enabled, the risk is split over the TPs 的本地化字符串。
        /// </summary>
        public static string lblInformationSmartLaunchIsEnabledRiskSplittedOnTP {
            get {
                return ResourceManager.GetString("lblInformationSmartLaunchIsEnabledRiskSplittedOnTP", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 The trade is already at breakeven: {0} 的本地化字符串。
        /// </summary>
        public static string lblIsAlreadyBE {
            get {
                return ResourceManager.GetString("lblIsAlreadyBE", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 The application will restart to change the language. 的本地化字符串。
        /// </summary>
        public static string lblIxtarioWillRebootToChangeTheLanguage {
            get {
                return ResourceManager.GetString("lblIxtarioWillRebootToChangeTheLanguage", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 The license has been registered 的本地化字符串。
        /// </summary>
        public static string lblLicenseHasBeenRegistered {
            get {
                return ResourceManager.GetString("lblLicenseHasBeenRegistered", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 lots 的本地化字符串。
        /// </summary>
        public static string lblLots {
            get {
                return ResourceManager.GetString("lblLots", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 MetaTrader not found 的本地化字符串。
        /// </summary>
        public static string lblMTNotFounded {
            get {
                return ResourceManager.GetString("lblMTNotFounded", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Message found for the trade: 的本地化字符串。
        /// </summary>
        public static string lblMessageFoundForTrade {
            get {
                return ResourceManager.GetString("lblMessageFoundForTrade", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似  (the trade is processed) 的本地化字符串。
        /// </summary>
        public static string lblMessageFoundForTradeNotice {
            get {
                return ResourceManager.GetString("lblMessageFoundForTradeNotice", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Message not found in the trade booking: {0} 的本地化字符串。
        /// </summary>
        public static string lblMessageNotFoundedInTradeBooking {
            get {
                return ResourceManager.GetString("lblMessageNotFoundedInTradeBooking", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Message sent 的本地化字符串。
        /// </summary>
        public static string lblMessageSentToIxtario {
            get {
                return ResourceManager.GetString("lblMessageSentToIxtario", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Metatrader is not conencted, please connect the Botty to your MT4  的本地化字符串。
        /// </summary>
        public static string lblMetaTraderIsNotconnectedPleaseConnectTheBottyToMT4 {
            get {
                return ResourceManager.GetString("lblMetatraderIsNotconnectedPleaseConnectTheBottyToMT4", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 No edition selected 的本地化字符串。
        /// </summary>
        public static string lblNoEditionSelected {
            get {
                return ResourceManager.GetString("lblNoEditionSelected", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Override SL with pips applied 的本地化字符串。
        /// </summary>
        public static string lblOverrideSLPipsApplied {
            get {
                return ResourceManager.GetString("lblOverrideSLPipsApplied", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Override TP with pips applied 的本地化字符串。
        /// </summary>
        public static string lblOverrideTPPipsApplied {
            get {
                return ResourceManager.GetString("lblOverrideTPPipsApplied", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 partial 的本地化字符串。
        /// </summary>
        public static string lblPartial {
            get {
                return ResourceManager.GetString("lblPartial", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 A pending order is not possible, the action type was changed to a regular order. 的本地化字符串。
        /// </summary>
        public static string lblPendingOrderIsNotPossibleActionTypeChangedToRegularOrder {
            get {
                return ResourceManager.GetString("lblPendingOrderIsNotPossibleActionTypeChangedToRegularOrder", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 pips 的本地化字符串。
        /// </summary>
        public static string lblPips {
            get {
                return ResourceManager.GetString("lblPips", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 pips applied to 的本地化字符串。
        /// </summary>
        public static string lblPipsAppliedTo {
            get {
                return ResourceManager.GetString("lblPipsAppliedTo", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 pips or the lots 的本地化字符串。
        /// </summary>
        public static string lblPipsOrTheLots {
            get {
                return ResourceManager.GetString("lblPipsOrTheLots", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Message received: {0} 的本地化字符串。
        /// </summary>
        public static string lblReceiveMessage {
            get {
                return ResourceManager.GetString("lblReceiveMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Message received: close trade 的本地化字符串。
        /// </summary>
        public static string lblReceiveMessageCloseTrade {
            get {
                return ResourceManager.GetString("lblReceiveMessageCloseTrade", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Reconnecting MetaTrader 的本地化字符串。
        /// </summary>
        public static string lblReconnectingMetaTrader {
            get {
                return ResourceManager.GetString("lblReconnectingMetaTrader", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Please restart the application to continue. 的本地化字符串。
        /// </summary>
        public static string lblRestartIxtarioToContinue {
            get {
                return ResourceManager.GetString("lblRestartIxtarioToContinue", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Trade number message sent: {0} 的本地化字符串。
        /// </summary>
        public static string lblSendMessageTradeNumberMessage {
            get {
                return ResourceManager.GetString("lblSendMessageTradeNumberMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Since the current price is greater than the limit price, the buy limit is sent at market price. 的本地化字符串。
        /// </summary>
        public static string lblSinceTheCurrentPriceIsGreaterThanTheLimitPriceOnBuyLimit {
            get {
                return ResourceManager.GetString("lblSinceTheCurrentPriceIsGreaterThanTheLimitPriceOnBuyLimit", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Since the current price is greater than the limit price, the sell limit is sent at market price. 的本地化字符串。
        /// </summary>
        public static string lblSinceTheCurrentPriceIsGreaterThanTheLimitPriceOnSellLimit {
            get {
                return ResourceManager.GetString("lblSinceTheCurrentPriceIsGreaterThanTheLimitPriceOnSellLimit", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Since the current price is smaller than the limit price, the buy limit is sent at market price. 的本地化字符串。
        /// </summary>
        public static string lblSinceTheCurrentPriceIsSmallerThanTheLimitPriceOnBuyLimit {
            get {
                return ResourceManager.GetString("lblSinceTheCurrentPriceIsSmallerThanTheLimitPriceOnBuyLimit", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Since the current price is smaller than the limit price, the sell limit is sent at market price. 的本地化字符串。
        /// </summary>
        public static string lblSinceTheCurrentPriceIsSmallerThanTheLimitPriceOnSellLimit {
            get {
                return ResourceManager.GetString("lblSinceTheCurrentPriceIsSmallerThanTheLimitPriceOnSellLimit", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似  to  的本地化字符串。
        /// </summary>
        public static string lblSlTo {
            get {
                return ResourceManager.GetString("lblSlTo", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Start of the process 的本地化字符串。
        /// </summary>
        public static string lblStartProcess {
            get {
                return ResourceManager.GetString("lblStartProcess", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Start of the test trade 的本地化字符串。
        /// </summary>
        public static string lblStartTestTrade {
            get {
                return ResourceManager.GetString("lblStartTestTrade", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Stop loss limiter: SL from  的本地化字符串。
        /// </summary>
        public static string lblStopLossLimiterSlFrom {
            get {
                return ResourceManager.GetString("lblStopLossLimiterSlFrom", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 TP1 的本地化字符串。
        /// </summary>
        public static string lblTP1 {
            get {
                return ResourceManager.GetString("lblTP1", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Taking of  的本地化字符串。
        /// </summary>
        public static string lblTakingOf {
            get {
                return ResourceManager.GetString("lblTakingOf", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 The license expired on {0} 的本地化字符串。
        /// </summary>
        public static string lblTheLicenseIsExpiried {
            get {
                return ResourceManager.GetString("lblTheLicenseIsExpiried", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 TP1 test 的本地化字符串。
        /// </summary>
        public static string lblTp1Test {
            get {
                return ResourceManager.GetString("lblTp1Test", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Trade money management applied: 的本地化字符串。
        /// </summary>
        public static string lblTradeMonneyManageApplied {
            get {
                return ResourceManager.GetString("lblTradeMonneyManageApplied", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Try to enter a SL or TP close to the actual price of the symbol 的本地化字符串。
        /// </summary>
        public static string lblTryToEnteraSLorTPCloseToTheActualPriceOfTheSymbol {
            get {
                return ResourceManager.GetString("lblTryToEnteraSLorTPCloseToTheActualPriceOfTheSymbol", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Value 的本地化字符串。
        /// </summary>
        public static string lblValue {
            get {
                return ResourceManager.GetString("lblValue", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 before 的本地化字符串。
        /// </summary>
        public static string lblfore {
            get {
                return ResourceManager.GetString("lblfore", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 % 的本地化字符串。
        /// </summary>
        public static string lblfranc2 {
            get {
                return ResourceManager.GetString("lblfranc2", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 pips 的本地化字符串。
        /// </summary>
        public static string lblpips {
            get {
                return ResourceManager.GetString("lblPips", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 the 的本地化字符串。
        /// </summary>
        public static string lblthe {
            get {
                return ResourceManager.GetString("lblthe", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Connecting to MetaTrader 的本地化字符串。
        /// </summary>
        public static string loadConnectionIxtarioToMetatrader {
            get {
                return ResourceManager.GetString("loadConnectionIxtarioToMetatrader", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 The premium rating of your license could not be read. 的本地化字符串。
        /// </summary>
        public static string msgBoxMessageLicenseRatingPremiumError {
            get {
                return ResourceManager.GetString("msgBoxMessageLicenseRatingPremiumError", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Premium error 的本地化字符串。
        /// </summary>
        public static string msgBoxTitleConvertingPremiumError {
            get {
                return ResourceManager.GetString("msgBoxTitleConvertingPremiumError", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Buy 的本地化字符串。
        /// </summary>
        public static string msgOrderTypeBuy {
            get {
                return ResourceManager.GetString("msgOrderTypeBuy", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Buy limit 的本地化字符串。
        /// </summary>
        public static string msgOrderTypeBuyLimit {
            get {
                return ResourceManager.GetString("msgOrderTypeBuyLimit", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Buy stop 的本地化字符串。
        /// </summary>
        public static string msgOrderTypeBuyStop {
            get {
                return ResourceManager.GetString("msgOrderTypeBuyStop", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Sell 的本地化字符串。
        /// </summary>
        public static string msgOrderTypeSell {
            get {
                return ResourceManager.GetString("msgOrderTypeSell", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Sell limit 的本地化字符串。
        /// </summary>
        public static string msgOrderTypeSellLimit {
            get {
                return ResourceManager.GetString("msgOrderTypeSellLimit", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Sell stop 的本地化字符串。
        /// </summary>
        public static string msgOrderTypeSellStop {
            get {
                return ResourceManager.GetString("msgOrderTypeSellStop", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 The license or the email is invalid 的本地化字符串。
        /// </summary>
        public static string msg_LicenseOrEmailInvalid {
            get {
                return ResourceManager.GetString("msg_LicenseOrEmailInvalid", resourceCulture);
            }
        }
    

        /// <summary>
        ///   查找类似 TP1: 的本地化字符串。
        /// </summary>
        public static string lblTPTitle {
            get {
                return ResourceManager.GetString("lblTPTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 TP2: 的本地化字符串。
        /// </summary>
        public static string lblTP2Title {
            get {
                return ResourceManager.GetString("lblTP2Title", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 TP3: 的本地化字符串。
        /// </summary>
        public static string lblTP3Title {
            get {
                return ResourceManager.GetString("lblTP3Title", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 {0} {1} at {2} SL {3} {4} 的本地化字符串。
        /// </summary>
        public static string lblMessageToSendTrade {
            get {
                return ResourceManager.GetString("lblMessageToSendTrade", resourceCulture);
            }
        }
    }
}

namespace Bot.Resources {
    /// <summary>
    ///   Classe de recurso fortemente tipado, para pesquisar texto localizado etc.
    /// </summary>
    // Esta classe foi gerada automaticamente pela classe StronglyTypedResourceBuilder
    // através de uma ferramenta como ResGen ou Visual Studio.
    // Para adicionar ou remover um associado, edite o arquivo .ResX e execute ResGen novamente
    // com a opção /str, ou recrie o projeto do VS.
    public partial class UIResources {

        /// <summary>
        ///   Consulta um valor localizado semelhante a (Fazer o fechamento TP qadno a posição for aberta).
        /// </summary>
        public static string lblTakeTpOpen {
            get {
                return ResourceManager.GetString("lblTakeTpOpen", eo);
            }
        }
        
        /// <summary>
        ///   Consulta um valor localizado semelhante a O fechamento TP durante o período de controle não está ativo em decorrência de estar desabilitado.
        /// </summary>
        public static string lblTakeTpOpenIsDisabled {
            get {
                return ResourceManager.GetString("lblTakeTpOpenIsDisabled", eo);
            }
        }
        
        /// <summary>
        ///   Consulta um valor localizado semelhante a Seguir o sinal do trader.
        /// </summary>
        public static string lblTakeTradeByTraderName {
            get {
                return ResourceManager.GetString("lblTakeTradeByTraderName", eo);
            }
        }
        
        /// <summary>
        ///   Consulta um valor localizado semelhante a Alvo de lucro \r\nao toque.
        /// </summary>
        public static string lblTargetInGainTouch {
            get {
                return ResourceManager.GetString("lblTargetInGainTouch", eo);
            }
        }
        
        /// <summary>
        ///   Consulta um valor localizado semelhante a Alvo de lucro\r\ntanto para a perda.
        /// </summary>
        public static string lblTargetInLossTouch {
            get {
                return ResourceManager.GetString("lblTargetInLossTouch", eo);
            }
        }
        
        /// <summary>
        ///   Consulta um valor localizado semelhante a Integração com telegram.
        /// </summary>
        public static string lblTelegram {
            get {
                return ResourceManager.GetString("lblTelegram", eo);
            }
        }
        
        /// <summary>
        ///   Consulta um valor localizado semelhante a Cópia mensagens do chat - Clique aqui e veja como.
        /// </summary>
        public static string lblTelegramChatForwards {
            get {
                return ResourceManager.GetString("lblTelegramChatForwards", eo);
            }
        }
        
        /// <summary>
        ///   Consulta um valor localizado semelhante a A conexão com o telegram não está funcionando, valide os dados novamente.
        /// </summary>
        public static string lblTelegramIsNotConnected {
            get {
                return ResourceManager.GetString("lblTelegramIsNotConnected", eo);
            }
        }
        
        /// <summary>
        ///   Consulta um valor localizado semelhante a Login.
        /// </summary>
        public static string lblTelegramLogin {
            get {
                return ResourceManager.GetString("lblTelegramLogin", eo);
            }
        }
        
        /// <summary>
        ///   Consulta um valor localizado semelhante a Você precisa clicar em Configurações, caso tenha alterado algo.. ou clique no botão confirma abaixo.
        /// </summary>
        public static string lblTelegramSettings {
            get {
                return ResourceManager.GetString("lblTelegramSettings", eo);
            }
        }
        
        /// <summary>
        ///   Consulta um valor localizado semelhante a Senha de acesso adicional do telegram (Somente se utilizada).
        /// </summary>
        public static string lblTelegramTwoStepPassword {
            get {
                return ResourceManager.GetString("lblTelegramTwoStepPassword", eo);
            }
        }
        
        /// <summary>
        ///   Consulta um valor localizado semelhante a Politica de uso.
        /// </summary>
        public static string lblTermOfService {
            get {
                return ResourceManager.GetString("lblTermOfService", eo);
            }
        }
        
        /// <summary>
        ///   Consulta um valor localizado semelhante a Extrair texto da imagem.
        /// </summary>
        public static string lblTextFromImage {
            get {
                return ResourceManager.GetString("lblTextFromImage", eo);
            }
        }
        
        /// <summary>
        ///   Consulta um valor localizado semelhante a Este tipo de ação não funciona no Experts.
        /// </summary>
        public static string lblTheActionTypeDoesntWork {
            get {
                return ResourceManager.GetString("lblTheActionTypeDoesntWork", eo);
            }
        }
        
        /// <summary>
        ///   Consulta um valor localizado semelhante a A conexão com o telegram está OK.
        /// </summary>
        public static string lblTheConnectionWithTheTelegramBotIsOK {
            get {
                return ResourceManager.GetString("lblTheConnectionWithTheTelegramBotIsOK", eo);
            }
        }
    }
}

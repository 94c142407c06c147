// Stands in for TDLib's .NET binding (Telegram.Td.Api): a stand-in that holds one Telegram account in memory.
// These are the TDLib objects that TelegramWrapper uses, with the binding's shape: the abstract TDLib types
// are interfaces and each constructor is a sealed class with public properties.
namespace Telegram.Td.Api
{
    public interface BaseObject { }
    public interface Object : BaseObject { }
    public interface Function : BaseObject { }
    public interface Update : Object { }
    public interface AuthorizationState : Object { }
    public interface ChatList : Object { }
    public interface ChatMemberStatus : Object { }
    public interface ChatType : Object { }
    public interface FileType : Object { }
    public interface InlineKeyboardButtonType : Object { }
    public interface InputChatPhoto : Object { }
    public interface InputFile : Object { }
    public interface InputMessageContent : Object { }
    public interface MessageContent : Object { }
    public interface MessageReplyTo : Object { }
    public interface MessageSender : Object { }
    public interface MessageSendingState : Object { }
    public interface OptionValue : Object { }
    public interface ReplyMarkup : Object { }

    // Requests
    public sealed class SetLogVerbosityLevel : Function { public int NewVerbosityLevel { get; set; } public SetLogVerbosityLevel() { } public SetLogVerbosityLevel(int newVerbosityLevel) { NewVerbosityLevel = newVerbosityLevel; } }
    public sealed class SetTdlibParameters : Function
    {
        public string DatabaseDirectory { get; set; }
        public bool UseMessageDatabase { get; set; }
        public bool UseSecretChats { get; set; }
        public int ApiId { get; set; }
        public string ApiHash { get; set; }
        public string SystemLanguageCode { get; set; }
        public string DeviceModel { get; set; }
        public string SystemVersion { get; set; }
        public string ApplicationVersion { get; set; }
        public bool EnableStorageOptimizer { get; set; }
    }
    public sealed class SetAuthenticationPhoneNumber : Function { public string PhoneNumber { get; set; } }
    public sealed class CheckAuthenticationCode : Function { public string Code { get; set; } }
    public sealed class CheckAuthenticationPassword : Function { public string Password { get; set; } }
    public sealed class RegisterUser : Function { public string FirstName { get; set; } public string LastName { get; set; } }
    public sealed class LogOut : Function { }
    public sealed class SetOption : Function { public string Name { get; set; } public OptionValue Value { get; set; } }
    public sealed class GetChat : Function { public long ChatId { get; set; } }
    public sealed class OpenChat : Function { public long ChatId { get; set; } }
    public sealed class CloseChat : Function { public long ChatId { get; set; } }
    public sealed class LoadChats : Function { public ChatList ChatList { get; set; } public int Limit { get; set; } public LoadChats() { } public LoadChats(ChatList chatList, int limit) { ChatList = chatList; Limit = limit; } }
    public sealed class SearchPublicChat : Function { public string Username { get; set; } }
    public sealed class CheckChatInviteLink : Function { public string InviteLink { get; set; } }
    public sealed class GetBasicGroup : Function { public long BasicGroupId { get; set; } }
    public sealed class GetSupergroup : Function { public long SupergroupId { get; set; } }
    public sealed class GetSupergroupFullInfo : Function { public long SupergroupId { get; set; } public GetSupergroupFullInfo() { } public GetSupergroupFullInfo(long supergroupId) { SupergroupId = supergroupId; } }
    public sealed class CreateNewBasicGroupChat : Function { public long[] UserIds { get; set; } public string Title { get; set; } }
    public sealed class SetChatPhoto : Function { public long ChatId { get; set; } public InputChatPhoto Photo { get; set; } }
    public sealed class GetChatHistory : Function { public long ChatId { get; set; } public int Limit { get; set; } public bool OnlyLocal { get; set; } }
    public sealed class GetMessage : Function { public long ChatId { get; set; } public long MessageId { get; set; } public GetMessage() { } public GetMessage(long chatId, long messageId) { ChatId = chatId; MessageId = messageId; } }
    public sealed class SendMessage : Function { public long ChatId { get; set; } public MessageReplyTo ReplyTo { get; set; } public InputMessageContent InputMessageContent { get; set; } }
    public sealed class EditMessageText : Function { public long ChatId { get; set; } public long MessageId { get; set; } public InputMessageContent InputMessageContent { get; set; } }
    public sealed class DeleteMessages : Function { public long ChatId { get; set; } public long[] MessageIds { get; set; } public bool Revoke { get; set; } public DeleteMessages() { } public DeleteMessages(long chatId, long[] messageIds, bool revoke) { ChatId = chatId; MessageIds = messageIds; Revoke = revoke; } }
    public sealed class DownloadFile : Function { public int FileId { get; set; } public int Priority { get; set; } public bool Synchronous { get; set; } }
    public sealed class PreliminaryUploadFile : Function { public InputFile File { get; set; } public FileType FileType { get; set; } public int Priority { get; set; } }

    // Results and plain objects
    public sealed class Ok : Object { }
    public sealed class Error : Object { public int Code { get; set; } public string Message { get; set; } }
    public sealed class Chat : Object { public long Id { get; set; } public string Title { get; set; } public ChatType Type { get; set; } public ChatPhotoInfo Photo { get; set; } public ChatPosition[] Positions { get; set; } }
    public sealed class ChatPhotoInfo : Object { public File Small { get; set; } }
    public sealed class ChatPosition : Object { public ChatList List { get; set; } public long Order { get; set; } }
    public sealed class ChatInviteLinkInfo : Object { public long ChatId { get; set; } public string Title { get; set; } public ChatType Type { get; set; } public ChatPhotoInfo Photo { get; set; } }
    public sealed class BasicGroup : Object { public ChatMemberStatus Status { get; set; } }
    public sealed class Supergroup : Object { public ChatMemberStatus Status { get; set; } }
    public sealed class SupergroupFullInfo : Object { public int MemberCount { get; set; } }
    public sealed class File : Object { public int Id { get; set; } public LocalFile Local { get; set; } }
    public sealed class LocalFile : Object { public string Path { get; set; } }
    public sealed class Messages : Object { public int TotalCount { get; set; } public Message[] MessagesValue { get; set; } }
    public sealed class Message : Object
    {
        public long Id { get; set; }
        public long ChatId { get; set; }
        public MessageSender SenderId { get; set; }
        public MessageSendingState SendingState { get; set; }
        public int Date { get; set; }
        public int EditDate { get; set; }
        public MessageReplyTo ReplyTo { get; set; }
        public string AuthorSignature { get; set; } = "";
        public MessageContent Content { get; set; }
        public ReplyMarkup ReplyMarkup { get; set; }
    }
    public sealed class FormattedText : Object { public string Text { get; set; } }
    public sealed class Photo : Object { public PhotoSize[] Sizes { get; set; } }
    public sealed class PhotoSize : Object { public File Photo { get; set; } }
    public sealed class InlineKeyboardButton : Object { public string Text { get; set; } public InlineKeyboardButtonType Type { get; set; } }

    // Updates
    public sealed class UpdateAuthorizationState : Update { public AuthorizationState AuthorizationState { get; set; } }
    public sealed class UpdateHavePendingNotifications : Update { public bool HaveUnreceivedNotifications { get; set; } }
    public sealed class UpdateNewMessage : Update { public Message Message { get; set; } }
    public sealed class UpdateMessageSendSucceeded : Update { public Message Message { get; set; } public long OldMessageId { get; set; } }
    public sealed class UpdateMessageEdited : Update { public long ChatId { get; set; } public long MessageId { get; set; } public int EditDate { get; set; } public ReplyMarkup ReplyMarkup { get; set; } }
    public sealed class UpdateDeleteMessages : Update { public long ChatId { get; set; } public long[] MessageIds { get; set; } public bool IsPermanent { get; set; } }
    public sealed class UpdateMessageSendFailed : Update { public Message Message { get; set; } public Error Error { get; set; } }
    public sealed class UpdateChatPosition : Update { public long ChatId { get; set; } public ChatPosition Position { get; set; } }
    public sealed class UpdateNewChat : Update { public Chat Chat { get; set; } }
    public sealed class UpdateChatLastMessage : Update { public long ChatId { get; set; } public ChatPosition[] Positions { get; set; } }

    // Constructors of the abstract types
    public sealed class AuthorizationStateWaitTdlibParameters : AuthorizationState { }
    public sealed class AuthorizationStateWaitPhoneNumber : AuthorizationState { }
    public sealed class AuthorizationStateWaitCode : AuthorizationState { }
    public sealed class AuthorizationStateWaitRegistration : AuthorizationState { }
    public sealed class AuthorizationStateWaitPassword : AuthorizationState { }
    public sealed class AuthorizationStateReady : AuthorizationState { }
    public sealed class AuthorizationStateLoggingOut : AuthorizationState { }
    public sealed class AuthorizationStateClosing : AuthorizationState { }
    public sealed class AuthorizationStateClosed : AuthorizationState { }
    public sealed class ChatListMain : ChatList { }
    public sealed class ChatTypePrivate : ChatType { public long UserId { get; set; } }
    public sealed class ChatTypeBasicGroup : ChatType { public long BasicGroupId { get; set; } }
    public sealed class ChatTypeSupergroup : ChatType { public long SupergroupId { get; set; } public bool IsChannel { get; set; } }
    public sealed class ChatMemberStatusAdministrator : ChatMemberStatus { }
    public sealed class ChatMemberStatusCreator : ChatMemberStatus { public bool IsMember { get; set; } }
    public sealed class ChatMemberStatusMember : ChatMemberStatus { }
    public sealed class ChatMemberStatusRestricted : ChatMemberStatus { public bool IsMember { get; set; } }
    public sealed class MessageSenderChat : MessageSender { public long ChatId { get; set; } }
    public sealed class MessageSenderUser : MessageSender { public long UserId { get; set; } }
    public sealed class MessageSendingStatePending : MessageSendingState { }
    public sealed class MessageReplyToMessage : MessageReplyTo { public long ChatId { get; set; } public long MessageId { get; set; } public MessageReplyToMessage() { } public MessageReplyToMessage(long chatId, long messageId) { ChatId = chatId; MessageId = messageId; } }
    public sealed class ReplyMarkupInlineKeyboard : ReplyMarkup { public InlineKeyboardButton[][] Rows { get; set; } }
    public sealed class InlineKeyboardButtonTypeCallback : InlineKeyboardButtonType { public byte[] Data { get; set; } }
    public sealed class InputMessageText : InputMessageContent { public FormattedText Text { get; set; } public bool DisableWebPagePreview { get; set; } public bool ClearDraft { get; set; } }
    public sealed class InputFileLocal : InputFile { public string Path { get; set; } }
    public sealed class InputChatPhotoStatic : InputChatPhoto { public InputFile Photo { get; set; } }
    public sealed class FileTypePhoto : FileType { }
    public sealed class OptionValueBoolean : OptionValue { public bool Value { get; set; } public OptionValueBoolean() { } public OptionValueBoolean(bool value) { Value = value; } }

    // Message contents
    public sealed class MessageText : MessageContent { public FormattedText Text { get; set; } }
    public sealed class MessagePhoto : MessageContent { public Photo Photo { get; set; } public FormattedText Caption { get; set; } }
    public sealed class MessageAnimation : MessageContent { public FormattedText Caption { get; set; } }
    public sealed class MessageAudio : MessageContent { public FormattedText Caption { get; set; } }
    public sealed class MessageDocument : MessageContent { public FormattedText Caption { get; set; } }
    public sealed class MessageVideo : MessageContent { public FormattedText Caption { get; set; } }
    public sealed class MessageVoiceNote : MessageContent { public FormattedText Caption { get; set; } }
    public sealed class MessageAnimatedEmoji : MessageContent { }
    public sealed class MessageBasicGroupChatCreate : MessageContent { }
    public sealed class MessageBotWriteAccessAllowed : MessageContent { }
    public sealed class MessageCall : MessageContent { }
    public sealed class MessageChatAddMembers : MessageContent { }
    public sealed class MessageChatChangePhoto : MessageContent { }
    public sealed class MessageChatChangeTitle : MessageContent { }
    public sealed class MessageChatDeleteMember : MessageContent { }
    public sealed class MessageChatDeletePhoto : MessageContent { }
    public sealed class MessageChatJoinByLink : MessageContent { }
    public sealed class MessageChatJoinByRequest : MessageContent { }
    public sealed class MessageChatSetTheme : MessageContent { }
    public sealed class MessageChatSetMessageAutoDeleteTime : MessageContent { }
    public sealed class MessageChatShared : MessageContent { }
    public sealed class MessageChatUpgradeFrom : MessageContent { }
    public sealed class MessageChatUpgradeTo : MessageContent { }
    public sealed class MessageContact : MessageContent { }
    public sealed class MessageContactRegistered : MessageContent { }
    public sealed class MessageCustomServiceAction : MessageContent { }
    public sealed class MessageDice : MessageContent { }
    public sealed class MessageExpiredPhoto : MessageContent { }
    public sealed class MessageExpiredVideo : MessageContent { }
    public sealed class MessageForumTopicCreated : MessageContent { }
    public sealed class MessageForumTopicEdited : MessageContent { }
    public sealed class MessageForumTopicIsClosedToggled : MessageContent { }
    public sealed class MessageForumTopicIsHiddenToggled : MessageContent { }
    public sealed class MessageGame : MessageContent { }
    public sealed class MessageGameScore : MessageContent { }
    public sealed class MessageGiftedPremium : MessageContent { }
    public sealed class MessageInviteVideoChatParticipants : MessageContent { }
    public sealed class MessageInvoice : MessageContent { }
    public sealed class MessageLocation : MessageContent { }
    public sealed class MessagePassportDataReceived : MessageContent { }
    public sealed class MessagePassportDataSent : MessageContent { }
    public sealed class MessagePaymentSuccessful : MessageContent { }
    public sealed class MessagePaymentSuccessfulBot : MessageContent { }
    public sealed class MessagePinMessage : MessageContent { }
    public sealed class MessagePoll : MessageContent { }
    public sealed class MessageProximityAlertTriggered : MessageContent { }
    public sealed class MessageScreenshotTaken : MessageContent { }
    public sealed class MessageSticker : MessageContent { }
    public sealed class MessageSuggestProfilePhoto : MessageContent { }
    public sealed class MessageSupergroupChatCreate : MessageContent { }
    public sealed class MessageUnsupported : MessageContent { }
    public sealed class MessageUserShared : MessageContent { }
    public sealed class MessageVenue : MessageContent { }
    public sealed class MessageVideoChatEnded : MessageContent { }
    public sealed class MessageVideoChatScheduled : MessageContent { }
    public sealed class MessageVideoChatStarted : MessageContent { }
    public sealed class MessageVideoNote : MessageContent { }
    public sealed class MessageWebAppDataReceived : MessageContent { }
    public sealed class MessageWebAppDataSent : MessageContent { }
    public sealed class MessageWebsiteConnected : MessageContent { }
}

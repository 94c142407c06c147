// Stands in for TDLib's .NET binding (Telegram.Td): a stand-in that holds one Telegram account in memory.
// A Client is one session on that account (Client.Account). It walks the sign-in steps and answers every
// request itself, with the result or with an Error as TDLib would. Answers and updates are handed over on
// the thread pool, never on the caller's thread, updates first and then the answer, as TDLib orders them;
// updates reach the session's handler one after another in the order they happened.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telegram.Td.Api;

namespace Telegram.Td
{
    public interface ClientResultHandler
    {
        void OnResult(BaseObject @object);
    }

    public sealed class Client
    {
        /// <summary>
        /// The one account that every session signs in to. Tests may set its Code and Password, or
        /// replace it with a new one to start from an empty account.
        /// </summary>
        public static Account Account { get; set; } = new Account();

        /// <summary>The latest session; what happens from outside (a message from another user) is pushed to it.</summary>
        internal static Client Current { get; private set; }

        private readonly ClientResultHandler updateHandler;

        internal AuthorizationState State { get; private set; } = new AuthorizationStateWaitTdlibParameters();

        /// <summary>Chats this session has had an UpdateNewChat for; LoadChats sends the others.</summary>
        internal readonly HashSet<long> KnownChats = new HashSet<long>();

        private bool started;

        /// <summary>The delivery of the latest updates; the next ones follow it. Set under the account's lock.</summary>
        private Task delivering = Task.CompletedTask;

        private Client(ClientResultHandler updateHandler)
        {
            this.updateHandler = updateHandler;
        }

        public static Client Create(ClientResultHandler updateHandler)
        {
            var client = new Client(updateHandler);
            Current = client;
            return client;
        }

        /// <summary>Answers are handed over on the thread pool, so there is no receive loop to run here.</summary>
        public static void Run()
        {
        }

        public void Send(Function function, ClientResultHandler handler)
        {
            var account = Account;
            lock (account)
            {
                var updates = new List<BaseObject>();
                // As in TDLib, a new client starts, and tells its first authorization state, on its first request.
                if (!started)
                {
                    started = true;
                    updates.Add(new UpdateAuthorizationState { AuthorizationState = State });
                }
                BaseObject answer;
                try
                {
                    answer = Handle(account, function, updates);
                }
                catch (Exception e)
                {
                    answer = Account.Fail(400, e.Message);
                }
                Deliver(updates, answer, handler);
            }
        }

        internal void Deliver(List<BaseObject> updates, BaseObject answer, ClientResultHandler handler)
        {
            delivering = delivering.ContinueWith(_ =>
            {
                foreach (var update in updates)
                {
                    updateHandler?.OnResult(update);
                }
                if (answer != null)
                {
                    Task.Run(() => handler?.OnResult(answer));
                }
            }, TaskScheduler.Default);
        }

        /// <summary>Adds an UpdateNewChat in front of the updates if this session has not heard of the chat yet.</summary>
        internal void Announce(Chat chat, List<BaseObject> updates)
        {
            if (KnownChats.Add(chat.Id))
            {
                updates.Insert(0, new UpdateNewChat { Chat = chat });
            }
        }

        private BaseObject Handle(Account account, Function function, List<BaseObject> updates)
        {
            if (State is AuthorizationStateClosed)
            {
                return Account.Fail(500, "Request aborted");
            }
            switch (function)
            {
                case SetLogVerbosityLevel _:
                case SetOption _:
                    return new Ok();
                case SetTdlibParameters _ when State is AuthorizationStateWaitTdlibParameters:
                    return account.IsAuthorized ? MoveTo(new AuthorizationStateReady(), updates) : MoveTo(new AuthorizationStateWaitPhoneNumber(), updates);
                case SetAuthenticationPhoneNumber f when State is AuthorizationStateWaitPhoneNumber:
                    return string.IsNullOrWhiteSpace(f.PhoneNumber) ? Account.Fail(400, "PHONE_NUMBER_INVALID") : MoveTo(new AuthorizationStateWaitCode(), updates);
                case CheckAuthenticationCode f when State is AuthorizationStateWaitCode:
                    if (string.IsNullOrEmpty(f.Code))
                    {
                        return Account.Fail(400, "PHONE_CODE_EMPTY");
                    }
                    if (f.Code != account.Code)
                    {
                        return Account.Fail(400, "PHONE_CODE_INVALID");
                    }
                    return string.IsNullOrEmpty(account.Password) ? SignIn(account, updates) : MoveTo(new AuthorizationStateWaitPassword(), updates);
                case CheckAuthenticationPassword f when State is AuthorizationStateWaitPassword:
                    return f.Password == account.Password ? SignIn(account, updates) : Account.Fail(400, "PASSWORD_HASH_INVALID");
                case SetTdlibParameters or SetAuthenticationPhoneNumber or CheckAuthenticationCode or CheckAuthenticationPassword or RegisterUser:
                    return Account.Fail(400, "Call to " + function.GetType().Name + " unexpected");
                case LogOut _:
                    account.IsAuthorized = false;
                    MoveTo(new AuthorizationStateLoggingOut(), updates);
                    MoveTo(new AuthorizationStateClosing(), updates);
                    return MoveTo(new AuthorizationStateClosed(), updates);
            }
            if (!(State is AuthorizationStateReady))
            {
                return Account.Fail(401, "Unauthorized");
            }
            if (function is LoadChats load)
            {
                // The next chats of the main list, by order, that this session has not been told of.
                var next = account.ChatsByOrder().Where(c => !KnownChats.Contains(c.Id)).Take(load.Limit).ToList();
                if (next.Count == 0)
                {
                    return Account.Fail(404, "Not Found");
                }
                next.ForEach(c => Announce(c, updates));
                return new Ok();
            }
            return account.Handle(this, function, updates);
        }

        private Ok SignIn(Account account, List<BaseObject> updates)
        {
            account.IsAuthorized = true;
            return MoveTo(new AuthorizationStateReady(), updates);
        }

        private Ok MoveTo(AuthorizationState state, List<BaseObject> updates)
        {
            State = state;
            updates.Add(new UpdateAuthorizationState { AuthorizationState = state });
            return new Ok();
        }
    }
}

using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Google.Api.Gax;
using WellaVo.Settings;
using WellaVo.Telegram;
using WellaVo.Utils;
using WellaVo.Utils.Nav;
using WellaVo.ViewModel;
using WellaVo.Views;
using Microsoft.Win32;
using TL;
using TelegramWrapper.Model;
using WTelegram;
using WellaVo.Model;


namespace WellaVo.Managers;

public static partial class TelegramClientManager
{
	private static readonly SemaphoreSlim cbpGate = new SemaphoreSlim(1, 1);

	/// <summary>
	/// Creates a new group chat.
	/// </summary>
	/// <param name="botUsername">Username of bot</param>
	/// <param name="title">Title of the chat</param>
	/// <returns>Telegram Chat Object</returns>
	public static async Task<IChat> CreateBotGroup(string botUsername, string title)
	{
		// Both group-creation methods share the cbpGate semaphore, which, unlike a Monitor, may be
		// released on another thread after an await. A caller waits up to 2400 seconds (40
		// minutes) and gets null if it isn't obtained in that time.
		if (!await cbpGate.WaitAsync(TimeSpan.FromSeconds(2400)))
		{
			return null;
		}

		TelegramClientApi paid = PaidClientManager.Instance.ClientAPI;
		// Resolving the bot and creating the chat both go through the paid account's client.
		ResolvedPeer resolvedUser = await TelegramManager.Instance.Resolve(botUsername, paid);

		// If the bot username can't be resolved, cbpGate is released before returning null so the next
		// creation call isn't held up.
		if (resolvedUser == null)
		{
			cbpGate.Release();
			return null;
		}

		try
		{
			return await TelegramManager.Instance.CreateChat(new[] { resolvedUser }, title, paid);
		}
		finally
		{
			cbpGate.Release();
		}
	}
	
	/// <summary>
	/// Use this method to create a non bot chat. i.e. we use the paid account to initialise a new group and only
	/// contains that one account.
	/// </summary>
	/// <param name="title">Title</param>
	/// <returns>Telegram Chat Object</returns>
	public static async Task<IChat> CreateNonBotGroup(string title)
	{
		if (!await cbpGate.WaitAsync(TimeSpan.FromSeconds(2400)))
		{
			return null;
		}
		
		
		TelegramClientApi paid = PaidClientManager.Instance.ClientAPI;

		// Passing null instead of peers makes the paid account the chat's only member.
		try
		{
			return await TelegramManager.Instance.CreateChat(null, title, paid);
		}
		finally
		{
			cbpGate.Release();
		}
	}
	
	/// <summary>
	/// Use this method to set the chats profile photo.
	/// </summary>
	/// <param name="chatId">Chat ID</param>
	/// <param name="path">Path to photo</param>
	public static async Task SetChatPhoto(long chatId, string path)
	{
		TelegramClientApi paid = PaidClientManager.Instance.ClientAPI;

		await TelegramManager.Instance.EditChatPhoto(chatId, path, paid);
	}
	
	static TelegramClientManager()
{
	cbf = new object();
	cbt = [];
	cbg = TimeSpan.FromSeconds(30);
	cbh = TimeSpan.FromSeconds(30);
	cbi = TimeSpan.FromSeconds(1.5);
	ChannelUpdate = [];
	cbp = new object();
	TEST_MESSAGE =
		"Hi. This is an automated message from Botty. This message will soon be deleted and your chat disconnected. " +
		"This is an experimental feature and there is a chance things do not work out. " +
		"You should probably just invite the bot you setup to these groups as " +
		"Botty is still marked as 'theoretical' and not production ready.";
}
}

/*
 * Creates basic Telegram groups through the shared TelegramClientApi client, and logs that client
 * out. Both creation methods call Messages_CreateChat and turn the first chat in the returned
 * updates into an IChat. When nothing usable comes back, they print a message and return null.
 * Logout clears the stored setup flag and then rebuilds the client.
 */
using WellaVo.Settings;
using TelegramWrapper.Model;
using TL;

namespace WellaVo.Managers;

public static partial class TelegramClientManager
{
	public static async Task<IChat?> CreateGroupWithUser(string username, string title)
	{
		Contacts_ResolvedPeer resolved = await TelegramClientApi.Contacts_ResolveUsername(username);
		if (resolved.users.Count == 0)
		{
			Console.WriteLine("No user found for the given username.");
			return null;
		}

		// OfType keeps only entries of type User, which carry the access hash used to build the
		// InputUser below.
		User? user = resolved.users.Values.OfType<User>().FirstOrDefault();
		if (user == null)
		{
			Console.WriteLine("The resolved peer is not a user.");
			return null;
		}

		InputUser inputUser = new InputUser(user.ID, user.access_hash);
		InputUserBase[] users = new InputUser[] { inputUser };

		Messages_InvitedUsers invited = await TelegramClientApi.Messages_CreateChat(users, title);
		if (invited.updates.Chats != null && invited.updates.Chats.Count > 0)
		{
			ChatBase? chat = invited.updates.Chats.Values.FirstOrDefault();
			if (chat != null)
			{
				Console.WriteLine($"Group created successfully: {chat.Title} with ID: {chat.ID}");
				return new IChat { ChatId = chat.ID, IsChannel = chat.IsChannel, Title = chat.Title };
			}
		}

		Console.WriteLine("The group could not be created.");
		return null;
	}

	public static async Task<IChat?> CreateGroup(string title)
	{
		// Same flow as CreateGroupWithUser, but with an empty array of invited users.
		Messages_InvitedUsers invited = await TelegramClientApi.Messages_CreateChat(new InputUserBase[0], title);
		if (invited.updates.Chats != null && invited.updates.Chats.Count > 0)
		{
			ChatBase? chat = invited.updates.Chats.Values.FirstOrDefault();
			if (chat != null)
			{
				Console.WriteLine($"Group created successfully: {chat.Title} with ID: {chat.ID}");
				return new IChat { ChatId = chat.ID, IsChannel = chat.IsChannel, Title = chat.Title };
			}
		}

		Console.WriteLine("The group could not be created.");
		return null;
	}

	#region Internals

	private static async Task logoutClient()
	{
		Logger.Log("Logging out of Telegram...");

		try
		{
			// Logout close the session properly
			await TelegramClientApi.Auth_LogOut();

			// These settings change only after Auth_LogOut returns; an exception skips them but
			// still reaches the reset below.
			codeRequestCount = 0;
			SettingsManager.Options.TelegramSetup = false;
			SettingsManager.SaveSettings();
		}
		catch
		{
			// Ignore
		}

		// Runs whether or not logout succeeded, so ResetClient and then FirstInit follow every
		// call.
		ResetClient();

		FirstInit();
	}

	#endregion
}

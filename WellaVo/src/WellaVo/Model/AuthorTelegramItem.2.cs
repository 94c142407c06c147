/*
 * Holds an author name and an enabled flag as a plain mutable record; the constructor sets both
 * through the public properties.
 */
namespace WellaVo.Model
{
	public class AuthorTelegramItem
	{
		private string authorName;

		private bool isEnabled;

		public string AuthorName
		{
			get
			{
				return authorName;
			}
			set
			{
				authorName = value;
			}
		}

		public bool IsEnabled
		{
			get
			{
				return isEnabled;
			}
			set
			{
				isEnabled = value;
			}
		}

		public AuthorTelegramItem(string authorName, bool isEnabled)
		{
			AuthorName = authorName;
			IsEnabled = isEnabled;
		}
	}
}

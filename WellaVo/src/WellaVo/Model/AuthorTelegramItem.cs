/*
 * Mutable pairing of an author name with an on/off flag, both settable after construction.
 */
namespace WellaVo.Model;

public class AuthorTelegramItem
{
    public AuthorTelegramItem(string authorName, bool isEnabled)
    {
        AuthorName = authorName;
        IsEnabled = isEnabled;
    }

    public string AuthorName { get; set; }

    public bool IsEnabled { get; set; }
}

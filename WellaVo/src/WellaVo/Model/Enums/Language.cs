namespace WellaVo.Model.Enums
{
    /// <summary>
    /// The member names are shown as the language list's text, so they stay in English.
    /// </summary>
    public enum Language
    {
        English,
        Chinese,
        Dutch,
        French,
        Russian,
        Spanish,
        German,
        Italian,
        Portugues
    }
}

namespace WellaVo.Model
{
    /// <summary>
    /// The user as the signal feed knows them; Name is empty until one is given.
    /// </summary>
    public class UserInfoModel
    {
        public string Name { get; set; } = string.Empty;
    }
}

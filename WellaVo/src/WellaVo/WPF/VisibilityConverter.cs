namespace WellaVo.WPF
{
    public class VisibilityConverter
    {
        /// <summary>
        /// Font sizes for the dialogs; Auto is the size the dialogs use by default.
        /// </summary>
        public enum Scale
        {
            Auto = 10
        }
    }
}

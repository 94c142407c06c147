using System.ComponentModel;

namespace RestClientBotty
{
    /// <summary>
    /// BaseResultEntity
    /// </summary>
    [System.Serializable]
    public class BaseResultEntity
    {
        #region Public Properties


        /// <summary>
        /// Gets or sets the err type.
        /// </summary>
        [DefaultValue(null)]
        public int? DetailedErrorID { get; set; }

        /// <summary>
        /// Gets or sets the error details.
        /// </summary>
        [DefaultValue("")]
        public string DetailedErrorMessage { get; set; }

        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        [DefaultValue("")]
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Gets or sets the exists.
        /// </summary>
        [DefaultValue(null)]
        public bool? Exists { get; set; }

        /// <summary>
        /// Gets or sets the is warning.
        /// </summary>
        public bool IsWarning { get; set; }

        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        [DefaultValue(null)]
        public Result Result { get; set; }

        #endregion Public Properties

        #region Public Methods and Operators


        /// <summary>
        /// Converts to string.
        /// </summary>
        /// <param name="result">
        /// The result.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static implicit operator string(BaseResultEntity result)
        {
            // A null entity converts to an empty string instead of throwing, so it can be passed
            // wherever a string is expected.
            if (result == null)
            {
                return string.Empty;
            }

            return result.ToString();
        }

        /// <summary>
        /// Gets the string representation of BaseResultEntity.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public override string ToString()
        {
            // The output always starts with "Info: ". With no message, ID or details, the text is
            // just that prefix. The first message line follows the prefix on the same line.
            var sb = new System.Text.StringBuilder("Info: ");
            
            if (!string.IsNullOrEmpty(this.ErrorMessage))
            {
                sb.AppendLine(this.ErrorMessage);
            }

            if (this.DetailedErrorID.HasValue)
            {
                sb.Append("ID: ");
                // The invariant culture keeps the ID digits free of culture-specific formatting.
                sb.AppendLine(this.DetailedErrorID.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            // Example: ErrorMessage "Timeout", ID 5 and no details give "Info: Timeout" and then
            // "ID: 5", each ending in a newline.
            if (!string.IsNullOrEmpty(this.DetailedErrorMessage))
            {
                sb.AppendLine(this.DetailedErrorMessage);
            }

            return sb.ToString();
        }

        #endregion Public Methods and Operators
    }
}

/*
 * Holds the outcome of an operation: a Result value, an optional numeric error ID, error texts, an
 * optional existence flag and a warning flag. ToString and the implicit string conversion render
 * only the error parts as text.
 */
using System;
using System.Text;

namespace RestClientBotty
{
    [Serializable]
    public class BaseResultEntity
    {
        [System.ComponentModel.DefaultValue((Result?)null)]
        public Result Result { get; set; }

        [System.ComponentModel.DefaultValue((int?)null)]
        public int? DetailedErrorID { get; set; }
        [System.ComponentModel.DefaultValue("")]
        public string DetailedErrorMessage { get; set; }
        [System.ComponentModel.DefaultValue("")]
        public string ErrorMessage { get; set; }
        [System.ComponentModel.DefaultValue((bool?)null)]
        public bool? Exists { get; set; }
        public bool IsWarning { get; set; }
        
        /// <summary>
        /// A null entity converts to an empty string instead of throwing, so it can be used
        /// directly where a string is expected.
        /// </summary>
        public static implicit operator string(BaseResultEntity result)
        {
            if (result == null) return string.Empty;
            return result.ToString();
        }
        public override string ToString()
        {
            // Appends one line per error field that is set, in the order message, ID, detail.
            // Result, Exists and IsWarning are never included. With ErrorMessage "Failed" and
            // DetailedErrorID 42, the output is "Failed", a newline, "42", a newline. With no
            // error fields set, it returns "".
            var sb = new System.Text.StringBuilder("");
            if (!string.IsNullOrEmpty(ErrorMessage)) sb.AppendLine(ErrorMessage);
        
            // The invariant culture keeps the ID digits the same whatever the machine's locale.
            if (DetailedErrorID != null) sb.AppendLine(DetailedErrorID.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            if (!string.IsNullOrEmpty(DetailedErrorMessage)) sb.AppendLine(DetailedErrorMessage);
            return sb.ToString();
        }
    }
}

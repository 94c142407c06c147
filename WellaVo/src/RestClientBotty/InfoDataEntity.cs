namespace RestClientBotty
{
    /// <summary>
    /// InfoDataEntity
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class InfoDataEntity<T> : SaveInfoEntity
    {
        #region Private Fields

        /// <summary>
        /// This holds default(T) until it is set, and the parameterless constructor leaves it that
        /// way.
        /// </summary>
        private T _Data;

        /// <summary>
        /// Null means no licence date; no constructor sets this.
        /// </summary>
        private System.DateTime? _licenseDate;

        #endregion Private Fields

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="InfoDataEntity{T}"/> class.
        /// </summary>
        public InfoDataEntity()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InfoDataEntity{T}"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public InfoDataEntity(T data)
            : this(data, Result.Unknown)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InfoDataEntity{T}"/> class.
        /// </summary>
        /// <param name="result">The result.</param>
        public InfoDataEntity(Result result)
        {
            // The implicit base constructor has already set Result to Ok and ErrorMessage to
            // empty; only Result is replaced here.
            this.Result = result;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InfoDataEntity{T}"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="result">The result.</param>
        public InfoDataEntity(T data, Result result)
        {
            // The data-only constructor chains here with Result.Unknown, so it reports Unknown,
            // while the parameterless one reports Ok.
            this.Data = data;
            this.Result = result;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InfoDataEntity{T}"/> class.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="errorMessage">The error message.</param>
        public InfoDataEntity(Result result, string errorMessage)
        {
            // If the caller passes null, ErrorMessage ends up null, replacing the empty default.
            this.ErrorMessage = errorMessage;
            this.Result = result;
        }

        #endregion Constructors and Destructors

        #region Public Properties

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        public T Data
        {
            get
            {
                return this._Data;
            }

            set
            {
                this._Data = value;
            }
        }

        /// <summary>
        /// Gets or sets the license date.
        /// </summary>
        /// <value>
        /// The license date.
        /// </value>
        public System.DateTime? LicenseDate
        {
            get
            {
                return this._licenseDate;
            }

            set
            {
                this._licenseDate = value;
            }
        }

        #endregion Public Properties
    }
}

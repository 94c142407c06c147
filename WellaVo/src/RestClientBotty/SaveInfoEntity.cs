namespace RestClientBotty
{
    /// <summary>
    /// SimpleInfoEntity
    /// </summary>
    [System.Serializable]
    public class SaveInfoEntity : BaseResultEntity
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SaveInfoEntity"/> class.
        /// </summary>
        public SaveInfoEntity()
        {
            // Every other constructor chains here first, so a new entity starts as Ok with an
            // empty, non-null message. Later assignments override these values.
            this.ErrorMessage = string.Empty;
            this.Result = Result.Ok;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SaveInfoEntity"/> class.
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        public SaveInfoEntity(string errorMessage) : this()
        {
            // Giving only an error message leaves Result at Ok.
            this.Result = Result.Ok;
            this.ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SaveInfoEntity"/> class.
        /// </summary>
        /// <param name="result">The result.</param>
        public SaveInfoEntity(Result result) : this()
        {
            this.Result = result;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SaveInfoEntity"/> class.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="errorMessage">The error message.</param>
        public SaveInfoEntity(Result result, string errorMessage) : this()
        {
            this.Result = result;
            this.ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Exists stays null unless this constructor supplies it.
        /// </summary>
        public SaveInfoEntity(Result result, bool? exists) : this()
        {
            this.Result = result;
            this.Exists = exists;
        }

        #endregion Constructors and Destructors
    }
}

namespace RestClientBotty
{
    /// <summary>
    /// Entity for EULA
    /// </summary>
    public class EULAModel
    {
        /// <summary>
        /// Gets or sets a value indicating whether [asked].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [asked]; otherwise, <c>false</c>.
        /// </value>
        public bool Asked { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [accepted].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [accepted]; otherwise, <c>false</c>.
        /// </value>
        public bool Accepted { get; set; }
    }
}

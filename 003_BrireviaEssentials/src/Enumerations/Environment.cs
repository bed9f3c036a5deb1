namespace Brirevia.Essentials.Enumerations
{
    /// <summary>
    /// Contains a list of the allowed environments.
    /// </summary>
    public enum Environment : int
    {
        /// <summary>
        /// Used to denote that the application is running in a demo environment.
        /// </summary>
        DEMO,

        /// <summary>
        /// Used to denote that the application is running in a development environment.
        /// </summary>
        DEV,

        /// <summary>
        /// Used to denote that the application is running in a local environment.
        /// </summary>
        LOCAL,

        /// <summary>
        /// Used to denote that the application is running in a non-production environment.
        /// </summary>
        NONPROD,

        /// <summary>
        /// Used to denote that the application is running in a production environment.
        /// </summary>
        PROD,

        /// <summary>
        /// Used to denote that the application is running in a QA environment.
        /// </summary>
        QA,

        /// <summary>
        /// Used to denote that the application is running in a stage environment.
        /// </summary>
        STAGE,

        /// <summary>
        /// The same as <see cref="DEMO"/>.
        /// </summary>
        Demo = DEMO,

        /// <summary>
        /// The same as <see cref="DEV"/>.
        /// </summary>
        Development = DEV,

        /// <summary>
        /// The same as <see cref="PROD"/>.
        /// </summary>
        Production = PROD,

        /// <summary>
        /// The same as <see cref="PROD"/>.
        /// </summary>
        PRD = PROD,

        /// <summary>
        /// The same as <see cref="QA"/>: the test environment.
        /// </summary>
        Test = QA,
    }
}

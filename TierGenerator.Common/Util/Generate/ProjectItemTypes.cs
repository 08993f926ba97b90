namespace TierGenerator.Common.Util.Generate
{
    //*****************************************************************************
    #region using

    using System.Windows.Forms;

    #endregion
    //*****************************************************************************

    /// <summary>
    /// Project item types
    /// </summary>
    enum ProjectItemTypes
    {
        /// <summary>
        /// Undefined
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// Compile project item
        /// </summary>
        Compile,
        /// <summary>
        /// Embedded resource project item
        /// </summary>
        EmbeddedResource,
        /// <summary>
        /// Reference project item
        /// </summary>
        Reference,
    };
}

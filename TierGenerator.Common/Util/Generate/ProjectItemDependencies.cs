namespace TierGenerator.Common.Util.Generate
{
    //*****************************************************************************
    #region using

    using System.Windows.Forms;

    #endregion
    //*****************************************************************************

    /// <summary>
    /// Project item dependencies.
    /// </summary>
    enum ProjectItemDependencies
    {
        /// <summary>
        /// Undefined
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// Code file dependency
        /// </summary>
        Code,
        /// <summary>
        /// Designer file dependency
        /// </summary>
        Designer,
        /// <summary>
        /// Resource designer file dependency
        /// </summary>
        ResourceDesigner,
    };
}

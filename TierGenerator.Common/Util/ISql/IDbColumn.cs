/*
 * Describes one database column for code generation: its name, whether it accepts nulls, its
 * length, and an IDbTypeColumn wrapper holding the column's raw integer type code.
 */
namespace TierGenerator.Common.Util.ISql
{
    //*****************************************************************************

    /// <summary>
    /// IDbColumn interface.
    /// </summary>
    public interface IDbColumn
    {
        //*****************************************************************************
        #region Properties

        IDbTypeColumn Type
        {
            set;
            get;
        }

        string Name
        {
            set;
            get;
        }

        bool IsNullable
        {
            set;
            get;
        }

        /// <summary>
        /// Has no setter, so each implementation works this flag out itself rather than callers
        /// assigning it.
        /// </summary>
        bool IsFixedLengthString
        {
            get;
        }

        int Length
        {
            get;
            set;
        }

        #endregion
    }
}

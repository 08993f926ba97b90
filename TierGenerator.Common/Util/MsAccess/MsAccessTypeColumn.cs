/*
 * Holds an MS Access column type enum and exposes it through IDbTypeColumn as an int; any int is
 * cast in without a range check.
 */
using TierGenerator.Common.Util.ISql;

namespace TierGenerator.Common.Util.MsAccess
{
    class MsAccessTypeColumn: IDbTypeColumn
    {
        private MsAccessColumnTypeEnum msAccessColumnTypeEnum;


        public int Type
        {
            get { return (int)msAccessColumnTypeEnum; }
            set { msAccessColumnTypeEnum = (MsAccessColumnTypeEnum) value; }
        }

    }
}

/*
 * Exposes the SQL Server column-type enum as a plain int, casting in each direction.
 */
namespace TierGenerator.Common.Util.MsSql
{
  using TierGenerator.Common.Util.ISql;

  internal class MsSqlTypeColumn : IDbTypeColumn
  {
    private MsSqlColumnTypeEnum msSqlColumnTypeEnum;
    public int Type
    {
      get
      {
        return (int)msSqlColumnTypeEnum;
      }
      set
      {
        // An int outside the enum's defined values is stored as it is, without error.
        msSqlColumnTypeEnum = (MsSqlColumnTypeEnum)value;
      }
    }
  }
}

/*
 * Three flags that control whether a standard member is generated and which tiers may use it;
 * IDalBuilder emits a data-layer declaration only when NeedToCreate and DalAccess are both true.
 */
namespace TierGenerator.Common.Util.Model
{
  public class ItemMethod
  {
    private bool bllAccess;
    public bool BllAccess
    {
      get
      {
        return bllAccess;
      }
      set
      {
        bllAccess = value;
      }
    }

    private bool dalAccess;
    public bool DalAccess
    {
      get
      {
        return dalAccess;
      }
      set
      {
        dalAccess = value;
      }
    }

    private bool needToCreate;
    public bool NeedToCreate
    {
      get
      {
        return needToCreate;
      }
      set
      {
        needToCreate = value;
      }
    }    

    /// <summary>
    /// All flags start true, so a new instance allows every tier by default.
    /// </summary>
    public ItemMethod()
    {
      this.bllAccess = true;
      this.dalAccess = true;
      this.needToCreate = true;
    }
  }
}

/*
 * Plain holder that ties an item to the namespace, service name, type and path strings stored with
 * it. The parameterless constructor leaves every field null.
 */
namespace TierGenerator.Common.Util.Model
{
  public class Include
  {
    private IItem item;
    public IItem Item
    {
      get
      {
        return item;
      }
      set
      {
        item = value;
      }
    }

    private string _namespace;
    public string Namespace
    {
      get
      {
        return _namespace;
      }
      set
      {
        _namespace = value;
      }
    }

    private string serviceName;
    public string ServiceName
    {
      get
      {
        return serviceName;
      }
      set
      {
        serviceName = value;
      }
    }

    private string type;
    public string Type
    {
      get
      {
        return type;
      }
      set
      {
        type = value;
      }
    }

    private string path;
    public string Path
    {
      get
      {
        return path;
      }
      set
      {
        path = value;
      }
    }

    public Include()
    {

    }

    /// <summary>
    /// Parameter order is item, namespace, service name, path, type, which differs from the
    /// property order, so callers must pass path before type.
    /// </summary>
    public Include(IItem item, string _namespace, string serviceName, string path, string type)
      : this()
    {
      this.item = item;
      this._namespace = _namespace;
      this.serviceName = serviceName;
      this.path = path;
      this.type = type;
    }
  }

}

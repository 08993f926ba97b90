/*
 * Holds one row of typed values, keyed by name, with a separate dictionary for each value type:
 * Guid, bool, DateTime, int, float and string. Because each type has its own dictionary, the same
 * key can hold different values in different types. For example, after AddInt("Id", 5),
 * GetInt("Id") returns 5, but GetString("Id") throws.
 */
using System;
using System.Collections.Generic;

namespace TierGenerator.Common.Data
{
  /// <summary>
  /// Marked serializable so the row and its dictionaries can go through the runtime's binary
  /// serialization.
  /// </summary>
  [Serializable]
  public class ListRow
  {
    /// <summary>
    /// The capacity passed to each dictionary is only a starting size; it grows as more keys are
    /// added.
    /// </summary>
    IDictionary<string, Guid> guidCollection = new Dictionary<string, Guid>(1);
    public void AddGuid(string key, Guid value)
    {
      // The indexer replaces any value already stored under the key instead of throwing on a
      // duplicate.
      guidCollection[key] = value;
    }

    public Guid GetGuid(string key)
    {
      Guid value;
      if (guidCollection.TryGetValue(key, out value))
      {
        return value;
      }

      // A key that was never added raises ArgumentOutOfRangeException rather than returning a
      // default value.
      throw new ArgumentOutOfRangeException();
    }


    IDictionary<string, bool> boolCollection = new Dictionary<string, bool>(1);
    public void AddBoolean(string key, bool value)
    {
      boolCollection[key] = value;
    }

    public bool GetBoolean(string key)
    {
      bool value;
      if (boolCollection.TryGetValue(key, out value))
      {
        return value;
      }

      throw new ArgumentOutOfRangeException();
    }


    IDictionary<string, DateTime> dateTimeCollection = new Dictionary<string, DateTime>(3);
    public void AddDateTime(string key, DateTime value)
    {
      dateTimeCollection[key] = value;
    }

    public DateTime GetDateTime(string key)
    {
      DateTime value;
      if (dateTimeCollection.TryGetValue(key, out value))
      {
        return value;
      }

      throw new ArgumentOutOfRangeException();
    }


    IDictionary<string, int> intCollection = new Dictionary<string, int>(2);
    public void AddInt(string key, int value)
    {
      intCollection[key] = value;
    }

    public int GetInt(string key)
    {
      int value;
      if (intCollection.TryGetValue(key, out value))
      {
        return value;
      }

      throw new ArgumentOutOfRangeException();
    }


    IDictionary<string, float> floatCollection = new Dictionary<string, float>(1);
    public void AddFloat(string key, float value)
    {
      floatCollection[key] = value;
    }

    public float GetFloat(string key)
    {
      float value;
      if (floatCollection.TryGetValue(key, out value))
      {
        return value;
      }

      throw new ArgumentOutOfRangeException();
    }

    IDictionary<string, string> stringCollection = new Dictionary<string, string>(5);
    public void AddString(string key, string value)
    {
      stringCollection[key] = value;
    }

    public string GetString(string key)
    {
      string value;
      if (stringCollection.TryGetValue(key, out value))
      {
        return value;
      }

      throw new ArgumentOutOfRangeException();
    }
  }
}

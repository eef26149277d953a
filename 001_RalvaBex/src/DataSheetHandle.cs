/*
 * Base types for data sheet assets: rows are ScriptableObject handles keyed by an identifier
 * string, and a model holds a list of rows with a lookup that remembers the last row found. Both
 * offer an empty import-complete hook for subclasses.
 */
using System;
using UnityEngine;


[Serializable]
public abstract class BaseDataSheetHandle : ScriptableObject
{
    public string identifier;

    #region Lifecycle

    // Empty for now.
    protected BaseDataSheetHandle()
    {
    }
	#endregion

    public virtual void OnDatasheetImportComplete()
    {
    }
}

public class Identifier : Attribute
{
    public readonly string identifier;
    public Identifier(string identifier)
    {
        this.identifier = identifier;
    }
}

[Serializable]
public abstract class BaseDataSheetModel<T> : ModelScriptableObject
    where T : BaseDataSheetHandle
{
    public System.Collections.Generic.List<T> data;
    #region Lifecycle

    // Empty for now.
    protected BaseDataSheetModel()
    {
    }
    #endregion

    /// <summary>
    /// Returns the first row whose identifier matches and skips null rows; asking for the same
    /// identifier again is answered from the cache without a scan, and a miss returns null and
    /// leaves the cache unchanged.
    /// </summary>
    public T GetById(string identifier)
    {
        if (cachedLatestRetrieved != null && cachedLatestRetrieved.identifier == identifier) {
            return cachedLatestRetrieved;
        }

        for(var i = 0; i < data.Count; i++)
        {
            if (data[i] == null) {
                continue;
            }

            if (data[i].identifier == identifier)
            {
                cachedLatestRetrieved = data[i];
                return cachedLatestRetrieved;
            }
        }

        return null;
    }

    public virtual void OnDatasheetImportComplete()
    {
    }

    /// <summary>
    /// Last row returned by GetById; stays null until a lookup succeeds.
    /// </summary>
    T cachedLatestRetrieved = null;
}

public abstract class ModelScriptableObject : ScriptableObject
{
    #region Lifecycle

    // Empty for now.
    protected ModelScriptableObject()
    {
    }

    #endregion
}

/*
 * Base component for objects whose state is kept in GameState under ObjectID. LoadState copies the
 * stored dictionary into savedState, and SaveStateToMemory starts a new currentState that
 * subclasses fill and pass to GameState.SaveState. An empty ObjectID turns both into no-ops.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class ObjectBase : MonoBehaviour
{
    public string ObjectID;

    protected Dictionary<string, object> currentState;
    /// <summary>
    /// Stays null until LoadState finds a stored entry for ObjectID.
    /// </summary>
    protected Dictionary<string, object> savedState;

    public virtual void Awake()
    {
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void LoadState()
    {
        if (!string.IsNullOrEmpty(ObjectID))
        {
            Debug.Log(string.Format("LoadState started: {0}", ObjectID));

            savedState = GameState.LoadState(ObjectID);

            Debug.Log(string.Format("Loaded state for {0} : {1}", ObjectID, PrintSavedState()));
        }
    }

    public virtual void SaveStateToMemory()
    {
        if (!string.IsNullOrEmpty(ObjectID))
        {
            Debug.Log(string.Format("Save state to memory started: {0}", ObjectID));

            // A new dictionary on each call matters because GameState keeps the instance it is
            // given; reusing one would change the previously stored state.
            currentState = new Dictionary<string, object>();
        }
    }

    public string PrintCurrentState()
    {
        if (currentState != null)
        {
            StringBuilder sb = new StringBuilder();

            foreach (string key in currentState.Keys)
            {
                sb.AppendFormat(" [ {0} : {1} ] ", key, currentState[key]);
            }

            return sb.ToString();
        }

        return "null";
    }

    public string PrintSavedState()
    {
        if (savedState != null)
        {
            StringBuilder sb = new StringBuilder();

            foreach (string key in savedState.Keys)
            {
                sb.AppendFormat(" [ {0} : {1} ] ", key, savedState[key]);
            }

            return sb.ToString();
        }

        return "null";
    }
}

/*
 * Keeps a numbered journal of pending save transactions and persists it in Prefs under
 * PrefsKind.SaveTransactions. Create loads the journal, falling back to an empty one on a missing,
 * empty or unreadable value. StartTransaction and FinishTransaction add and remove entries, and
 * each writes the whole journal back through Save straight away. HasHash checks whether any
 * pending entry carries a given local save hash.
 */
using Boomlagoon.JSON;
using UnityEngine;
using System;
using System.Collections.Generic;



public class SaveTransactions : RequestDecoder<SaveTransactions>
{
    /// <summary>
    /// Persisted with the journal so numbers keep rising across restarts; it is never decreased,
    /// even when the dictionary empties.
    /// </summary>
    public int lastTransactionNumber;
    public Dictionary<int, SaveTransaction> transactions = new Dictionary<int, SaveTransaction>();


    public static SaveTransactions Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static SaveTransactions DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }

        SaveTransactions result = new SaveTransactions();

        result.lastTransactionNumber = (int) source.GetLong("lastTransactionNumber");

        JsonObject transactionsObject = source.GetObject("transactions");
        if (transactionsObject != null)
        {
            result.transactions = new Dictionary<int, SaveTransaction>();
            foreach (KeyValuePair<string, JSONValue> pair in transactionsObject)
            {
                int key;
                // A leading "+" is stripped before parsing. A key that still fails to parse
                // becomes 0, and a second such key makes Add throw, which Create catches.
                int.TryParse(pair.Key.TrimStart('+'), out key);
                SaveTransaction o = SaveTransaction.DeserializeJson(pair.Value.Obj);
                result.transactions.Add(key, o);
            }
        }

        result.OnDeserialized();
        return result;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject result = new JsonObject();
        result.Add("_t", "SaveTransactions");

        if (lastTransactionNumber != 0)
        {
            result.Add("lastTransactionNumber", lastTransactionNumber);
        }

        if (transactions != null)
        {
            var transactionsObject = new JsonObject();
            foreach (var pair in transactions)
            {
                if (pair.Value != null)
                {
                    // Entries with a null value are dropped from the saved JSON.
                    transactionsObject.Add(pair.Key.ToString(), pair.Value.SerializeJson());
                }
            }
            result.Add("transactions", transactionsObject);
        }

        return result;
    }

    /// <summary>
    /// With lastTransactionNumber 4, the new entry gets number 5 and is saved to Prefs before the
    /// number is returned.
    /// </summary>
    public int StartTransaction(SaveTransaction transaction)
    {
        lastTransactionNumber += 1;
        transactions.Add(lastTransactionNumber, transaction);
        Save();
        return lastTransactionNumber;
    }

    /// <summary>
    /// Removing a number that is not present leaves the dictionary unchanged, but the journal is
    /// still saved.
    /// </summary>
    public void FinishTransaction(int transactionNumber)
    {
        transactions.Remove(transactionNumber);
        Save();
    }

    public static SaveTransactions Create()
    {
        try
        {
            string saveTransactionJson = Prefs.GetString(PrefsKind.SaveTransactions);
            if (!string.IsNullOrEmpty(saveTransactionJson))
            {
                // A null result from Deserialize also yields an empty journal.
                return Deserialize(saveTransactionJson) ?? new SaveTransactions();
            }
            return new SaveTransactions();
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
            return new SaveTransactions();
        }
    }

    /// <summary>
    /// Serialization and Prefs errors are logged and swallowed, so callers cannot tell whether the
    /// write succeeded.
    /// </summary>
    public void Save()
    {
        try
        {
            string json = Serialize();
            Prefs.SetString(PrefsKind.SaveTransactions, json);
            Prefs.Save();
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
        }
    }

    /// <summary>
    /// Linear scan comparing each pending entry's LocalSaveHash with saveHash.
    /// </summary>
    public bool HasHash(string saveHash)
    {
        foreach (var pair in transactions)
        {
            if (pair.Value.LocalSaveHash == saveHash)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Logs every pending entry and then the current counter.
    /// </summary>
    public void LogTransactions()
    {
        foreach(var pair in transactions)
        {
            Debug.Log("SAVE: transaction " + pair.Key + ": " + pair.Value);
        }
        Debug.Log("SAVE: transaction list done. Current index = " + lastTransactionNumber);
    }
}

/*
 * Exception carrying a numeric code and error text; it can be built directly, copied from an
 * ErrorRequest or read from JSON.
 */
using Boomlagoon.JSON;
using UnityEngine;
using System;



public class ErrorException : Exception
{
    public int code;
    public string error;

    public ErrorException() { }

    /// <summary>
    /// Reads fields from errorObj, so a null argument throws NullReferenceException.
    /// </summary>
    public ErrorException(ErrorRequest errorObj)
    {
        code = errorObj.code;
        error = errorObj.error;
    }

    public ErrorException(int code, string error)
    {
        this.code = code;
        this.error = error;
    }

    public static ErrorException Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static ErrorException DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }

        ErrorException result = new ErrorException();

        // The JSON number is read as a long and cast to int; values outside int range wrap.
        result.code = (int) source.GetLong("code");
        result.error = source.GetString("error");

        return result;
    }

    public override string ToString()
    {
        return string.Format("Code: {0}, Error: {1}",
            code, error);
    }
}

/*
 * Base for HTTP request packets. A subclass supplies the URL suffix through GetAddUrl and fills
 * m_form. Cript replaces the form with a single data field holding the form bytes XORed with a
 * fixed value and base64-encoded. ProcessResponceData routes the response to callbackSuccess with
 * its text or to callbackError with its error string, and Decript reverses the encoding into
 * request_text.
 */
using System;
using UnityEngine;
using System.Text;

public abstract class Packet
{
	#region Fields
	internal string request_text = string.Empty;

	internal EventHandler callbackSuccess;
	internal EventHandler callbackError;
	internal WWWForm m_form;
	#endregion

	internal Packet()
	{
		m_form = new WWWForm();
	}

	#region private methods

	#endregion

	#region internal methods

    /// <summary>
    /// Gets the query string.
    /// </summary>
    /// <returns>The query string.</returns>
	internal abstract string GetAddUrl();



	/// <summary>
	/// Either callback may be null; on error the method returns before the success callback can
	/// run.
	/// </summary>
	internal virtual void ProcessResponceData(WWW w)
	{
		if (w.error != null)
		{
			if(callbackError != null)
				callbackError(w.error, null);
			return;
		}else if(callbackSuccess != null)
			callbackSuccess(w.text, null);
	}

	/// <summary>
	/// Decodes the response text: base64, then XOR of every byte, then UTF-8.
	/// </summary>
	internal void Decript(WWW w)
	{
        if (w.error != null)
        {
            // Error occured
            return;
        }
        // Throws FormatException if the response text is not valid base64.
        byte[] data = Convert.FromBase64String(w.text);
        for (int i = 0; i < data.Length; i++)
        {
            // Uses the same XOR constant as Cript, so applying the step twice restores the
            // original bytes.
            data[i] = (byte)(data[i] ^ 12);
        }
        this.request_text = Encoding.UTF8.GetString(data, 0, data.Length);
		if(World.debug)
			Debug.LogWarning("Decript = " + request_text);
	}

	internal virtual void Cript()
	{
		byte[] data = this.m_form.data;
		for (int i = 0; i < data.Length; i++)
		{
			data[i] = (byte)(data[i] ^ 12);
		}
		m_form = new WWWForm();
		string base64 = Convert.ToBase64String(data);
		m_form.AddField("data", base64);
	}
	#endregion
}

/*
 * Opens the Android email composer with the app's recent log attached. The log comes from a Java
 * activity class and is cut to its last 500 lines. It is then AES-encrypted with a key derived
 * from the device's saved UDID and written to persistent storage, and that file path is passed as
 * the attachment. Encrypt and Decrypt use the same key derivation, so an attached log can be read
 * back only with that device's UDID.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System.Collections.Generic;
using Core.Native;
using Core.Util;
using Core.Logging;
using System.Linq;
using Core.Diagnostics;
using MfUnity.Extensions;
using MfUnity.ThirdParty.Fabric;

namespace Code.Game.Networking
{
  public class SupportEmail
  {
    public SupportEmail()
    {
    }

    /// <summary>
    /// Salt for the password-based key derivation. Encrypt and Decrypt must use the same bytes, or
    /// the derived key and IV will not match.
    /// </summary>
    static readonly byte[] kSalt = Encoding.ASCII.GetBytes("SALT_PLACEHOLDER");

    /// <summary>
    /// Show email client.
    /// </summary>
    /// <param name="targetEmail">Recipient of email</param>
    /// <param name="subject">Email subject.</param>
    /// <param name="body">Email body.</param>
    public static void ShowEmailClient(string targetEmail, string subject, string body)
    {
      // When log generation fails or the log is empty, the attachment argument is null.
      Prime31.EtceteraAndroid.showEmailComposer(targetEmail, subject, body, false, GenerateAndroidLogcat());
    }

    /// <summary>
    /// Generates the Logcat as an Encrypted file with 500 lines from the bottom and returns the path.
    /// </summary>
    static string GenerateAndroidLogcat()
    {
      // Stays null when the Java call returns an empty log, so no file is written and null is
      // returned.
      string logFilePath = null;
      try
      {
        string log = null;
        using (UnityEngine.AndroidJavaClass baseActivityClass = new UnityEngine.AndroidJavaClass("com.munkyfun.mfunity.BaseActivity"))
        {
          log = baseActivityClass.CallStatic<string>("GetAppLog");
        }

        if (!string.IsNullOrEmpty(log))
        {
          // Compress to 500 lines only
          StringReader reader = new StringReader(log);
          List<string> logLines = new List<string>();

          string logLine = reader.ReadLine();
          while (logLine != null)
          {
            // ReadLine strips line endings, so each line gets a single newline back; CRLF logs
            // therefore come out with LF only.
            logLines.Add(logLine + "\n");
            logLine = reader.ReadLine();
          }

          string compressedLogStr = string.Empty;
          int startIndex = Math.Max(0, logLines.Count - 500);

          for (int i = startIndex; i < logLines.Count; i++)
          {
            compressedLogStr += logLines[i];
          }

          string encryptedLog = Encrypt(compressedLogStr, DeviceBridge.GetSavedUdid());

          // The file name is fixed, so each call overwrites the previous log file.
          logFilePath = Path.Combine(PersistentData.RootPath, "App.log");
          System.IO.File.WriteAllText(logFilePath, encryptedLog);
        }
      }
      catch (Exception e)
      {
        // Any failure, from the Java call to the file write, is logged and yields null instead of
        // propagating.
        UnityEngine.Debug.LogException(e);
        return null;
      }

      return logFilePath;
    }

    /// <summary>
    /// Encodes the text as UTF-16, then derives the key with PBKDF2. The first 32 output bytes
    /// become an AES-256 key and the next 16 become the IV, so the same key string and salt always
    /// give the same key and IV. Returns the ciphertext as Base64.
    /// </summary>
    static string Encrypt(string clearText, string encryptionKey)
    {
      byte[] clearBytes = Encoding.Unicode.GetBytes(clearText);
      using (Aes encryptor = Aes.Create())
      {
        Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(encryptionKey, kSalt);
        encryptor.Key = pdb.GetBytes(32);
        encryptor.IV = pdb.GetBytes(16);
        using (MemoryStream ms = new MemoryStream())
        {
          using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateEncryptor(), CryptoStreamMode.Write))
          {
            cs.Write(clearBytes, 0, clearBytes.Length);
            // Closing the CryptoStream flushes the final padded block into the memory stream
            // before ToArray reads it.
            cs.Close();
          }
          clearText = Convert.ToBase64String(ms.ToArray());
        }
      }
      return clearText;
    }

    public static string Decrypt(string cipherText, string encryptionKey)
    {
      // Turns spaces back into '+', because Base64 that has passed through URL or form decoding
      // can arrive with its plus signs turned into spaces.
      cipherText = cipherText.Replace(" ", "+");
      byte[] cipherBytes = Convert.FromBase64String(cipherText);
      using (Aes decryptor = Aes.Create())
      {
        Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(encryptionKey, kSalt);
        decryptor.Key = pdb.GetBytes(32);
        decryptor.IV = pdb.GetBytes(16);
        using (MemoryStream ms = new MemoryStream())
        {
          using (CryptoStream cs = new CryptoStream(ms, decryptor.CreateDecryptor(), CryptoStreamMode.Write))
          {
            cs.Write(cipherBytes, 0, cipherBytes.Length);
            cs.Close();
          }
          // Must decode with the same UTF-16 encoding that Encrypt used, or the text comes back
          // garbled.
          cipherText = Encoding.Unicode.GetString(ms.ToArray());
        }
      }
      return cipherText;
    }

    /// <summary>
    /// Converts the email text blob to URL encoded email body format.
    /// </summary>
    /// <returns>The escaped email body.</returns>
    /// <param name="text">Text.</param>
    static string GetURLText(string text)
    {
      // EscapeURL encodes spaces as '+'. Replacing them yields the %20 form used in mail URLs.
      return WWW.EscapeURL(text).Replace("+", "%20");
    }

  }
}

/*
 * Converts text to and from a hex string through the native "wisdes" library. EncryptDES sends the
 * text to WISEncode, keeps the bytes it reports writing and turns them into lowercase hex with
 * byteToHexStr. DecryptDES goes the other way: strToToHexByte parses the hex, WISDecode fills a
 * buffer, and the bytes it reports are read as UTF-8. Both return null on empty input, input that
 * is too long, or an exception from the native call.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System;

public class WSDes
{
    /// <summary>
    /// Both the UTF-8 size of plain text and the length of parsed hex input are capped at this
    /// size, and each native output buffer is allocated at this size.
    /// </summary>
    const int MAX_LEN = 2048;

    [DllImport("wisdes")]
    private static extern int MyADD(int x, int y);

    [DllImport("wisdes")]
    private static extern int WISEncode(string strText, byte[] arrBuff, ref int nBuffSize);

    [DllImport("wisdes")]
    private static extern int WISDecode(byte[] arrBuff, int nBuffSize, byte[] arrText, ref int nTextSize);

    public static string EncryptDES(string encryptString)
    {
        if (string.IsNullOrEmpty(encryptString))
        {
            return null;
        }

        // The size goes in as the buffer's capacity, and after the call the code takes it as the
        // number of bytes to keep.
        int encryptBufSize = MAX_LEN;
        byte[] encryptBuf = new byte[encryptBufSize];
        // The limit counts UTF-8 bytes, not characters: 700 three-byte characters make 2100 bytes,
        // which is over 2048, so the method returns null.
        if (System.Text.Encoding.UTF8.GetBytes(encryptString).Length > MAX_LEN)
        {
            return null;
        }
        // The native return value is ignored, so only an exception turns into a null result here.
        try
        {
            WISEncode(encryptString, encryptBuf, ref encryptBufSize);
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex.ToString());
            return null;
        }

        Debug.Log("jia mi ========");
        byte[] tempBytes = new byte[encryptBufSize];
        Array.Copy(encryptBuf, tempBytes, encryptBufSize);
        // Each byte becomes two hex digits, so the result is twice encryptBufSize characters long.
        return byteToHexStr(tempBytes);
        
    }

    public static string DecryptDES(string decryptString)
    {
        if (string.IsNullOrEmpty(decryptString))
        {
            return null;
        }

        byte[] decryptBytes = strToToHexByte(decryptString);
        if (decryptBytes.Length > MAX_LEN)
        {
            return null;
        }

        int decryptBufSize = MAX_LEN;
        byte[] decryptBuf = new byte[decryptBufSize];
        try
        {
            WISDecode(decryptBytes, decryptBytes.Length, decryptBuf, ref decryptBufSize);
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex.ToString());
            return null;
        }
        byte[] tempBytes = new byte[decryptBufSize];
        Array.Copy(decryptBuf, tempBytes, decryptBufSize);
        return System.Text.Encoding.UTF8.GetString(decryptBuf, 0, decryptBufSize);
        
    }

    /// <summary>
    /// Spaces are removed before the string is split into pairs, so "0a ff" becomes "0aff" and
    /// gives the bytes 0x0A and 0xFF.
    /// </summary>
    public static byte[] strToToHexByte(string hexString)
    {
        hexString = hexString.Replace(" ", "");
        if ((hexString.Length % 2) != 0)
            hexString += " ";
        byte[] returnBytes = new byte[hexString.Length / 2];
        for (int i = 0; i < returnBytes.Length; i++)
            returnBytes[i] = System.Convert.ToByte(hexString.Substring(i * 2, 2), 16);
        return returnBytes;
    }

    /// <summary>
    /// Writes each byte as two lowercase hex digits, so {0x0A, 0xFF} gives "0aff". A null array
    /// gives an empty string.
    /// </summary>
    public static string byteToHexStr(byte[] bytes)
    {
        string returnStr = "";
        if (bytes != null)
        {
            for (int i = 0; i < bytes.Length; i++)
            {
                returnStr += bytes[i].ToString("x2");
            }
        }
        return returnStr;
    }
}

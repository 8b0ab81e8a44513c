/*
 * Checks two parts of ApiHelper: its server URLs, which carry app_version and an app_type taken
 * from the platform after any path segment and lineup query, and its string encryption, whose
 * Base64 output a Rijndael decryptor with the same key and IV turns back into the text.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class ApiHelperTests
{
    const string BASE = "https://game-server.example/api/";

    [Fact]
    public void UrlsCarryTheAppVersionOnceAfterThePathSegmentsAndTheLineupQuery()
    {
        Host.Reset();
        Assert.Equal(BASE + "site/index?app_version=2&app_type=UNITY_Android", ApiHelper.indexAPI());
        Assert.Equal(BASE + "chests/collect/7?app_version=2&app_type=UNITY_Android", ApiHelper.collectKit("7"));
        Assert.Equal(BASE + "matches/lineup/PRIMARY?match_id=5&app_version=2&app_type=UNITY_Android", ApiHelper.getSetOrderData("5"));
        // The platform set here shows up in the next URL's app_type, so the URL follows
        // Application.platform at the time of the call.
        Application.platform = RuntimePlatform.IPhonePlayer;
        Assert.EndsWith("app_type=UNITY_IPhonePlayer", ApiHelper.getSetOrderData("5", "SECONDARY"));
    }

    [Fact]
    public void EncryptionGivesBase64ThatTheSameKeyAndIvDecrypt()
    {
        // Each 32-character string becomes 32 bytes through UTF-8, which fits the 256-bit key and
        // block sizes of the decryptor below.
        string key = "0123456789abcdef0123456789abcdef";
        string iv = "fedcba9876543210fedcba9876543210";

        string encrypted = new ApiHelper.Encryption().encryptString("hello match", key, iv);

        RijndaelManaged rijndael = new RijndaelManaged { Padding = PaddingMode.PKCS7, Mode = CipherMode.CBC, KeySize = 256, BlockSize = 256 };
        byte[] cipher = Convert.FromBase64String(encrypted);
        // A single 32-byte block: the 11 bytes of "hello match" padded with PKCS7 up to one
        // 256-bit block.
        Assert.Equal(32, cipher.Length);
        byte[] plain = rijndael.CreateDecryptor(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(iv)).TransformFinalBlock(cipher, 0, cipher.Length);
        Assert.Equal("hello match", Encoding.ASCII.GetString(plain));
    }
}

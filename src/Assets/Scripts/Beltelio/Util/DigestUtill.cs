/*
 * Computes HMAC-SHA256 of data under a key and returns the 32-byte digest as 64 lowercase hex
 * characters. String inputs are encoded as UTF-8 first.
 */
using System.Security.Cryptography;
using System.Text;

namespace Beltelio.Util {
  public static class DigestUtill {

    private static string ByteArrayToHexString(byte[] data, bool upper = false) {
      string result = string.Empty;
      // The x2 format pads each byte to two digits, so the byte 10 becomes "0a".
      string format = upper ? "{0,0:X2}" : "{0,0:x2}";

      foreach (var d in data) {
        result += string.Format(format, (uint)d);
      }
      return result;
    }

    public static string HmacSha256Hex(string data, byte[] key) {
      return HmacSha256Hex(Encoding.UTF8.GetBytes(data), key);
    }

    public static string HmacSha256Hex(string data, string key) {
      return HmacSha256Hex(Encoding.UTF8.GetBytes(data), Encoding.UTF8.GetBytes(key));
    }

    public static string HmacSha256Hex(byte[] data, byte[] key) {

      var hmac = new HMACSHA256(key);

      byte[] d = hmac.ComputeHash(data);

      // The upper flag is not passed, so the result is always lowercase.
      return ByteArrayToHexString(d);
    }
  }
}

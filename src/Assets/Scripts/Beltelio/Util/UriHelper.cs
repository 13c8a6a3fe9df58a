using System;
using System.Collections.Generic;

namespace Beltelio.Util {
  /// <summary>
  /// URI のクエリパラメータを扱う
  /// </summary>
  public static class UriHelper {

    public static IDictionary<string, string> GetUriParameters(Uri uri) {
      var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
      var query = uri.Query;
      if (string.IsNullOrEmpty(query)) {
        return result;
      }
      foreach (var pair in query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)) {
        var eq = pair.IndexOf('=');
        var key = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
        result[key] = eq < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(eq + 1));
      }
      return result;
    }

    public static bool CheckUriParameter(IDictionary<string, string> parameters, string name, string expected) {
      string value;
      return parameters.TryGetValue(name, out value) &&
             string.Equals(value, expected, StringComparison.OrdinalIgnoreCase);
    }
  }
}

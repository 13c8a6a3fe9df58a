/*
 * Exception for failed assertions that captures its own stack trace when it is constructed, not
 * when it is thrown. The trace is formatted like Unity console lines,
 * "Namespace.Type:Method(ParamTypes) (at file:line)", with file paths shortened to begin below the
 * project folder when they lie inside it. The StackTrace override returns that text. A skipFrame
 * argument lets helper methods that build the exception leave their own frames out.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.Serialization;
using System.Reflection;
using System.Diagnostics;
using UnityEngine;

namespace Beltelio.Diagnostics {
  
  /// <summary>
  /// Assert の失敗を表す例外です。
  /// このまま Player で実行すると Stack trace で Editor 上のファイルの位置に飛べます。
  /// </summary>
  [Serializable]
  public class AssertFailedException : Exception {

    /// <summary>
    /// Filled by every constructor through SetStackTrace and returned by StackTrace in place of the
    /// runtime's trace.
    /// </summary>
    private string _stackTrace;

    public AssertFailedException() {
      SetStackTrace(1);
    }

    public AssertFailedException(string message) : base(message) {
      SetStackTrace(1);
    }

    /// <summary>
    /// 呼び出し元で AssetFailedException を挿入したい場合に省略していい
    /// </summary>
    /// <param name="skipFrame">Skip frame.</param>
    public AssertFailedException(string message, int skipFrame) : base(message) {
      SetStackTrace(skipFrame);
    }

    public AssertFailedException(string message, Exception inner) : base(message, inner) {
      SetStackTrace(1);
    }

    public AssertFailedException(string message, int skipFrame, Exception inner) : base(message, inner) {
      SetStackTrace(skipFrame);
    }

    protected AssertFailedException(SerializationInfo info, StreamingContext context) : base(info, context) {
      SetStackTrace(1);
    }

    public override string StackTrace {
      get {
        if (_stackTrace == null) {
          return base.StackTrace;
        }
        return _stackTrace;
      }
    }

    private void SetStackTrace(int skip) {
      // Skipping 2 + skip frames drops SetStackTrace and the constructor, and with the default
      // skip of 1 it also drops the method that executed new. Passing true collects file names and
      // line numbers.
      var stackTrace = new StackTrace(2 + skip, true);
      _stackTrace = ExtractFormattedStackTrace(stackTrace);
    }

    private static string ExtractFormattedStackTrace(StackTrace stackTrace) {
      // This is the parent folder of Application.dataPath, and it is cut from the front of file
      // paths that start with it.
      var dataPath = Path.GetDirectoryName(Application.dataPath);
      var sb = new StringBuilder(255);

      for (int index = 0; index < stackTrace.FrameCount; index += 1) {

        System.Diagnostics.StackFrame frame = stackTrace.GetFrame(index);
        MethodBase method = frame.GetMethod();

        // A frame with no method or no declaring type produces no output line at all.
        if (method != null) {
          Type type = method.DeclaringType;
          if (type != null) {
            string @namespace = type.Namespace;
            if (@namespace != null && @namespace.Length != 0) {
              sb.Append(@namespace);
              sb.Append(".");
            }
            sb.Append(type.Name);
            sb.Append(":");
            sb.Append(method.Name);
            sb.Append("(");
            int length = 0;
            ParameterInfo[] parameters = method.GetParameters();
            // The flag is true only before the first parameter, so commas go only between type
            // names, for example "(String, Int32)".
            bool unknown = true;
            while (length < parameters.Length) {
              if (!unknown) {
                sb.Append(", ");
              }
              else {
                unknown = false;
              }
              sb.Append(parameters[length].ParameterType.Name);
              length++;
            }
            sb.Append(")");
            string fileName = frame.GetFileName();

            // stacktrace の UnityEngine.Debug.Log を除外する
            if (fileName != null) {
              // UnityEngine.Debug frames keep their method line but get no "(at file:line)"
              // suffix, and neither does any frame without a file name.
              if (type.Name == "Debug" && type.Namespace == "UnityEngine") {
              }
              else {
                sb.Append(" (at ");
                if (fileName.StartsWith(dataPath)) {
                  // For example, with the folder "/proj" and the file "/proj/Assets/A.cs", the
                  // printed path is "/Assets/A.cs".
                  fileName = fileName.Substring(dataPath.Length, fileName.Length - dataPath.Length);
                }
                sb.Append(fileName);
                sb.Append(":");
                sb.Append(frame.GetFileLineNumber().ToString());
                sb.Append(")");
              }
            }
            sb.Append("\n");
          }
        }
      }

      return sb.ToString();
    }
  }
}

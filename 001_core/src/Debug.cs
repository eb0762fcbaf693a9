/*
 * Replaces UnityEngine.Debug with a static facade whose behaviour is chosen at run time by
 * m_DebugLevel. ON sends a message to the Unity console prefixed with the time and the calling
 * class and method, FILE appends a timestamped line to log.txt under FileKit.documentPath, and OFF
 * drops it. Every public member carries [Conditional("USE_LOG")], so without that symbol the
 * compiler removes the calls, including the evaluation of their arguments. DeleteLog and SendLog
 * work on the same file that FileLog writes.
 */
using UnityEngine;
using System;
using System.IO;
using System.Diagnostics;

using core.system.io;
using core.system.text;

/// <summary>
/// Declared in the global namespace, so code that also imports UnityEngine resolves Debug to this
/// class: types of enclosing namespaces are found before those brought in by using directives.
/// </summary>
public static class Debug {
    public enum DEBUGGER {
        // 파일에 로그찍음...
        FILE,
        // 로그 출력
        ON,
        // 로그 출력안함...
        OFF
    };

    // 로그 파일 경로...
    static String path;

    /// <summary>
    /// ON prints the output, FILE appends it to the log file (FileLog), OFF drops it.
    /// </summary>
    public static DEBUGGER m_DebugLevel = DEBUGGER.OFF; 

    /// <summary>
    /// StackFrame(1) is the caller of Log, so a call from Foo.Bar with "x" prints "[time] Foo::Bar
    /// -&gt; x". The time is local, not UTC.
    /// </summary>
    [Conditional("USE_LOG")]
    public static void Log(string aStrLog) {
        if (m_DebugLevel == DEBUGGER.ON) {
            StackFrame stFrame = new StackFrame(1, true);
            UnityEngine.Debug.Log(
                    String.Format("[{3}] {0}::{1} -> {2}",
                                  stFrame.GetMethod().ReflectedType.Name,
                                  stFrame.GetMethod().Name,
                                  aStrLog,
                                  System.DateTime.Now.ToString()
                            )
            );
        }
        else if (m_DebugLevel == DEBUGGER.FILE) FileLog(aStrLog);
    }
    /// <summary>
    /// aObj.ToString() runs only at ON or FILE, so a null argument throws there but passes silently
    /// at OFF.
    /// </summary>
    [Conditional("USE_LOG")]
    public static void Log(object aObj) {
        if (m_DebugLevel == DEBUGGER.ON) {
            StackFrame stFrame = new StackFrame(1, true);
            UnityEngine.Debug.Log(
                    String.Format("[{3}] {0}::{1} -> {2}",
                                  stFrame.GetMethod().ReflectedType.Name,
                                  stFrame.GetMethod().Name,
                                  aObj.ToString(),
                                  System.DateTime.Now.ToString()
                            )
            );
        }
        else if (m_DebugLevel == DEBUGGER.FILE) FileLog(aObj.ToString());
    }
    /// <summary>
    /// At ON the exception keeps Unity's own formatting; FILE stores exception.ToString(), which
    /// includes the stack trace.
    /// </summary>
    [Conditional("USE_LOG")]
    public static void LogException(Exception exception) {
        if (m_DebugLevel == DEBUGGER.ON) {
            UnityEngine.Debug.LogException(exception);
        }
        else if (m_DebugLevel == DEBUGGER.FILE) FileLog(exception.ToString());
    }
    /// <summary>
    /// Logs the exception object as an error message at ON, rather than as an exception entry.
    /// </summary>
    [Conditional("USE_LOG")]
    public static void LogError(Exception exception) {
        if (m_DebugLevel == DEBUGGER.ON) {
            UnityEngine.Debug.LogError(exception);
        }
        else if (m_DebugLevel == DEBUGGER.FILE) FileLog(exception.ToString());
    }
    [Conditional("USE_LOG")]
    public static void LogException(Exception exception, UnityEngine.Object context) {
        if (m_DebugLevel == DEBUGGER.ON) {
            UnityEngine.Debug.LogException(exception, context);
        }
        else if (m_DebugLevel == DEBUGGER.FILE) FileLog(exception.ToString());
    }
    [Conditional("USE_LOG")]
    public static void LogWarning(string aStrLog) {
        if (m_DebugLevel == DEBUGGER.ON) {
            StackFrame stFrame = new StackFrame(1, true);
            UnityEngine.Debug.LogWarning(
                    String.Format("[{3}] {0}::{1} -> {2}",
                                  stFrame.GetMethod().ReflectedType.Name,
                                  stFrame.GetMethod().Name,
                                  aStrLog,
                                  System.DateTime.Now.ToString()
                            )
            );
        }
        else if (m_DebugLevel == DEBUGGER.FILE) FileLog(aStrLog);
    }
    /// <summary>
    /// At ON the object goes on a second line; in the file it is joined to the message by a space.
    /// </summary>
    [Conditional("USE_LOG")]
    public static void LogWarning(string aStrLog, object aObj) {
        if (m_DebugLevel == DEBUGGER.ON) {
            StackFrame stFrame = new StackFrame(1, true);
            UnityEngine.Debug.LogWarning(
                    String.Format("[{4}] {0}::{1} -> {2} \n {3}",
                                  stFrame.GetMethod().ReflectedType.Name,
                                  stFrame.GetMethod().Name,
                                  aStrLog,
                                  aObj.ToString(),
                                  System.DateTime.Now.ToString()
                            )
            );
        }
        else if (m_DebugLevel == DEBUGGER.FILE) FileLog(aStrLog + " " + aObj.ToString());
    }
    [Conditional("USE_LOG")]
    public static void LogError(string aStrLog) {
        if (m_DebugLevel == DEBUGGER.ON) {
            StackFrame stFrame = new StackFrame(1, true);
            UnityEngine.Debug.LogError(
                    String.Format("[{3}] {0}::{1} -> {2}",
                                  stFrame.GetMethod().ReflectedType.Name,
                                  stFrame.GetMethod().Name,
                                  aStrLog,
                                  System.DateTime.Now.ToString()
                            )
            );
        }
        else if (m_DebugLevel == DEBUGGER.FILE) FileLog(aStrLog);
    }
    [Conditional("USE_LOG")]
    public static void LogError(string aStrLog, object aObj) {
        if (m_DebugLevel == DEBUGGER.ON) {
            StackFrame stFrame = new StackFrame(1, true);
            UnityEngine.Debug.LogError(
                    String.Format("[{4}] {0}::{1} -> {2}\n{3}",
                                  stFrame.GetMethod().ReflectedType.Name,
                                  stFrame.GetMethod().Name,
                                  aStrLog,
                                  aObj.ToString(),
                                  System.DateTime.Now.ToString()
                            )
            );
        }
        else if (m_DebugLevel == DEBUGGER.FILE) FileLog(aStrLog + " " + aObj.ToString());
    }

    /// <summary>
    /// Draws only at ON; FILE has nothing to record.
    /// </summary>
    [Conditional("USE_LOG")]
    public static void DrawLine(Vector3 aStart, Vector3 aEnd, Color aColor) {
        if (m_DebugLevel == DEBUGGER.ON) {
            UnityEngine.Debug.DrawLine(aStart, aEnd, aColor);
        }
    }

    /// <summary>
    /// A false condition throws a plain Exception whatever the level, and the message is logged
    /// only at ON. When USE_LOG is not defined, the whole check, condition included, is compiled
    /// away.
    /// </summary>
    [Conditional("USE_LOG")]
    public static void Assert(bool aCondition, string aLog) {
        if (!aCondition) {
            if (m_DebugLevel == DEBUGGER.ON) {
                StackFrame stFrame = new StackFrame(1, true);
                UnityEngine.Debug.LogError(
                        String.Format("[{3}] {0}::{1} -> Assert!! {2}",
                                      stFrame.GetMethod().ReflectedType.Name,
                                      stFrame.GetMethod().Name,
                                      aLog,
                                      System.DateTime.Now.ToString()
                                )
                );
            }

            throw new Exception();
        }
    }

    /// <summary>
    /// Break and DebugBreak ignore m_DebugLevel and act whenever USE_LOG is defined.
    /// </summary>
    [Conditional("USE_LOG")]
    public static void Break() {
        UnityEngine.Debug.Break ();
    }
    [Conditional("USE_LOG")]
    public static void DebugBreak() {
        UnityEngine.Debug.DebugBreak();
    }


    [Conditional("USE_LOG")]
    static private void FileLog(string aLog) {
        // The path is built on first use by any of the three file methods and then reused.
        if (path == null)
            path = FileKit.documentPath + "/log.txt";

        // Each call opens, appends to and closes the file; AppendAllText creates the file if it is
        // absent.
        System.IO.File.AppendAllText(path, string.Format("{0} {1}\n", System.DateTime.Now.ToString(), aLog));
    }
    [Conditional("USE_LOG")]
    static public void DeleteLog() {
        if (path == null)
            path = FileKit.documentPath + "/log.txt";

        // File.Delete does nothing when the file is absent.
        System.IO.File.Delete(path);
    }

    [Conditional("USE_LOG")]
    static public void SendLog(string mailto) {
        if (path == null)
            path = FileKit.documentPath + "/log.txt";

        // ReadAllText throws if the log file does not exist, so the mail is opened only when
        // something has been written.
        string content = File.ReadAllText(path);

        if(!string.IsNullOrEmpty(content)) {
            // EscapeURL turns spaces into '+'; replacing them with %20 keeps them as spaces, since
            // a mailto body uses percent-encoding.
            content = WWW.EscapeURL(content).Replace("+", "%20");
        } else {
            content = string.Empty;
        }

        // Hands the URL to the platform, which opens a mail draft with the subject debuglog.
        Application.OpenURL(string.Format("mailto:{0}?subject=debuglog&body={1}", mailto, content));
    }
}

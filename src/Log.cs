/*
 * Static logger: each message goes to the Unity console when Config.LogToConsole is set and to the
 * on-screen debug text when Config.Debug is set. The debug text is a rolling buffer stamped with
 * minute, second and millisecond and trimmed from the front once it passes 8000 characters.
 * Partial lines can be gathered with continueLine and endLine and sent together by printLines.
 */
using System;
using System.Text;
using UnityEngine;


public class Log {

  private static StringBuilder lineSB = new StringBuilder();
  private static StringBuilder guiTextSB = new StringBuilder();

  public static void log(object o) {
    logBase(o == null ? "Null" : o.ToString());
  }

  public static void log(string s) {
    logBase(s);
  }

  public static void log(string s, params object[] args) {
    logBase(string.Format(s, args));
  }

  public static void tag(string tag, string s) {
    logBase(s, tag);
  }

  public static void tag(string tag, string s, params object[] args) {
    logBase(string.Format(s, args), tag);
  }

  private static void logBase(string s, string tag = null) {
    if (Config.LogToConsole) {
      printToConsole(s, tag);
    }

    if (Config.Debug) {
      printToGUI(s, tag);
    }
  }

  public static void warning(string s) {
    if (Config.LogToConsole) {
      Debug.LogWarning(s);
    }

    if (Config.Debug) {
      // The debug text renders the color tag as rich text.
      printToGUI($"<color=#ffff00ff>< WARNING >\n{s}</color>");
    }
  }

  public static void error(string s) {
    if (Config.LogToConsole) {
      Debug.LogError(s);
    }

    if (Config.Debug) {
      printToGUI($"<color=#ff0000ff>< ERROR >\n{s}</color>");
    }
  }

  public static void exception(Exception exception) {
    if (Config.LogToConsole) {
      Debug.LogException(exception);
    }

    if (Config.Debug) {
      printToGUI($"<color=#a52a2aff>< EXCEPTION >\n{exception.Message}</color>");
    }
  }

  public static void continueLine(object o) {
    continueLine(o != null ? o.ToString() : "null");
  }

  public static void continueLine(string s) {
    lineSB.Append(s);
  }

  public static void endLine(object o) {
    endLine(o != null ? o.ToString() : "null");
  }

  public static void endLine(string s) {
    lineSB.Append(s).Append("\n");
  }

  public static void printLines() {
    // The gathered text is logged as one message, then the buffer is emptied for the next batch.
    logBase(lineSB.ToString());
    lineSB.Length = 0;
  }

  private static void printToConsole(string s, string tag = null) {
    if (tag == null) {
      Debug.Log(s);
    } else {
      // The tag is printed first, as "[tag] message".
      Debug.LogFormat("[{1}] {0}", s, tag);
    }
  }

  private static void printToGUI(string s, string tag = null) {

    var time = DateTime.Now;

    guiTextSB.AppendLine();
    if (tag != null) {
      guiTextSB.AppendFormat("<size=15>{0}.{1:D2}.{2:D3} [{4}] </size>{3}",
      time.Minute,
      time.Second,
      time.Millisecond, s, tag);
    } else {
      guiTextSB.AppendFormat("<size=15>{0}.{1:D2}.{2:D3}: </size>{3}",
      time.Minute,
      time.Second,
      time.Millisecond, s);
    }

    // Removes everything up to and including the first newline, about one line per message, so the
    // text is trimmed gradually and can stay slightly above 8000 characters.
    if (guiTextSB.Length > 8000) {
      var extraLength = guiTextSB.ToString().IndexOf('\n') + 1;
      guiTextSB.Remove(0, extraLength);
    }

    // The whole debug text is rewritten each time, so GameManager's gui must be set before any
    // debug output.
    Singleton<GameManager>.Inst.gui.debugPanel.logText.text = guiTextSB.ToString();
  }
}

/*
 * Appends lowercased input strings to curPass and checks them against password, firing onSuccess,
 * onError or onAdding. Default mode compares the whole entry once its length matches; with
 * checkEachTime every partial entry must also be a prefix. Sequence mode always needs a prefix but
 * tolerates extra repeats of the password's leading character. Success and Error clear curPass
 * after their events.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using CroquetAssets;

public class PasswordListener : MonoBehaviour
{

  public enum Mode : int
  {
    Default = 0,
    DefaultInt = 1,

    /// <summary>
    /// DefaultInt has no case here or in AddStringValue, so like Debug it only accumulates and
    /// fires onAdding.
    /// </summary>
    Sequence = 10,
    Debug = 100,
  }

  public string password;

  [SerializeField]
  [Tooltip("ForDebugOnly")]
  private string curPass;

  public bool checkEachTime;

  public  Mode            mode;
  /// <summary>
  /// The leading run of password; for "aab" these become "a" and 2.
  /// </summary>
  private string          firstSymbol;
  private int             firstSymbolCount;
  
  public EventTrigger.TriggerEvent onSuccess = new EventTrigger.TriggerEvent();
  public EventTrigger.TriggerEvent onError = new EventTrigger.TriggerEvent();
  public EventTrigger.TriggerEvent onAdding = new EventTrigger.TriggerEvent();


  public string Password
  {
    get
    {
      return password;
    }
  }

  public string CurPass
  {
    get
    {
      return curPass;
    }
  }

  public void Awake()
  {
    switch (mode)
    {
      case Mode.Default:
        break;

      case Mode.Sequence:
        if (password.Length > 0)
        {
          char c = password[0];
          firstSymbolCount = 0;
          for (int i = 0; i < password.Length; ++i)
          {
            if (password[i] == c)
            {
              ++firstSymbolCount;
            }
            else
            {
              break;
            }
          }
          firstSymbol = c.ToString();
        }
        else
        {
          Debug.LogWarning("]PasswordListener] password is empty!");
        }
        break;
    }
  }

  public void Add(string value)
  {
    AddStringValue(value);
  }

  public void AddValue(Value value)
  {
    AddStringValue(value.String);
  }

  private void AddStringValue(string value)
  {
    // Input is lowercased; password is compared as stored.
    curPass += value.ToLowerInvariant();

    switch (mode)
    {
      case Mode.Default:
        // With password "abc" and checkEachTime, "ab" fires onAdding while "ax" errors at once;
        // without it, only the full-length entry is judged.
        if (checkEachTime && curPass.Length != password.Length)
        {
          if (!password.StartsWith(curPass))
          {
            Error();
            return;
          }
        }
        else if (curPass.Length == password.Length)
        {
          if (curPass == password)
          {
            Success();
          }
          else
          {
            Error();
          }
          return;
        }
        break;

      case Mode.Sequence:
        if (!password.StartsWith(curPass))
        {
          // With password "aab", a third "a" gives "aaa", which is no prefix, but its length minus
          // 1 equals the run of 2, so the extra "a" is dropped. value is compared before
          // lowercasing.
          if (firstSymbolCount == curPass.Length - 1 && value == firstSymbol)
          {
            curPass = curPass.Remove(curPass.Length - 1);
          }
          else
          {
            Error();
          }
          // Both branches return, so a dropped repeat fires no onAdding.
          return;
        }
        else
        {
          if (curPass.Length == password.Length)
          {
            if (curPass == password)
            {
              Success();
            }
            else
            {
              Error();
            }
            return;
          }
        }
        break;

      case Mode.Debug:
        break;
    }

    // Only entries that neither finish nor fail reach onAdding.
    OnAdding();
  }

  public void Reset()
  {
    curPass = string.Empty;
  }

  public void Success()
  {
    OnSuccess();
    // Cleared after the event, so the log still shows the entry.
    Reset();
  }

  public void Error()
  {
    OnError();
    Reset();
  }

  public void OnSuccess()
  {
    Log.log("[Password] OnSuccess: {0}", curPass);

    onSuccess.Invoke(null);
  }

  public void OnError()
  {
    Log.log("[Password] OnError: {0}", curPass);

    onError.Invoke(null);
  }

  public void OnAdding()
  {
    onAdding.Invoke(null);
  }
}

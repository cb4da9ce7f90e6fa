/*
 * Opens the game's dialogs: three fixed dialogs held by the GUI's dialog panel, and one reusable
 * custom dialog that the nested builder clears and fills through chained calls before showing it.
 * Every ShowDialog overload uses a fresh builder, but all builders write to the same custom dialog
 * object, so opening a new one resets what the previous one set. The dialog returned is that
 * shared instance.
 */
using UnityEngine;

public class DialogManager : Singleton<DialogManager> {

  public DialogPanel dialogPanel;

  /// <summary>
  /// The panel is read from GameManager's GUI, so GameManager must have its gui assigned before
  /// this runs.
  /// </summary>
  void Awake() {
    dialogPanel = Singleton<GameManager>.Inst.gui.dialogPanel;
  }

  public void ShowRateUsDialog() {
    dialogPanel.rateUsDialog.Show();
  }

  public void ShowSettingsDialog() {
    dialogPanel.settingsDialog.Show();
  }

  public void ShowExitDialog() {
    dialogPanel.exitDialog.Show();
  }

  /// <summary>
  /// Sets a single button, giving a header-only message dialog with no button handler.
  /// </summary>
  public CustomDialog ShowDialog(string header) {
    return new DialogBuilder()
      .SetButtonsCount(1)
      .SetHeader(header)
      .Show();
  }

  public CustomDialog ShowDialog(string header, string desc) {
    return new DialogBuilder()
      .SetButtonsCount(1)
      .SetHeader(header)
      .SetDesc(desc)
      .Show();
  }

  /// <summary>
  /// Unlike the two overloads above, this does not call SetButtonsCount, so the count stays as
  /// Clear left it.
  /// </summary>
  public CustomDialog ShowDialog(string header, string desc, CustomDialog.ButtonEventsDelegate button1Event) {
    return new DialogBuilder()
      .SetHeader(header)
      .SetDesc(desc)
      .AddButton1Event(button1Event)
      .Show();
  }

  public CustomDialog ShowDialog(string header, string desc,
  CustomDialog.ButtonEventsDelegate button1Event,
  CustomDialog.ButtonEventsDelegate button2Event) {
    // Passes null texts, so no button label is set and only the two handlers are added.
    return ShowDialog(header, desc, null, button1Event, null, button2Event);
  }

  public CustomDialog ShowDialog(string header, string desc, string button1Text,
  CustomDialog.ButtonEventsDelegate button1Event,
  string button2Text = null,
  CustomDialog.ButtonEventsDelegate button2Event = null) {
    var builder = new DialogBuilder()
      .SetHeader(header)
      .SetDesc(desc);

    // Each part is applied only when given, so a null argument leaves that field as Clear left it.
    if (button1Text != null) {
      builder.SetButton1Text(button1Text);
    }
    if (button1Event != null) {
      builder.AddButton1Event(button1Event);
    }
    if (button2Text != null) {
      builder.SetButton2Text(button2Text);
    }
    if (button2Event != null) {
      builder.AddButton2Event(button2Event);
    }
    return builder.Show();
  }

  /// <summary>
  /// Every builder wraps the one shared custom dialog and clears it on creation; each setter writes
  /// straight to it and returns the builder for chaining.
  /// </summary>
  public class DialogBuilder {
    CustomDialog dialogPanel = null;

    public DialogBuilder() {
      dialogPanel = Singleton<GameManager>.Inst.gui.dialogPanel.customDialog;
      dialogPanel.Clear();
    }

    public DialogBuilder SetHeader(string value) {
      dialogPanel.SetHederText(value);
      return this;
    }

    public DialogBuilder SetDesc(string value) {
      dialogPanel.SetDescText(value);
      return this;
    }

    public DialogBuilder SetButtonsCount(int count) {
      dialogPanel.SetButtonsCount(count);
      return this;
    }

    public DialogBuilder SetButton1Text(string value) {
      dialogPanel.SetButton1Text(value);
      return this;
    }

    public DialogBuilder SetButton2Text(string value) {
      dialogPanel.SetButton2Text(value);
      return this;
    }

    public DialogBuilder AddButton1Event(CustomDialog.ButtonEventsDelegate buttonEvent) {
      dialogPanel.AddButton1Event(buttonEvent);
      return this;
    }

    public DialogBuilder AddButton2Event(CustomDialog.ButtonEventsDelegate buttonEvent) {
      dialogPanel.AddButton2Event(buttonEvent);
      return this;
    }

    public CustomDialog Show() {
      dialogPanel.Show();
      return dialogPanel;
    }
  }

}

/*
 * Holds inspector references to the four dialog components; its Awake is empty.
 */
using UnityEngine;

public class DialogPanel : MonoBehaviour
{
    public CustomDialog customDialog;
    public RateUsDialog rateUsDialog;
    public SettingsDialog settingsDialog;
    public ExitDialog exitDialog;

    private void Awake()
    {

    }
}

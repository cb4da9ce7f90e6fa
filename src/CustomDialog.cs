/*
 * Reusable two-button dialog. Callers call Clear to restore the defaults, then set the header,
 * description, button labels and count, attach click handlers, and call Show. Each text setter
 * blanks its label and then types the new string in with a DOTween DOText tween, so a null or
 * empty string leaves the label blank. After a clear, each button's handler list starts with Hide,
 * so a click hides the dialog before running any handlers added later.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CustomDialog : MonoBehaviour
{
    public Text headerText;
    public Text descText;
    public RectTransform button1;
    public RectTransform button2;
    public Text button1Text;
    public Text button2Text;
    public RectTransform moreGamesGroup;

    /// <summary>
    /// Design-time anchored positions of both buttons. The first SetButtonsCount call captures
    /// them, and the two-button layout restores them.
    /// </summary>
    private Vector2[] buttonPositions;

    private int curButtonsCount;
    
    public delegate void ButtonEventsDelegate();
    public event ButtonEventsDelegate button1Events;
    public event ButtonEventsDelegate button2Events;
    
    
    public void Show()
    {
        gameObject.SetActive(true);
    }
    
    public void Hide()
    {
        gameObject.SetActive(false);
    }
    
    public Boolean IsShowed()
    {
        return gameObject.activeSelf;
    }
    
    public void Clear()
    {
        // A count of 2 puts both buttons back at their original positions, and button2 is visible
        // again.
        SetButtonsCount(2);
        SetHederText(String.Empty);
        SetDescText(String.Empty);
        moreGamesGroup.gameObject.SetActive(false);
        SetButton1Text("OK");
        SetButton2Text("CANCEL");
        ClearButton1Events();
        ClearButton2Events();
    }

    public void SetHederText(String text)
    {
        headerText.text = String.Empty;
        if (!String.IsNullOrEmpty(text))
        {
            headerText.DOText(text, 0.2f);
        }
    }

    public void SetDescText(String text)
    {
        descText.text = String.Empty;
        if (!String.IsNullOrEmpty(text))
        {
            descText.DOText(text, 0.3f);
        }
    }

    public void enableMoreGamesGroup()
    {
        moreGamesGroup.gameObject.SetActive(true);
    }

    public void SetButtonsCount(Int32 count)
    {
        // The positions must be captured before any layout change. Otherwise a moved position
        // would be stored as the original.
        if (buttonPositions == null)
        {
            buttonPositions = new Vector2[2];
            buttonPositions[0] = button1.anchoredPosition;
            buttonPositions[1] = button2.anchoredPosition;
        }
        
        // A count other than 1 or 2 changes nothing.
        if (count != curButtonsCount)
        {
            if (count == 1)
            {
                // With one button, button1 keeps its original height but is centred horizontally
                // (x = 0), and button2 is hidden.
                button1.anchoredPosition = new Vector2(0, buttonPositions[0].y);
                button2.gameObject.SetActive(false);
            }
            else if (count == 2)
            {
                button1.anchoredPosition = buttonPositions[0];
                button2.anchoredPosition = buttonPositions[1];
                button2.gameObject.SetActive(true);
            }
        }
    }

    public void SetButton1Text(String text)
    {
        button1Text.text = String.Empty;
        if (!String.IsNullOrEmpty(text))
        {
            button1Text.DOText(text, 0.2f);
        }
    }

    public void SetButton2Text(String text)
    {
        button2Text.text = String.Empty;
        if (!String.IsNullOrEmpty(text))
        {
            button2Text.DOText(text, 0.2f);
        }
    }

    public void AddButton1Event(ButtonEventsDelegate buttonEvent)
    {
        button1Events += buttonEvent;
    }

    public void AddButton2Event(ButtonEventsDelegate buttonEvent)
    {
        button2Events += buttonEvent;
    }

    public void ClearButton1Events()
    {
        // Assigning null drops every subscriber. Hide is then added back so a plain click still
        // closes the dialog.
        button1Events = null;
        button1Events += Hide;
    }

    public void ClearButton2Events()
    {
        button2Events = null;
        button2Events += Hide;
    }

    public void OnClickButton1()
    {
        // The event has no subscribers and is null until Clear or an Add call runs, so before that
        // a click does nothing.
        if (button1Events != null)
        {
            button1Events();  
        }
    }

    public void OnClickButton2()
    {
        if (button2Events != null)
        {
            button2Events();
        }
    }
}
